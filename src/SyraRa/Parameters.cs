/*
 * Holds a list of BasicParameter objects and forwards XML reading and writing, document assignment
 * and control handling to each of them. ShowControl skips DateParameter items. ReadControl takes
 * only other items whose Xpath contains "gui", and WriteParfile writes only those whose Xpath
 * contains "sim". Static helpers convert between "HH:MM" text and decimal hours, using
 * XmlParameter.NumberFormat for parsing and output.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ElreNia;

namespace SyraRa
{
    public class Parameters
    {
        List<BasicParameter> parameters = new List<BasicParameter>();

        public void Add(BasicParameter p)
        {
            parameters.Add(p);
        }

        public BasicParameter this[int i]
        {
            get
            {
                return parameters[i];
            }
        }

        public XmlDocument Document
        {
            set
            {
                // Set-only; it reaches only the parameters added so far, so parameters added later
                // do not get the document.
                foreach (BasicParameter par in parameters)
                    par.Document = value;
            }
        }

        /// <summary>
        /// Matches by reference and returns the first parameter holding that control, or null if
        /// none does.
        /// </summary>
        public BasicParameter Lookup(System.Windows.Forms.Control control)
        {
            foreach (BasicParameter p in parameters)
                if (p.control == control)
                    return p;
            return null;
        }

        /// <summary>
        /// Both Xpath and Name must match exactly. The first match wins, and null means none
        /// matched.
        /// </summary>
        public BasicParameter Lookup(string xpath, string name)
        {
            foreach (BasicParameter p in parameters)
                if (p.Xpath.Equals(xpath) & p.Name.Equals(name))
                    return p;
            return null;
        }

        public int Count
        {
            get { return parameters.Count; }
        }

        public void Clear()
        {
            parameters.Clear();
        }

        public void ShowControl()
        {
            foreach (BasicParameter p in parameters)
                if ( ! (p is DateParameter) )
                   p.ShowControl();
        }

        public void ReadControl()
        {
            foreach (BasicParameter p in parameters)
                if (!(p is DateParameter) && p.Xpath.IndexOf("gui")>=0)
                    p.ReadControl();
        }

        public void ReadXml()
        {
            foreach (BasicParameter p in parameters)
                p.ReadXml();
        }

        public void WriteXml()
        {
            foreach (BasicParameter p in parameters)
                p.WriteXml();
        }

        public void WriteParfile(System.IO.StreamWriter parfile)
        {
            foreach (BasicParameter p in parameters)
                if (p.Xpath.IndexOf("sim") >= 0)
                    p.WriteParfile(parfile);
        }

        /// convert e.g. "06:23" into "6.38" 
        public static string ToDoubleHour(string timeString)
        {
            // if the number format is English, first replace comma 
            if ( XmlParameter.NumberFormat.NumberDecimalSeparator == "." )
                timeString = timeString.Replace(',', '.');

            // Text containing "op" or "on" is returned unchanged, without parsing.
            if (timeString.IndexOf("op") >= 0 | timeString.IndexOf("on") >= 0)
                return timeString;
            
            // Empty pieces are dropped, so an empty string leaves parts empty and parts[0] throws.
            // The hour is clamped to the range 0 to 24 before the minutes are added. For example,
            // "06:23" gives 6 + 23/60 = 6.383, printed as "6.38".
            string[]  parts = timeString.Split(new char[] {':'},StringSplitOptions.RemoveEmptyEntries);
            double val = Convert.ToDouble(parts[0], XmlParameter.NumberFormat);
            val = Math.Max(Math.Min(val, 24), 0);
            if (parts.Length > 1)
                val += Convert.ToDouble(parts[1], XmlParameter.NumberFormat) * 10 / 600;
            return String.Format(XmlParameter.NumberFormat,"{0,1:F2}", val);
        }

        /// convert e.g. "6.38" into "06:23" 
        public static string ToTimeString(string doubleHour)
        {
            if (doubleHour.IndexOf("op") >= 0 | doubleHour.IndexOf("on") >= 0)
                return doubleHour;
            double hours = Math.Floor(Double.Parse(doubleHour, XmlParameter.NumberFormat));
            // The fraction is converted back to minutes and rounded; for example, 6.38 gives
            // 0.38 × 60 = 22.8, shown as "06:23".
            double mins  = ((Double.Parse(doubleHour, XmlParameter.NumberFormat) - hours) * 600) / 10;
            // The d2 format pads each part to two digits, so 6 hours is written as "06".
            return String.Format(XmlParameter.NumberFormat,"{0,2:d2}:{1,2:d2}", (int)hours, (int)Math.Round(mins));
        }


        public static string CorrectDecimalSeparator(string str)
        {
            // Commas are swapped for points only when the number format uses a point. For example,
            // "1,5" becomes "1.5"; otherwise the text is returned as it is.
            if (XmlParameter.NumberFormat.NumberDecimalSeparator == ".")
                return str.Replace(',', '.');
            else
                return str;
        }





    }
}
