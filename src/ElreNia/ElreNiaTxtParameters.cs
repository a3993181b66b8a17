/*
 * Reads typed values from a text file of "name = value" lines, one parameter per object. The
 * TxtParameter base scans the file each time find is called and keeps the matched text in
 * strValue. Each subclass constructor calls find once and converts that text, or stores the given
 * default and prints a console notice. Unlike the colon-based Parameter classes, the constructors
 * take the file name before the parameter name, and the name match ignores case.
 */
namespace ElreNia
{
    using System;

    public abstract class TxtParameter
    {
        protected string name;
        protected string strValue;
        private string filename;

        public TxtParameter(string _filename, string _name)
        {
            this.filename = _filename;
            this.name = _name;
        }

        /// <summary>
        /// Returns true at the first matching line, so a name repeated later in the file is
        /// ignored; when nothing matches, strValue is left unchanged.
        /// </summary>
        public bool find()
        {
            System.IO.StreamReader reader = new System.IO.StreamReader(this.filename);
            string line = reader.ReadLine();
            while (line != null)
            {
                // Lines whose first character is '!' or '*' are whole-line comments; a '!' line
                // with leading blanks still yields no match, since only blanks remain before the
                // '!'.
                if (line.Contains("=") && !((line.IndexOf('!') == 0) | (line.IndexOf('*') == 0)))
                {
                    // A trailing comment is cut off first: "dt = 5 ! step" gives "5". A value that
                    // itself contains '=' is cut at that sign.
                    string[] parts = line.Split('!')[0].Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    // Empty pieces are dropped by the split, so "=5" has one part and is skipped;
                    // a name with a blank value such as "dt =" is skipped too, and the search
                    // moves on.
                    if ((2 <= parts.Length) && (parts[1].Trim().Length > 0) && (string.Compare(parts[0].Trim(), this.name, true) == 0))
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

    public class TxtDoubleParameter : TxtParameter
    {
        private double value;

        public TxtDoubleParameter(string _filename, string _name, double _default) : base(_filename, _name)
        {
            this.find(_default);
        }

        private void find(double _default)
        {
            if (this.find())
            {
                // Parsed with the '.' separator, so "0.5" reads the same on any machine.
                this.value = Convert.ToDouble(this.strValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                this.value = _default;
                Console.WriteLine("Parameter " + this.name + " not found. Defaultvalue used ({0})", this.value);
            }
        }

        public double Value
        {
            get { return this.value; }
        }
    }

    public class TxtIntParameter : TxtParameter
    {
        private int value;

        public TxtIntParameter(string _filename, string _name, int _default) : base(_filename, _name)
        {
            this.find(_default);
        }

        private void find(int _default)
        {
            if (this.find())
            {
                // Convert.ToInt32 uses the current culture and accepts only whole numbers; "4.0"
                // throws instead of falling back to the default.
                this.value = Convert.ToInt32(this.strValue);
            }
            else
            {
                this.value = _default;
                Console.WriteLine("Parameter " + this.name + " not found. Defaultvalue used ({0})", this.value);
            }
        }

        public int Value
        {
            get { return this.value; }
        }
    }

    public class TxtBoolParameter : TxtParameter
    {
        private bool value;

        public TxtBoolParameter(string _filename, string _name, bool _default) : base(_filename, _name)
        {
            this.find(_default);
        }

        private void find(bool _default)
        {
            if (this.find())
            {
                string str = this.strValue;
                // Only lower-case yes and no are mapped; Convert.ToBoolean then accepts True or
                // False in any case and throws on other text such as "Yes".
                str = str.Replace("yes", "True");
                str = str.Replace("no", "False");
                this.value = Convert.ToBoolean(str);
            }
            else
            {
                this.value = _default;
                Console.WriteLine("Parameter " + this.name + " not found. Defaultvalue used ({0})", this.value);
            }
        }

        public bool Value
        {
            get { return this.value; }
        }
    }

    public class TxtStringParameter : TxtParameter
    {
        private string value;

        public TxtStringParameter(string _filename, string _name, string _default) : base(_filename, _name)
        {
            this.find(_default);
        }

        private void find(string _default)
        {
            if (this.find())
            {
                this.value = this.strValue;
            }
            else
            {
                this.value = _default;
                Console.WriteLine("Parameter " + this.name + " not found. Defaultvalue used ({0})", this.value);
            }
        }

        public string Value
        {
            get { return this.value; }
        }
    }
}
