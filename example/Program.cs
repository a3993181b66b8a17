using System;
using System.IO;
using System.Xml;
using ElreNia;
using SyraRa;

// Loads settings.xml into SyraRa parameters, writes the simulation's parameter file, reads it
// back with ElreNia and prints the dew point of the air.
class Program
{
    static void Main()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        XmlParameter.SetCultureIndependent();
        XmlDocument settings = new XmlDocument();
        settings.Load(Path.Combine(dir, "settings.xml"));

        Parameters pars = new Parameters();
        pars.Add(new TextBoxParameter("sim", "temperature", 15.0));
        pars.Add(new TextBoxParameter("sim", "humidity", 50.0));
        pars.Document = settings;
        pars.ReadXml();

        string parfile = Path.Combine(dir, "example.par");
        using (StreamWriter writer = new StreamWriter(parfile))
            pars.WriteParfile(writer);

        double t = new DoubleParameter("temperature", 0, parfile).Value;
        double rh = new DoubleParameter("humidity", 0, parfile).Value;
        Console.WriteLine("Dew point at {0} degC and {1} %: {2:F1} degC", t, rh, Psychro.Dewpoint(t, rh));
    }
}
