/*
 * Base class for the colon-style parameter readers. It holds the name, the file and a number
 * format with '.' as decimal separator. find scans the file for the first "name: value" line and
 * keeps the trimmed value in strValue.
 */
namespace ElreNia
{
    using System;
    using System.Globalization;
    using System.IO;

    public abstract class Parameter
    {
        protected string name;
        protected string strValue;
        protected NumberFormatInfo useDecimalPoint;
        private string filename;

        public Parameter(string _name, string _filename)
        {
            this.name = _name;
            this.filename = _filename;
            // Only the decimal separator is changed; the group separator stays that of the
            // installed UI culture.
            this.useDecimalPoint = (NumberFormatInfo)CultureInfo.InstalledUICulture.NumberFormat.Clone();
            this.useDecimalPoint.NumberDecimalSeparator = ".";
        }

        public bool find()
        {
            StreamReader reader = new StreamReader(this.filename);
            string line = reader.ReadLine();
            while (line != null)
            {
                if (line.Contains(":"))
                {
                    // Splitting on every colon cuts the value at its second colon: "start: 12:30"
                    // gives "12". The name must match exactly, case included, after trimming.
                    string[] parts = line.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    if ((parts.Length > 1) && (parts[0].Trim() == this.name))
                    {
                        this.strValue = parts[1].Trim();
                        reader.Close();
                        return true;
                    }
                }
                line = reader.ReadLine();
            }
            reader.Close();
            return false;
        }
    }
}
