/*
 * Reads single typed values from a plain text file of "name: value" lines, one parameter per
 * object. Each constructor passes the name and file to the Parameter base, then calls its private
 * find. That method uses the base find to locate the line and parses strValue into the typed
 * field. If the name is absent, it stores the given default and prints a notice to the console.
 * The file is read once, at construction, and the getters only return the stored result.
 */
namespace ElreNia
{
    using System;
    using System.Collections.Generic;

    public class DoubleParameter : Parameter
    {
        private double value;

        public DoubleParameter(string _name, double _default, string _filename) : base(_name, _filename)
        {
            this.find(_default);
        }

        private void find(double _default)
        {
            if (this.find())
            {
                // useDecimalPoint comes from the base class with '.' as decimal separator, so
                // "0.25" parses as a quarter whatever the machine culture; text that is not a
                // number makes double.Parse throw rather than fall back to the default.
                this.value = double.Parse(this.strValue, this.useDecimalPoint);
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

    public class IntParameter : Parameter
    {
        private int value;

        public IntParameter(string _name, int _default, string _filename) : base(_name, _filename)
        {
            this.find(_default);
        }

        private void find(int _default)
        {
            if (this.find())
            {
                // Convert.ToInt32 takes a plain integer only: "12" gives 12, while "12.0" throws
                // and does not fall back to the default.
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

    public class BoolParameter : Parameter
    {
        private bool value;

        public BoolParameter(string _name, bool _default, string _filename) : base(_name, _filename)
        {
            this.find(_default);
        }

        private void find(bool _default)
        {
            if (this.find())
            {
                // Only lower-case "yes" and "no" are mapped, so "yes" becomes "True" before
                // Convert.ToBoolean, which accepts True or False in any case; "Yes" or "1" makes
                // it throw.
                string str = this.strValue;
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

    public class StringParameter : Parameter
    {
        private string value;

        public StringParameter(string _name, string _default, string _filename) : base(_name, _filename)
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

    public class DoubleArrayParameter : Parameter
    {
        private double[] values;

        public DoubleArrayParameter(string _name, string _default, string _filename) : base(_name, _filename)
        {
            this.find(_default);
        }

        private void find(string _default)
        {
            if (this.find())
            {
                this.parse(this.strValue);
            }
            else
            {
                // The default is text in the same blank-separated form as a file value and goes
                // through the same parse, so "1 2.5" gives {1, 2.5}; the notice prints that text.
                this.parse(_default);
                Console.WriteLine("Parameter " + this.name + " not found. Defaultvalue used ({0})", _default);
            }
        }

        private void parse(string str)
        {
            // Only space and tab separate items here; a semicolon is not a separator. Items use
            // the '.' separator, like DoubleParameter.
            char[] separator = new char[] { ' ', '\t' };
            string[] strArray = str.Split(separator, StringSplitOptions.RemoveEmptyEntries);
            List<double> list = new List<double>();
            foreach (string item in strArray)
            {
                list.Add(Convert.ToDouble(item, this.useDecimalPoint));
            }
            // An empty or all-blank string leaves no items, which gives a zero-length array, not
            // null.
            this.values = new double[list.Count];
            list.CopyTo(this.values);
        }

        public double[] Values
        {
            get { return this.values; }
        }
    }
}
