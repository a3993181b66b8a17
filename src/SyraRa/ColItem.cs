/*
 * Binds one cell of a DataGridView to one XML parameter, moving its text between the XML, the cell
 * and back. ReadXml or ReadControl creates Par from root, xpath, name and default. ShowControl
 * writes Par into the cell in a display form chosen by format, ReadControl parses the cell back
 * into stored form, and WriteXml hands Par to XmlParameter.WriteXml. ShowControl, CopyFrom, Tijd
 * and Value need Par to exist, so one of the read methods must run first; for TimeValue the stored
 * text is a time part and a value joined by '='.
 */
namespace SyraRa
{
    using ElreNia;
    using System;
    using System.Windows.Forms;
    using System.Xml;

    public class ColItem
    {
        private XmlNode root;
        private string xpath;
        private string name;
        private object defaultvalue;
        private Format format;
        public XmlParameter Par;
        private DataGridView grid;
        public int Row;
        public int Col;

        public ColItem(XmlNode root, string xpath, string name, object defaultvalue, DataGridView control, int row, int col, Format format)
        {
            this.root = root;
            this.xpath = xpath;
            this.name = name;
            this.grid = control;
            this.Row = row;
            this.Col = col;
            this.defaultvalue = defaultvalue;
            this.format = format;
        }

        /// <summary>
        /// Copies only the value text and format, not position, grid or XML location; both items
        /// need Par set.
        /// </summary>
        public void CopyFrom(ColItem source)
        {
            this.Par.AsString = source.Par.AsString;
            this.format = source.format;
        }

        /// <summary>
        /// Accepts "dd-mm" text whose day and month form a real date in the current year: "31-12"
        /// passes, "31-04" fails, and "29-02" passes only when the current year is a leap year.
        /// </summary>
        public static bool ValidateDatestr(string str)
        {
            if (str.Length != 5)
            {
                return false;
            }
            if (str[2] != '-')
            {
                return false;
            }
            try
            {
                int year = DateTime.Now.Year;
                int day = Convert.ToInt32(str.Substring(0, 2));
                int month = Convert.ToInt32(str.Substring(3, 2));
                new DateTime(year, month, day);
            }
            catch
            {
                return false;
            }
            return true;
        }

        public void ReadXml()
        {
            this.Par = new XmlParameter(this.root, this.xpath, this.name, this.defaultvalue);
            // Double and TimeValue texts go through Parameters.CorrectDecimalSeparator right after
            // reading, the same step ReadControl applies to typed values.
            if ((this.format == Format.Double) || (this.format == Format.TimeValue))
            {
                this.Par.AsString = Parameters.CorrectDecimalSeparator(this.Par.AsString);
            }
        }

        /// <summary>
        /// Returns true without reading when there is no grid; false means the cell text was
        /// rejected, though Par has by then been replaced by a fresh lookup holding the XML or
        /// default value.
        /// </summary>
        public bool ReadControl()
        {
            if (this.grid == null)
            {
                return true;
            }
            // Each call looks the parameter up again in the XML, so a value from an earlier
            // ReadXml is replaced before the cell text is stored.
            this.Par = new XmlParameter(this.root, this.xpath, this.name, this.defaultvalue);
            switch (this.format)
            {
                case Format.Double:
                    this.Par.AsString = Parameters.CorrectDecimalSeparator(this.grid[this.Col, this.Row].Value.ToString());
                    break;

                case Format.TimeValue:
                    {
                        char[] separator = new char[] { '=' };
                        string[] parts = this.grid[this.Col, this.Row].Value.ToString().Split(separator, StringSplitOptions.RemoveEmptyEntries);
                        // A cell without a time part becomes time 0: "3,5" is stored as "0=3.5"
                        // when '.' is the separator. If the cell value starts with '=', the first
                        // part is read as the value. A cell of only '=' is rejected.
                        if (parts.Length == 0)
                            return false;
                        if (parts.Length == 1)
                        {
                            this.Par.AsString = "0=" + Parameters.CorrectDecimalSeparator(parts[0]);
                        }
                        else
                        {
                            this.Par.AsString = Parameters.ToDoubleHour(parts[0]) + "=" + Parameters.CorrectDecimalSeparator(parts[1]);
                        }
                    }
                    break;

                case Format.Time:
                    this.Par.AsString = Parameters.ToDoubleHour(this.grid[this.Col, this.Row].Value.ToString());
                    break;

                case Format.Date:
                    // A date must contain '-' and be accepted by DateTime.Parse under the current
                    // culture; the text is then stored as typed, not reformatted.
                    if (!this.grid[this.Col, this.Row].Value.ToString().Contains("-"))
                        return false;
                    try { DateTime.Parse(this.grid[this.Col, this.Row].Value.ToString()); }
                    catch { return false; }
                    this.Par.AsString = this.grid[this.Col, this.Row].Value.ToString();
                    break;

                default:
                    // Other formats store the cell text unchanged.
                    this.Par.AsString = this.grid[this.Col, this.Row].Value.ToString();
                    break;
            }
            return true;
        }

        public void ShowControl()
        {
            if (this.grid != null)
            {
                // The grid is kept at least Row+2 rows long by adding blank rows, so the target row
                // exists with room after it.
                while (this.grid.Rows.Count < (this.Row + 2))
                {
                    this.grid.Rows.Add();
                }
                // Par must come from ReadXml or ReadControl first.
                if (this.Par == null)
                {
                    throw new Exception("TimeItem parameter is null");
                }
                string text;
                switch (this.format)
                {
                    case Format.TimeValue:
                        {
                            char[] separator = new char[] { '=' };
                            string[] parts = this.Par.AsString.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                            if (parts.Length == 0)
                            {
                                // An empty value is shown as it is stored.
                                text = this.Par.AsString;
                            }
                            else if (parts.Length == 1)
                            {
                                // A stored value without a time part is shown at "00:00".
                                text = "00:00=" + parts[0];
                            }
                            else
                            {
                                text = Parameters.ToTimeString(parts[0]) + "=" + parts[1];
                            }
                        }
                        break;

                    case Format.Date:
                        text = this.Par.AsString;
                        break;

                    case Format.Time:
                        text = Parameters.ToTimeString(this.Par.AsString);
                        break;

                    default:
                        text = this.Par.AsString;
                        break;
                }
                this.grid.Rows[this.Row].Cells[this.Col].Value = text;
            }
        }

        public void WriteXml()
        {
            this.Par.WriteXml();
        }

        /// <summary>
        /// Returns the part before the first '=': "6.5=12" gives "6.5".
        /// </summary>
        public string Tijd
        {
            get
            {
                char[] separator = new char[] { '=' };
                return this.Par.AsString.Split(separator, StringSplitOptions.RemoveEmptyEntries)[0];
            }
        }

        /// <summary>
        /// Returns the part after '=', so the stored text must have both parts: "6.5=12" gives
        /// "12".
        /// </summary>
        public string Value
        {
            get
            {
                char[] separator = new char[] { '=' };
                return this.Par.AsString.Split(separator, StringSplitOptions.RemoveEmptyEntries)[1];
            }
        }
    }
}
