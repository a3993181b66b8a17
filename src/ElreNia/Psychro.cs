using System;

namespace ElreNia
{
    static class Constants
    {
      public static double GasConstant = 8314.0;
      public static double Pair = 101325.0;
      public static double MolAir = 28.9645;
      public static double MolH2O = 18.01528;
    };

    public class Psychro
    {
        //Saturated vapor pressure over liquid phase. Units: Pa, K.
        //Equation: CIBSE Guide C, equation 3.44 & table 3.3.
        public static double Psatu( double t)
        {
            // t in kelvin 
            double tk;
            // Inputs above 200 are taken as kelvin, anything else as degrees Celsius; the same
            // rule is used by all methods below.
            if (t > 200)
                tk = t;
            else
                tk = t + 273.15;

            double tk2 = tk * tk;

            // Exactly 0°C (273.15 K) uses the ice-phase coefficients.
            if (tk <= 273.15)
            {
                //For temperature less than or equal to 0°C.
                double a1 = -5674.359; // R6
                double a2 = 6.3925247; // R7
                double a3 = -0.009677843; // R8
                double a4 = 0.00000062215701; // R9
                double a5 = 0.0000000020747825; // R10
                double a6 = -0.00000000000094840240; // R11
                double a7 = 4.1635019; // R12

                return Math.Exp(a1 / tk + a2 + a3 * tk + a4 * tk2 + a5 * tk2 * tk + a6 * tk2 * tk2 + a7 * Math.Log(tk));
            }
            else
            {
                //For temperature greater than 0°C.
                double a1 = -5800.2206; // R16
                double a2 = 1.3914993; // R17
                double a3 = -0.048640239; // R18
                double a4 = 0.000041764768; // R19
                double a5 = -0.000000014452093; // R20
                double a6 = 6.5459673; // R21

                return Math.Exp(a1 / tk + a2 + a3 * tk + a4 * tk2 + a5 * tk2 * tk + a6 * Math.Log(tk));
            }
        }

        ///Vapour pressure from mass fraction of water vapour and temperature.
        ///Units: Pa, K
        public static double XvT_to_VP( double xv, double t)
        {
            double tk;
            if (t > 200)
                tk = t;
            else
                tk = t + 273.15;

            // Ideal gas law p = rho·R·T/M, with R per kmol (8314) and molar mass in kg/kmol, so xv
            // here is a concentration in kg/m³.
            return xv * (Constants.GasConstant * tk) / Constants.MolH2O;
        }


        /// Saturated vapour concentration. Units: kg/m^3, K
        /// Equation: CIBSE Guide C, equation 3.44 & table 3.3.
        public static double XVsatu(double t)
        {
            double tk;
            if (t > 200)
                tk = t;
            else
                tk = t + 273.15;

            // tk is already in kelvin, so Psatu does not add 273.15 again.
            double Pws = Psatu(tk);
            return Pws * Constants.MolH2O / (Constants.GasConstant * tk);
        }

        /// <summary>
        /// Saturated mass fraction of vapor  
        /// </summary>
        /// <param name="t">temperature </param>
        /// <returns>mass fraction of vapor </returns>
        public static double Xsatu(double t)	    // Mass fraction of vapor 
        {
            double tk;
            if (t > 200)
                tk = t;
            else
                tk = t + 273.15;

            double Pws = Psatu(tk);
            // Approximates the mass fraction as Pws·MH2O / (Pair·Mair) at standard pressure.
            return Pws * Constants.MolH2O / (Constants.Pair * Constants.MolAir);
        }

        // Calculate relative humidity [%]
        public static double XvT_to_RV( double xv , double t)
        {
            // xv is a concentration in kg/m³, as in XvT_to_VP, and the result is in percent.
            return XvT_to_VP( xv, t) / Psatu( t) * 100;
        }

        /// calculate moist air density [kg/m^3]
        public static double rhoAir( double t)
        {
            if ( t < 200 )
                t += 273.15;
            // Uses the dry-air molar mass at standard pressure; humidity does not change the
            // result.
            return Constants.Pair * Constants.MolAir / (Constants.GasConstant * t);
        }

        /// calculate wet bulb temperature below 100 deg.
        public static double Twetbulb(double t, double RV)
        {
            // Takes the wet bulb one third of the way from the dry bulb down to the dew point.
            return t - (t - Dewpoint(t, RV)) / 3;
        }

        public static double Twetbulb2(double t, double RV)
        {
            return t-(t - Dewpoint(t,RV))/3;
        }

        public static double Dewpoint(double t, double RV)
        {
            // Dew-point temperature of water vapour saturated with water at temperature, t
            // CIBSE Guide C, Figure 3.20
            double pws = Psatu(t) * RV; // assume humidity is given 
            
            // in the wrong format 
            if (RV > 1.5) 
                pws = pws/100.0; 

            // Inverts the Magnus form with a base pressure of 611 Pa; the result is in °C.
            return 237.7 * Math.Log10(pws / 611) / (7.5 - Math.Log10(pws / 611));
        }


    }
}
