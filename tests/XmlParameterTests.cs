/*
 * Exercises the XmlParameter, Xml and XmlTable1Parameter helpers against small XML files written
 * into a TempDir. Each test builds its input text, loads parameters by section path and name, and
 * asserts on converted values, written-back XML, log lines or console output. XmlParameter keeps
 * static settings: NumberFormat, OverruleFile, LogFile and Xml.ShowMessages. Tests that change
 * these reset them, or call SetCultureIndependent before parsing, so results do not depend on
 * which test ran first.
 */
using System;
using System.IO;
using System.Xml;
using ElreNia;
using Xunit;

namespace Tests
{
    public class XmlParameterTests
    {
        /// <summary>
        /// Shared input: dt carries a unit and help text, list mixes ';' and runs of spaces as
        /// separators, flag holds a word instead of a number, and bad has a token that cannot be
        /// read as a number.
        /// </summary>
        const string Model = "<root><model>"
            + "<parameter><name>dt</name><value>2.5</value><unit>s</unit><help>step</help></parameter>"
            + "<parameter><name>list</name><value>1;2  3</value></parameter>"
            + "<parameter><name>flag</name><value>yes</value></parameter>"
            + "<parameter><name>bad</name><value>1 x</value></parameter>"
            + "</model></root>";

        /// <summary>
        /// Reloads a file from disk so assertions see what was actually saved rather than the
        /// in-memory document.
        /// </summary>
        static XmlDocument Load(string file)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            return doc;
        }

        [Fact]
        public void ReadsConvertsAndWritesBack()
        {
            using (TempDir dir = new TempDir())
            {
                // NumberFormat is static and another test sets a comma separator, so the point
                // separator is restored before "2.5" is parsed.
                XmlParameter.SetCultureIndependent();
                string file = dir.Write("model.xml", Model);
                XmlDocument doc = Load(file);

                XmlParameter dt = new XmlParameter(doc.DocumentElement, "model", "dt");
                Assert.Equal(2.5, dt.AsDouble);
                // AsInt of 2.5 gives 2 here.
                Assert.Equal(2, dt.AsInt);
                Assert.Equal("s", dt.Unit);
                Assert.Equal("step", dt.Help);
                // A trailing '/' on the section path finds the same node as "model".
                Assert.Equal(2.5, new XmlParameter(file, "model/", "dt").AsDouble);
                // The default 9 is ignored because dt exists in the file.
                Assert.Equal(2.5, new XmlParameter(file, "model", "dt", 9).AsDouble);

                XmlParameter list = new XmlParameter(doc.DocumentElement, "model", "list");
                // "1;2  3" yields three values, so both ';' and repeated spaces separate entries
                // without producing empty items.
                Assert.Equal(new[] { 1.0, 2, 3 }, list.AsDoubleList);
                Assert.Equal(new[] { 1, 2, 3 }, list.AsIntArray);
                Assert.Equal(new[] { 1.0, 2, 3 }, list.AsDoubleArray);
                Assert.True(new XmlParameter(doc.DocumentElement, "model", "flag").AsBool);
                // A parameter without a unit element reports "?".
                Assert.Equal("?", list.Unit);

                // The message names the parameter, "bad", so the failing entry can be found.
                Exception bad = Assert.Throws<Exception>(() => new XmlParameter(file, "model", "bad").AsDoubleList);
                Assert.Contains("bad cannot be converted", bad.Message);
                Assert.Throws<Exception>(() => new XmlParameter(file, "model", "bad").AsIntList);
                // A missing parameter with no default throws as soon as it is constructed.
                Assert.Throws<Exception>(() => new XmlParameter(doc.DocumentElement, "model", "none"));

                dt.AsDouble = 3.5;
                dt.WriteXml();
                XmlParameter created = new XmlParameter(doc.DocumentElement, "gui/run", "new", 1.5);
                Assert.Equal("1.5", created.AsString);
                created.AsIntList = new System.Collections.Generic.List<int> { 1, 2 };
                created.WriteXml();
                Assert.Equal("3.5", doc.SelectSingleNode("root/model/parameter[name='dt']/value").InnerText);
                // Integer lists are written with a space after each item, so {1, 2} becomes "1 2
                // ".
                Assert.Equal("1 2 ", doc.SelectSingleNode("root/gui/run/parameter[name='new']/value").InnerText);

                // an in-memory document, written through the document itself and through a node below the root
                XmlDocument memory = new XmlDocument();
                memory.LoadXml("<root><sub/></root>");
                // When the document itself is passed, the section path starts at "root". Writing
                // twice then checks that the second write updates the existing value instead of
                // adding a second parameter.
                XmlParameter atDocument = new XmlParameter(memory, "root/model", "dt", 1);
                atDocument.WriteXml();
                atDocument.AsString = "4";
                atDocument.WriteXml();
                XmlNode sub = memory.SelectSingleNode("root/sub");
                // Relative to a node, "run" is created below sub rather than below the document
                // root.
                new XmlParameter(sub, "run", "n", 7).WriteXml();
                Assert.Equal("4", new XmlParameter(memory, "root/model", "dt").AsString);
                Assert.Equal("7", new XmlParameter(sub, "run", "n").AsString);

                // A parameter opened from a file name refuses WriteXml, and the message says so.
                Exception fromFile = Assert.Throws<Exception>(() => new XmlParameter(file, "model", "dt").WriteXml());
                Assert.Contains("only allowed", fromFile.Message);
            }
        }

        [Fact]
        public void OverruleFileWinsAndLogFileRecordsLookups()
        {
            using (TempDir dir = new TempDir())
            {
                string file = dir.Write("model.xml", Model);
                string overrule = dir.Write("overrule.xml", "<root><model><parameter><name>dt</name><value>9</value></parameter></model></root>");
                XmlParameter.OverruleFile = overrule;
                try
                {
                    // The overrule file's 9 wins over the document's 2.5.
                    Assert.Equal("9", new XmlParameter(Load(file).DocumentElement, "model", "dt").AsString);
                    // flag is absent from the overrule file, so the model file's value is used.
                    Assert.Equal("yes", new XmlParameter(file, "model", "flag").AsString);
                }
                finally { XmlParameter.OverruleFile = null; }

                string log = Path.Combine(dir.Dir, "run.log");
                XmlParameter.LogFile = log;
                Xml.ShowMessages = true;
                try
                {
                    TempDir.Console(() => new XmlParameter(file, "model", "missing", 4));
                    new XmlParameter(file, "model", "dt");
                }
                finally { Xml.ShowMessages = false; }
                string[] lines = File.ReadAllLines(log);
                // Each lookup adds one line: first the defaulted "missing", then dt, whose line
                // includes its value 2.5 and unit s.
                Assert.Equal(2, lines.Length);
                Assert.StartsWith("missing", lines[0]);
                Assert.EndsWith("-> not found, default used", lines[0]);
                Assert.Contains("2.5", lines[1]);
                Assert.Contains(" s ", lines[1]);
            }
        }

        [Fact]
        public void SetCultureIndependentRestoresThePointSeparator()
        {
            XmlParameter.NumberFormat.NumberDecimalSeparator = ",";
            // With a null node the parameter is built from its default alone, written with the
            // current comma separator as "1,5".
            XmlParameter p = new XmlParameter(null, "", "x", 1.5);
            Assert.Equal("1,5", p.AsString);
            XmlParameter.SetCultureIndependent();
            // Once the point separator is restored, the comma in "1,5" no longer acts as a decimal
            // point and the text reads as 15.
            Assert.Equal(15, p.AsDouble);
            p.AsDouble = 0.25;
            Assert.Equal("0.25", p.AsString);
        }

        [Fact]
        public void XmlHelpersFindNodesAndAttributesOrTheirDefaults()
        {
            using (TempDir dir = new TempDir())
            {
                XmlDocument doc = Xml.CreateDocument("model", Path.Combine(dir.Dir, "new.xml"));
                Assert.Equal("model", Load(Path.Combine(dir.Dir, "new.xml")).DocumentElement.Name);
                XmlElement run = doc.CreateElement("run");
                run.SetAttribute("id", "7");
                run.InnerText = "fast";
                doc.DocumentElement.AppendChild(run);

                XmlNode root = doc.DocumentElement;
                Assert.Equal("fast", Xml.GetNodeValue(Xml.GetNode(root, "run")));
                // With false, a missing node returns null; the default overload throws.
                Assert.Null(Xml.GetNode(root, "stop", false));
                Assert.Throws<Exception>(() => Xml.GetNode(root, "stop"));
                Assert.Equal("d", Xml.GetNodeValue(null, "d"));
                Assert.Throws<Exception>(() => Xml.GetNodeValue(null));
                Assert.Equal("7", Xml.GetAttrValue(run, "id"));
                Assert.Equal("0", Xml.GetAttrValue(run, "size", "0"));
                Assert.Equal("0", Xml.GetAttrValue(null, "size", "0"));
                Exception missing = Assert.Throws<Exception>(() => Xml.GetAttrValue(run, "size"));
                // The message names both the attribute and the element.
                Assert.Equal("XmlAttribute <size> of <run> not found", missing.Message);
                Assert.Equal("model", Xml.CreateDocument("model").DocumentElement.Name);
            }
        }

        [Fact]
        public void Table1InterpolatesBetweenRowsAndHoldsTheEnds()
        {
            using (TempDir dir = new TempDir())
            {
                // The row at x=6 has an empty y, so it is skipped. Get(6) interpolates from (0,0)
                // to (12,100): 6/12·100 = 50. Get(18) goes from (12,100) to (24,0): 50.
                string file = dir.Write("table.xml", "<root><tables><table1><name>heat</name><xname>hour</xname><xunit>h</xunit>"
                    + "<row><x>0</x><y>0</y></row><row><x>6</x><y></y></row><row><x>12</x><y>100</y></row><row><x>24</x><y>0</y></row>"
                    + "</table1></tables></root>");
                XmlTable1Parameter table = new XmlTable1Parameter(file, "tables", "heat");
                Assert.Equal(50, table.Get(6));
                Assert.Equal(50, table.Get(18));
                // Outside the x range the first or last y is held: 0 at both ends.
                Assert.Equal(0, table.Get(-1));
                Assert.Equal(0, table.Get(30));
                dir.Write("table.xml", "<root><tables><table1><name>heat</name><row><x>0</x><y>0.5</y></row><row><x>1.5</x><y>2</y></row></table1></tables></root>");
                XmlParameter.SetCultureIndependent();
                // Under a comma culture, "0.5" and "1.5" still parse after SetCultureIndependent.
                // Midway between (0,0.5) and (1.5,2), 0.75 gives 1.25.
                TempDir.CommaCulture(() => Assert.Equal(1.25, new XmlTable1Parameter(file, "tables", "heat").Get(0.75)));
                string shown = TempDir.Console(table.Display);
                Assert.Contains("x = hour [h]", shown);
                // The y axis has no name or unit, so both show as "?".
                Assert.Contains("y = ? [?]", shown);
                Assert.Equal(7, shown.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length);
            }
        }
    }
}
