/*
 * Small stateless numeric helpers: two range checks, one throwing and one reporting an error
 * string, plus clamping, conversion between degrees and radians, and a sine and cosine that take
 * degrees.
 */
using System;

namespace ElreNia
{
    public static class GHfun
    {
        public static void exitIfOutOfRange(
            double lowerBound,
            double upperBound,
            double value,
            String varName)
        {
            // Both bounds count as inside, so a value of 5 with bounds 0 and 5 passes. A NaN value
            // fails both comparisons and passes too. Out-of-range values throw a plain Exception
            // whose message shows the name, the value and the bounds.
            if ((value > upperBound) | (value < lowerBound))
            {
                String s = "Variable {0} having value {1} is out of range, being ({2}, {3})";
                String errorstring = String.Format(s, varName, value, lowerBound, upperBound);
                throw new Exception(errorstring);
            }
        }

        /// <summary>
        /// Returns true with the message when the value is out of range. Otherwise it returns false
        /// and sets str to an empty string, so str is assigned on every path.
        /// </summary>
        public static bool ErrostrIfOutOfRange(
            double lowerBound,
            double upperBound,
            double value,
            string varName,
            out string str)
        {
            if ((value > upperBound) || (value < lowerBound))
            {
                string s = "Variable {0} having value {1} is out of range, being ({2}, {3})";
                str = String.Format(s, varName, value, lowerBound, upperBound);
                return true;
            }
            else
            {
                str = "";
                return false;
            }
        }

        /// <summary>
        /// The value sits between the bounds in the argument list; for example, Clamp(0, 7, 5)
        /// gives 5 and Clamp(0, -2, 5) gives 0.
        /// </summary>
        public static double Clamp(double lowerbound,
            double value,
            double upperbound)
        {
            if (value < lowerbound)
                return lowerbound;
            else if (value > upperbound)
                return upperbound;
            else
                return value;
        }

        public static double Deg(double x)
        {
            return x*180.0/Math.PI;
        }

        public static double Rad(double x)
        {
            return x*Math.PI/180.0;
        }

        /// <summary>
        /// The argument is in degrees and goes through Rad first, so Sind(90) computes sin(π/2),
        /// which is 1.
        /// </summary>
        public static double Sind(double x)
        {
          return Math.Sin(Rad(x));
        }

        public static double Cosd(double x)
        {
          return Math.Cos(Rad(x));
        }
    }
}
