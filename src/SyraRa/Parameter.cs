/*
 * Binds named XML parameters to Windows Forms controls. BasicParameter holds the XPath prefix,
 * name, format and the root element set through Document, and each subclass wraps one XmlParameter
 * in Par. The cycle is that ReadXml builds Par from the XML or the default, ShowControl puts it
 * into the control, ReadControl takes the control's state back, and WriteXml and WriteParfile
 * write Par out. Document must be set before ReadXml, and ReadXml must run before the other calls,
 * since they use Par; without a control, ReadControl and ShowControl do nothing.
 */
namespace SyraRa
{
    using ElreNia;
    using System;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;

    public abstract class BasicParameter
    {
        /// <summary>
        /// Set through Document to the document's root element, so lookups get an XmlNode and
        /// WriteXml later has a node to write into.
        /// </summary>
        protected XmlNode root;
        protected string xpath;
        protected string name;
        protected string guiName;
        protected Format format;
        public Control control;

        public BasicParameter(string xpath, string name, Format format)
        {
            this.xpath = xpath;
            this.name = name;
            this.format = format;
        }

        public BasicParameter(string xpath, string name)
        {
            this.xpath = xpath;
            this.name = name;
            this.format = Format.None;
        }

        public abstract void ReadXml();
        public abstract bool ReadControl();
        public abstract void ShowControl();
        /// <summary>
        /// Changes commas to dots only when the shared decimal separator is '.': "3,5" becomes
        /// "3.5"; with any other separator the text is returned as is.
        /// </summary>
        public string ToDoubleString(string str)
        {
            if (XmlParameter.NumberFormat.NumberDecimalSeparator == ".")
            {
                return str.Replace(',', '.');
            }
            return str;
        }

        /// <summary>
        /// Writes nothing in the base class; the subclasses write one "name: value" line, the form
        /// that ElreNia's Parameter.find reads back.
        /// </summary>
        public virtual void WriteParfile(StreamWriter parfile)
        {
        }

        public abstract void WriteXml();

        public XmlDocument Document
        {
            // Keeps only DocumentElement; a document without a root element leaves root null, and
            // ReadXml then falls back to the default.
            set { this.root = value.DocumentElement; }
        }

        public string Xpath
        {
            get { return this.xpath; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public string GuiName
        {
            get { return this.guiName; }
        }
    }

    public class TextBoxParameter : BasicParameter
    {
        private object defaultvalue;
        public XmlParameter Par;
        private TextBox textBox;

        public TextBoxParameter(string xpath, string name, object defaultvalue, TextBox control, string guiName, Format format) : 
            base(xpath, name, format)
        {
            this.defaultvalue = defaultvalue;
            this.textBox = control;
            this.control = control;
            this.guiName = guiName;
        }

        /// <summary>
        /// Builds a parameter with no text box, so ReadControl and ShowControl do nothing and the
        /// value comes only from XML or the default.
        /// </summary>
        public TextBoxParameter(string xpath, string name, object defaultvalue) : base(xpath, name)
        {
            this.defaultvalue = defaultvalue;
            this.textBox = null;
            this.control = null;
            this.guiName = "";
        }

        public override void ReadXml()
        {
            this.Par = new XmlParameter(this.root, this.xpath, this.name, this.defaultvalue);
        }

        public override bool ReadControl()
        {
            if (this.textBox == null)
            {
                return true;
            }
            switch (this.format)
            {
                case Format.Double:
                    this.Par.AsString = Parameters.CorrectDecimalSeparator(this.textBox.Text);
                    break;

                case Format.Time:
                    this.Par.AsString = Parameters.ToDoubleHour(this.textBox.Text);
                    break;

                // A date needs at least five characters, a '-' and a successful DateTime.Parse; on
                // false, Par keeps its previous value.
                case Format.Date:
                    if (this.textBox.Text.Length < 5)
                        return false;
                    if (!this.textBox.Text.Contains("-"))
                        return false;
                    try { DateTime.Parse(this.textBox.Text); }
                    catch { return false; }
                    this.Par.AsString = this.textBox.Text;
                    break;

                default:
                    this.Par.AsString = this.textBox.Text;
                    break;
            }
            return true;
        }
        public override void ShowControl()
        {
            if (this.textBox != null)
            {
                if (this.format == Format.Time)
                {
                    this.textBox.Text = Parameters.ToTimeString(this.Par.AsString);
                }
                else
                {
                    this.textBox.Text = this.Par.AsString;
                }
            }
        }

        /// <summary>
        /// Checks the text box without changing Par: a Double must parse with the shared
        /// NumberFormat, and a Date passes the same checks as in ReadControl. None and Time always
        /// pass, and any exception gives false.
        /// </summary>
        public bool Validate()
        {
            try
            {
                switch (this.format)
                {
                    case Format.None:
                        break;

                    case Format.Double:
                        Convert.ToDouble(this.textBox.Text, XmlParameter.NumberFormat);
                        break;

                    case Format.Time:
                        break;

                    case Format.Date:
                        if (this.textBox.Text.Length < 5)
                            return false;
                        if (!this.textBox.Text.Contains("-"))
                            return false;
                        try { DateTime.Parse(this.textBox.Text); }
                        catch { return false; }
                        break;

                    default:
                        break;
                }
                return true;
            }
            catch { return false; }
        }

        public override void WriteParfile(StreamWriter parfile)
        {
            // Writes Par's current text, so edits in the box reach the file only after
            // ReadControl.
            parfile.WriteLine("{0}: {1}", this.name, this.Par.AsString);
        }
        public override void WriteXml()
        {
            this.Par.WriteXml();
        }
    }

    public class CheckBoxParameter : BasicParameter
    {
        private object defaultvalue;
        public XmlParameter Par;
        private CheckBox checkBox;

        public CheckBoxParameter(string xpath, string name, object defaultvalue, CheckBox control, string guiName) : 
            base(xpath, name)
        {
            this.defaultvalue = defaultvalue;
            this.checkBox = control;
            this.control = control;
            this.guiName = guiName;
        }

        public override void ReadXml()
        {
            this.Par = new XmlParameter(this.root, this.xpath, this.name, this.defaultvalue);
        }

        public override bool ReadControl()
        {
            if (this.checkBox != null)
            {
                // Stored as "True" or "False" through the AsBool setter.
                this.Par.AsBool = this.checkBox.Checked;
            }
            return true;
        }

        public override void ShowControl()
        {
            if (this.checkBox != null)
            {
                // Read through AsBool, so XML values such as "yes", "J" or "1" also tick the box.
                this.checkBox.Checked = this.Par.AsBool;
            }
        }

        public override void WriteParfile(StreamWriter parfile)
        {
            parfile.WriteLine("{0}: {1}", this.name, this.Par.AsString);
        }
        public override void WriteXml()
        {
            this.Par.WriteXml();
        }
    }

    public class ComboBoxParameter : BasicParameter
    {
        private object defaultvalue;
        public XmlParameter Par;
        private ComboBox comboBox;

        public ComboBoxParameter(string xpath, string name, object defaultvalue, ComboBox control, string guiName) : 
            base(xpath, name)
        {
            this.defaultvalue = defaultvalue;
            this.comboBox = control;
            this.control = control;
            this.guiName = guiName;
        }

        public ComboBoxParameter(string xpath, string name, object defaultvalue) : base(xpath, name)
        {
            this.defaultvalue = defaultvalue;
            this.comboBox = null;
            this.control = null;
            this.guiName = "";
        }

        public override void ReadXml()
        {
            this.Par = new XmlParameter(this.root, this.xpath, this.name, this.defaultvalue);
        }

        public override bool ReadControl()
        {
            if (this.comboBox != null)
            {
                // SelectedItem must be a string; with no selection or a non-string item, the
                // stored text becomes null.
                this.Par.AsString = this.comboBox.SelectedItem as string;
            }
            return true;
        }

        public override void ShowControl()
        {
            if (this.comboBox != null)
            {
                // Selects the item whose text equals the stored value; a value not in the list
                // selects the first item instead.
                this.comboBox.SelectedIndex = Math.Max(0, this.comboBox.Items.IndexOf(this.Par.AsString));
            }
        }

        /// <summary>
        /// Gives -1 only when there is no combo box; a stored value that is not in the list maps to
        /// 0, as in ShowControl.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                if (this.comboBox != null)
                {
                    return Math.Max(0, this.comboBox.Items.IndexOf(this.Par.AsString));
                }
                return -1;
            }
        }

        public override void WriteParfile(StreamWriter parfile)
        {
            parfile.WriteLine("{0}: {1}", this.name, this.Par.AsString);
        }
        public override void WriteXml()
        {
            this.Par.WriteXml();
        }

        public string Value
        {
            get { return this.Par.AsString; }
        }
    }
}
