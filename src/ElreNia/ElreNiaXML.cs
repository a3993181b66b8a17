/*
 * Maps named parameters in XML documents to typed values and writes them back. XmlParameter builds
 * an XPath of the form prefix/parameter[name='...'] and looks it up first in an optional static
 * overrule source, then in the given node or file. It keeps the value text, optional unit and
 * help, and converts the text on demand through its As properties. All conversions share the
 * static NumberFormat, and logging depends on Xml.ShowMessages, LogFile and OverruleFile, so these
 * statics should be set before parameters are created. XmlTable1Parameter reads a table1 element
 * of x and y rows into a two-column Matrix and hands lookups to it.
 */
namespace ElreNia
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Xml;

    public class XmlParameter
    {
        /// <summary>
        /// Shared by every XmlParameter and by XmlTable1Parameter parsing; it starts as a copy of
        /// the installed UI culture's format, so the decimal separator follows the machine until
        /// SetCultureIndependent switches it to '.'.
        /// </summary>
        public static NumberFormatInfo NumberFormat = (NumberFormatInfo)CultureInfo.InstalledUICulture.NumberFormat.Clone();
        private bool fromXml;
        private string help = "?";
        private static string logFile = null;
        protected string name;
        /// <summary>
        /// Either an XmlNode or a file path; when set, a parameter found there takes precedence
        /// over the one in the source passed to each constructor.
        /// </summary>
        private static object overruleFile = null;
        protected XmlNode parNode;
        private string filename;
        private XmlNode rootNode;
        private string unit = "?";
        protected string value;
        private string xpath;

        /// <summary>
        /// This overload passes mustExist true and reads the value child of the found node; there
        /// is no default to fall back to.
        /// </summary>
        public XmlParameter(object file, string xpath, string name)
        {
            this.Process(file, xpath, name, true);
            this.value = Xml.GetNodeValue(Xml.GetNode(this.parNode, "value"));
            this.log(this.value, false);
        }

        /// <summary>
        /// The default is turned into text with NumberFormat, so a double default of 0.5 becomes
        /// "0.5" or "0,5" depending on the current decimal separator, and the log line marks it as
        /// a default.
        /// </summary>
        public XmlParameter(object file, string xpath, string name, object defaultValue)
        {
            this.Process(file, xpath, name, false);
            if (this.parNode != null)
            {
                this.value = Xml.GetNodeValue(Xml.GetNode(this.parNode, "value"));
                this.log(this.value, false);
            }
            else
            {
                this.value = Convert.ToString(defaultValue, NumberFormat);
                this.log(this.value, true);
            }
        }

        protected void Process(object file, string xpath, string name, bool mustExist)
        {
            this.xpath = xpath;
            this.name = name;
            // A slash is appended only to a non-empty prefix: "model/flow" with name "dt" gives
            // "model/flow/parameter[name='dt']", while an empty prefix gives
            // "parameter[name='dt']".
            if ((xpath.Length > 0) & !xpath.EndsWith("/"))
            {
                xpath = xpath + "/";
            }
            xpath = $"{xpath}parameter[name='{name}']";
            this.parNode = null;
            if (file != null)
            {
                // The overrule source is searched with messages switched off and mustExist false,
                // and the previous ShowMessages value is restored afterwards; a hit there skips
                // the normal lookup below.
                if (overruleFile != null)
                {
                    bool showMessages = Xml.ShowMessages;
                    Xml.ShowMessages = false;
                    if (overruleFile is XmlNode)
                    {
                        XmlNode node = overruleFile as XmlNode;
                        // Here filename serves only the log line; a node without a base URI, such
                        // as one built in memory, logs an empty name.
                        this.filename = node.BaseURI.Length > 0 ? new Uri(node.BaseURI).LocalPath : "";
                        this.parNode = Xml.GetNode(node, xpath, false);
                    }
                    else
                    {
                        this.filename = overruleFile as string;
                        XmlDocument document = new XmlDocument();
                        document.Load(this.filename);
                        this.parNode = Xml.GetNode(document.DocumentElement, xpath, false);
                    }
                    Xml.ShowMessages = showMessages;
                }
                if (this.parNode == null)
                {
                    if (file is XmlNode)
                    {
                        this.rootNode = file as XmlNode;
                        if (this.rootNode != null)
                        {
                            this.filename = this.rootNode.BaseURI.Length > 0 ? new Uri(this.rootNode.BaseURI).LocalPath : "";
                            this.parNode = Xml.GetNode(this.rootNode, xpath, mustExist);
                        }
                        // Only a lookup in a passed XmlNode sets fromXml, which WriteXml requires;
                        // a file path or an overrule hit leaves it false.
                        this.fromXml = true;
                    }
                    else
                    {
                        this.filename = file as string;
                        XmlDocument document = new XmlDocument();
                        document.Load(this.filename);
                        this.parNode = Xml.GetNode(document.DocumentElement, xpath, mustExist);
                        this.fromXml = false;
                    }
                }
                // unit and help are optional children, read with mustExist false and messages
                // muted, each with "?" as the fallback argument.
                if (this.parNode != null)
                {
                    bool msgs = Xml.ShowMessages;
                    Xml.ShowMessages = false;
                    this.unit = Xml.GetNodeValue(Xml.GetNode(this.parNode, "unit", false), "?");
                    this.help = Xml.GetNodeValue(Xml.GetNode(this.parNode, "help", false), "?");
                    Xml.ShowMessages = msgs;
                }
            }
        }

        /// <summary>
        /// Appends one fixed-width line per parameter when a log file is set and messages are on;
        /// the writer is opened and closed on each call.
        /// </summary>
        protected void log(object value, bool defvalue)
        {
            if ((logFile != null) & Xml.ShowMessages)
            {
                string str = "";
                if (defvalue)
                {
                    str = " -> not found, default used";
                }
                StreamWriter writer = new StreamWriter(logFile, true);
                writer.WriteLine("{0,-30} {1,15} {2,-20} {3} {4}", this.name, value, this.unit, this.filename, str);
                writer.Close();
            }
        }

        public double AsDouble
        {
            get { return Convert.ToDouble(this.value, NumberFormat); }
            set { this.value = Convert.ToString(value, NumberFormat); }
        }

        public int AsInt
        {
            // Goes through AsDouble and casts, so the fraction is cut toward zero: "2.7" gives 2
            // and "-2.7" gives -2.
            get { return (int)this.AsDouble; }
            set { this.value = Convert.ToString(value, NumberFormat); }
        }

        public string AsString
        {
            get { return this.value; }
            set { this.value = value; }
        }

        public bool AsBool
        {
            get
            {
                // True only when the last J, j, Y, y, T, t or 1 in the text is its first
                // character: "True", "yes" and "1" give true, while "False" and "0" give false.
                char[] trueChars = "JjYyTt1".ToCharArray();
                return (this.value.LastIndexOfAny(trueChars) == 0);
            }
            // Stores "True" or "False", which the getter reads back as true and false.
            set { this.value = Convert.ToString(value, NumberFormat); }
        }

        public List<double> AsDoubleList
        {
            get
            {
                List<double> list = new List<double>();
                try
                {
                    // Space, semicolon and tab all separate items, and runs of them count as one:
                    // "1; 2  3" gives 1, 2 and 3.
                    char[] separator = new char[] { ' ', ';', '\t' };
                    string[] items = this.value.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string item in items)
                    {
                        list.Add(Convert.ToDouble(item, NumberFormat));
                    }
                }
                catch
                {
                    // Any failing item, whatever the exception, is reported as this one message
                    // with the parameter name, and the partial list is discarded.
                    throw new Exception(string.Format("Parameter {0} cannot be converted to a double list", this.name));
                }
                return list;
            }
        }

        public List<int> AsIntList
        {
            get
            {
                List<int> list = new List<int>();
                try
                {
                    char[] separator = new char[] { ' ', ';', '\t' };
                    string[] items = this.value.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string item in items)
                    {
                        list.Add(Convert.ToInt32(item));
                    }
                }
                catch
                {
                    throw new Exception("Parameter " + this.name + " cannot be converted to ann integer list");
                }
                return list;
            }
            set
            {
                // Writes each item followed by a space, so {1, 2, 3} becomes "1 2 3 "; the getter
                // drops the trailing blank when splitting.
                this.value = "";
                for (int index = 0; index < value.Count; index++)
                {
                    this.value = this.value + value[index] + " ";
                }
            }
        }

        public double[] AsDoubleArray
        {
            get
            {
                // Built on AsDoubleList, so the same separators and error message apply.
                List<double> asDoubleList = this.AsDoubleList;
                double[] array = new double[asDoubleList.Count];
                asDoubleList.CopyTo(array);
                return array;
            }
        }

        public int[] AsIntArray
        {
            get
            {
                List<int> asIntList = this.AsIntList;
                int[] array = new int[asIntList.Count];
                asIntList.CopyTo(array);
                return array;
            }
        }

        public virtual void WriteXml()
        {
            // Only parameters looked up in an XmlNode may be written, since the target document is
            // found through rootNode.
            if (!this.fromXml)
            {
                throw new Exception(string.Format("Writing of {0} only allowed to XmlDocument objects", this.name));
            }
            // Uses the stored prefix, not the full XPath with the parameter filter, so
            // "model/flow" gives the segments model and flow.
            string[] segments = this.xpath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            XmlDocument ownerDocument = this.rootNode as XmlDocument ?? this.rootNode.OwnerDocument;
            // A document with no root element first gets a declaration node and an element named
            // "root".
            if (ownerDocument.DocumentElement == null)
            {
                ownerDocument.AppendChild(ownerDocument.CreateNode(XmlNodeType.XmlDeclaration, "", ""));
                ownerDocument.AppendChild(ownerDocument.CreateElement("root"));
            }
            // When the parameter was not found, each prefix segment is looked up under rootNode
            // and created when missing, then a new parameter element with name and value children
            // is appended. Otherwise only the text of the existing value child is replaced, and
            // unit and help are left alone.
            if (this.parNode == null)
            {
                this.parNode = this.rootNode;
                foreach (string segment in segments)
                {
                    XmlNode node = this.parNode.SelectSingleNode(segment);
                    if (node == null)
                    {
                        this.parNode = this.parNode.AppendChild(ownerDocument.CreateElement(segment));
                    }
                    else
                    {
                        this.parNode = node;
                    }
                }
                this.parNode = this.parNode.AppendChild(ownerDocument.CreateElement("parameter"));
                this.parNode.AppendChild(ownerDocument.CreateElement("name")).InnerText = this.name;
                this.parNode.AppendChild(ownerDocument.CreateElement("value")).InnerText = this.value;
            }
            else
            {
                this.parNode.SelectSingleNode("value").InnerText = this.value;
            }
        }

        public static void SetCultureIndependent()
        {
            // Affects all later conversions in every parameter and table, including defaults
            // turned into text, since NumberFormat is shared.
            NumberFormat.NumberDecimalSeparator = ".";
            NumberFormat.NumberGroupSeparator = ",";
        }

        /// <summary>
        /// Reads the whole parameter node, so name, value, unit and help text come back run
        /// together; it needs a found node.
        /// </summary>
        public string InnerText
        {
            get { return this.parNode.InnerText; }
        }

        public string Name
        {
            get { return this.name; }
        }

        public string Xpath
        {
            get { return this.xpath; }
        }

        /// <summary>
        /// Write-only; setting it to null switches the overrule lookup off.
        /// </summary>
        public static object OverruleFile
        {
            set { overruleFile = value; }
        }

        public static string LogFile
        {
            set
            {
                logFile = value;
                // Deletes any existing file at that path, so each run starts a fresh log.
                File.Delete(logFile);
            }
        }

        public string Unit
        {
            get { return this.unit; }
        }

        public string Help
        {
            get { return this.help; }
        }
    }

    public class XmlTable1Parameter
    {
        private Matrix data;
        private string name;
        private string xname;
        private string xunit;
        private string yname;
        private string yunit;

        public XmlTable1Parameter(string filename, string xpath, string name)
        {
            this.name = name;
            if ((xpath.Length > 0) & !xpath.EndsWith("/"))
            {
                xpath = xpath + "/";
            }
            // Same XPath building as XmlParameter, with a table1 element: prefix "model" and name
            // "Q" give "model/table1[name='Q']".
            xpath = $"{xpath}table1[name='{name}']";
            XmlDocument document = new XmlDocument();
            document.Load(filename);
            XmlNode node = Xml.GetNode(document.DocumentElement, xpath);
            this.xname = Xml.GetNodeValue(Xml.GetNode(node, "xname", false), "?");
            this.xunit = Xml.GetNodeValue(Xml.GetNode(node, "xunit", false), "?");
            this.yname = Xml.GetNodeValue(Xml.GetNode(node, "yname", false), "?");
            this.yunit = Xml.GetNodeValue(Xml.GetNode(node, "yunit", false), "?");
            this.data = new Matrix(name);
            XmlNodeList list = node.SelectNodes("row");
            for (int i = 0; i < list.Count; i++)
            {
                // Each row needs both an x and a y child element; only their text is checked for
                // being empty below.
                string x = list[i].SelectSingleNode("x").InnerText;
                string y = list[i].SelectSingleNode("y").InnerText;
                // Rows where either x or y is empty are skipped. Values are parsed with
                // XmlParameter.NumberFormat.
                if ((x.Length > 0) & (y.Length > 0))
                {
                    // Each accepted pair resizes the matrix to one more row and fills the new last
                    // row with x in column 0 and y in column 1, in file order.
                    this.data.Resize(this.data.RowCount + 1, 2);
                    this.data[this.data.RowCount - 1, 0] = Convert.ToDouble(x, XmlParameter.NumberFormat);
                    this.data[this.data.RowCount - 1, 1] = Convert.ToDouble(y, XmlParameter.NumberFormat);
                }
            }
        }

        /// <summary>
        /// The lookup itself is done by the matrix's Table1 method on the rows read in the
        /// constructor.
        /// </summary>
        public double Get(double value)
        {
            return this.data.Table1(value);
        }

        public void Display()
        {
            Console.WriteLine(this.name);
            Console.WriteLine("x = {0} [{1}]", this.xname, this.xunit);
            Console.WriteLine("y = {0} [{1}]", this.yname, this.yunit);
            this.data.Display();
        }
    }
}
