using System;
using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A new temporary folder that is the current directory until it is disposed.
    /// </summary>
    class TempDir : IDisposable
    {
        public readonly string Dir;
        readonly string previous = Directory.GetCurrentDirectory();

        public TempDir()
        {
            Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Dir);
            Directory.SetCurrentDirectory(Dir);
        }

        public string Write(string name, string text)
        {
            string path = Path.Combine(Dir, name);
            File.WriteAllText(path, text);
            return path;
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previous);
            Directory.Delete(Dir, true);
        }

        /// <summary>
        /// What the action prints to the console.
        /// </summary>
        public static string Console(Action action)
        {
            StringWriter writer = new StringWriter();
            TextWriter old = System.Console.Out;
            System.Console.SetOut(writer);
            try { action(); }
            finally { System.Console.SetOut(old); }
            return writer.ToString();
        }

        /// <summary>
        /// Runs the action on a machine whose culture uses a comma as decimal separator.
        /// </summary>
        public static void CommaCulture(Action action)
        {
            System.Globalization.CultureInfo old = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("nl-NL");
            try { action(); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = old; }
        }
    }
}
