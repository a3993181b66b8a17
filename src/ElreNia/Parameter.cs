namespace ElreNia
{
    using System;
    using System.Globalization;
    using System.IO;

    /// <summary>
    /// Base for lookups in "name: value" text files. Values are parsed with a '.' decimal
    /// separator.
    /// </summary>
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
            CultureInfo iNSTALLEDUICulture = CultureInfo.InstalledUICulture;
            this.useDecimalPoint = (NumberFormatInfo)iNSTALLEDUICulture.NumberFormat.Clone();
            this.useDecimalPoint.NumberDecimalSeparator = ".";
        }

        /// <summary>
        /// Returns the first line whose text before ':' matches the name exactly. Text after a
        /// second ':' is dropped, so "t: 12:30" yields "12".
        /// </summary>
        public bool find()
        {
            StreamReader reader = new StreamReader(this.filename);
            string str = reader.ReadLine();
            while (str != null)
            {
                if (str.Contains(":"))
                {
                    string[] strArray = str.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries);
                    if ((strArray.Length > 1) && (strArray[0].Trim() == this.name))
                    {
                        this.strValue = strArray[1].Trim();
                        reader.Close();
                        return true;
                    }
                }
                str = reader.ReadLine();
            }
            reader.Close();
            return false;
        }
    }
}
