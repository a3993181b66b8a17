/*
 * Exercises the SyraRa parameter classes against one XML settings document. Parameters are read
 * from the XML, shown in Windows Forms controls, read back from edited controls, and written
 * either to the XML or to a name: value parameter file that ElreNia text parameters then read. The
 * date-table tests share the grid set through the static DateParameter.SetGrid, so Grid runs
 * before ShowControl. The help tests close modal HelpForm dialogs from a timer. Every test works
 * inside a TempDir, so relative files such as help.xml land in a fresh current directory.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using ElreNia;
using SyraRa;
using Xunit;
using Help = SyraRa.Help;

namespace Tests
{
    public class ControlTests
    {
        /// <summary>
        /// Holds five gui parameters and, under sim, a setpoint plus a heating table of two dates.
        /// Each dateN element keeps its date in value0 and time=value pairs in the later valueN
        /// entries, with times as decimal hours.
        /// </summary>
        const string Settings = "<root><gui>"
            + "<parameter><name>dt</name><value>2.5</value></parameter>"
            + "<parameter><name>start</name><value>6.5</value></parameter>"
            + "<parameter><name>day</name><value>01-03-2021</value></parameter>"
            + "<parameter><name>cooling</name><value>yes</value></parameter>"
            + "<parameter><name>mode</name><value>fast</value></parameter>"
            + "</gui><sim><parameter><name>setpoint</name><value>20.5</value></parameter><heating>"
            + "<date0><parameter><name>value0</name><value>01-01</value></parameter><parameter><name>value1</name><value>6=18</value></parameter>"
            + "<parameter><name>value2</name><value>18=16</value></parameter></date0>"
            + "<date1><parameter><name>value0</name><value>01-06</value></parameter><parameter><name>value1</name><value>7=20</value></parameter>"
            + "<parameter><name>value2</name><value>22=15</value></parameter></date1>"
            + "</heating></sim></root>";

        static XmlDocument Load(TempDir dir)
        {
            // Called before the document is loaded and read, as Program.Main also does.
            XmlParameter.SetCultureIndependent();
            XmlDocument doc = new XmlDocument();
            doc.Load(dir.Write("settings.xml", Settings));
            return doc;
        }

        /// <summary>
        /// Finds the value element of the parameter with the given name under root/xpath.
        /// </summary>
        static string Value(XmlDocument doc, string xpath, string name)
        {
            // A missing node makes SelectSingleNode return null, so this throws rather than
            // yielding an empty string.
            return doc.SelectSingleNode("root/" + xpath + "/parameter[name='" + name + "']/value").InnerText;
        }

        [Fact]
        public void ControlsShowAndStoreTheXmlValues()
        {
            using (TempDir dir = new TempDir())
            {
                XmlDocument doc = Load(dir);
                TextBox dt = new TextBox(), start = new TextBox(), day = new TextBox();
                CheckBox cooling = new CheckBox();
                ComboBox mode = new ComboBox();
                mode.Items.AddRange(new object[] { "slow", "fast" });
                Parameters pars = new Parameters();
                pars.Add(new TextBoxParameter("gui", "dt", 1.0, dt, "Time step", Format.Double));
                pars.Add(new TextBoxParameter("gui", "start", 0, start, "Start", Format.Time));
                pars.Add(new TextBoxParameter("gui", "day", "01-01-2021", day, "Day", Format.Date));
                pars.Add(new CheckBoxParameter("gui", "cooling", false, cooling, "Cooling"));
                pars.Add(new ComboBoxParameter("gui", "mode", "slow", mode, "Mode"));
                // steps has no entry in the XML, so it keeps its default 3. WriteXml later adds
                // it, as the assertion on steps shows.
                pars.Add(new TextBoxParameter("gui", "steps", 3));
                pars.Document = doc;
                pars.ReadXml();
                pars.ShowControl();
                // start is stored as decimal hours 6.5 and shown as 06:30 because of Format.Time.
                Assert.Equal(new[] { "2.5", "06:30", "01-03-2021" }, new[] { dt.Text, start.Text, day.Text });
                Assert.True(cooling.Checked);
                Assert.Equal("fast", mode.SelectedItem);

                // A comma decimal separator is accepted and is written back as 3.5.
                dt.Text = "3,5";
                start.Text = "07:23";
                day.Text = "02-03-2021";
                cooling.Checked = false;
                mode.SelectedIndex = 0;
                pars.ReadControl();
                pars.WriteXml();
                // 07:23 is stored as decimal hours with two decimals: 7 + 23/60 = 7.383 gives
                // 7.38. The unchecked box is written as False.
                Assert.Equal(new[] { "3.5", "7.38", "02-03-2021", "False", "slow", "3" },
                    new[] { "dt", "start", "day", "cooling", "mode", "steps" }.Select(n => Value(doc, "gui", n)));
                pars.ShowControl();
                // Showing 7.38 again gives 07:23, since 0.38 h is 22.8 minutes, which rounds to
                // 23.
                Assert.Equal("07:23", start.Text);

                TextBoxParameter dayPar = (TextBoxParameter)pars.Lookup(day);
                Assert.Same(dayPar, pars.Lookup("gui", "day"));
                // Lookup by section and name is case-sensitive, so Day does not match day.
                Assert.Null(pars.Lookup("gui", "Day"));
                Assert.Equal(6, pars.Count);
                // A short date, a date with dots and a day of 40 are all rejected. A failed
                // ReadControl leaves the stored value at the last valid date.
                foreach (string bad in new[] { "1-3", "02.03.2021", "40-03-2021" })
                {
                    day.Text = bad;
                    Assert.False(dayPar.Validate());
                    Assert.False(dayPar.ReadControl());
                }
                Assert.Equal("02-03-2021", dayPar.Par.AsString);
                dt.Text = "abc";
                Assert.False(((TextBoxParameter)pars.Lookup(dt)).Validate());
                dt.Text = "1.5";
                Assert.True(((TextBoxParameter)pars.Lookup(dt)).Validate());
            }
        }

        [Fact]
        public void ParfileHoldsTheSimParametersAndDateLines()
        {
            using (TempDir dir = new TempDir())
            {
                Parameters pars = new Parameters();
                pars.Add(new TextBoxParameter("sim", "setpoint", 0));
                pars.Add(new TextBoxParameter("gui", "dt", 0));
                // sim has no cooling entry, so the default no is written and read back as false.
                pars.Add(new CheckBoxParameter("sim", "cooling", "no", null, "Cooling"));
                // A heating table with two values per date, decimal-hour times and no control.
                pars.Add(new DateParameter("sim", "heating", "-", 2, Format.TimeValue, null, "Heating", new[] { "Period" }));
                pars.Document = Load(dir);
                pars.ReadXml();
                string file = Path.Combine(dir.Dir, "sim.par");
                using (StreamWriter writer = new StreamWriter(file))
                    pars.WriteParfile(writer);

                Assert.Equal(20.5, new DoubleParameter("setpoint", 0, file).Value);
                Assert.False(new BoolParameter("cooling", true, file).Value);
                // The heating line holds this date and the next one with slashes instead of
                // dashes, then the date's time=value pairs, each followed by #.
                Assert.Equal("01/01 01/06 6=18#18=16#", new StringParameter("heating", "", file).Value);
                // The last date's line wraps around to the first date as its end and starts with a
                // quote instead of a name.
                Assert.Equal("\" 01/06 01/01 7=20#22=15#", File.ReadAllLines(file).Last());
                // Only sim parameters reach the file; the gui parameter dt is left out.
                Assert.DoesNotContain("dt:", File.ReadAllText(file));
            }
        }

        /// <summary>
        /// A heating table with a Button as its control, bound to the document directly, without a
        /// Parameters collection.
        /// </summary>
        static DateParameter Heating(XmlDocument doc)
        {
            DateParameter p = new DateParameter("sim", "heating", "-", 2, Format.TimeValue, new Button(), "Heating", new[] { "Period" });
            p.Document = doc;
            return p;
        }

        static DataGridView Grid(Form form)
        {
            DataGridView grid = new DataGridView();
            form.Controls.Add(grid);
            // SetGrid is static and takes only the grid, so this grid is the one the date tests
            // fill and read; it must be set before ShowControl.
            DateParameter.SetGrid(grid);
            return grid;
        }

        /// <summary>
        /// Cells holding no string, such as those of empty rows, come back as null.
        /// </summary>
        static string[] Row(DataGridView grid, int row)
        {
            return Enumerable.Range(0, grid.ColumnCount).Select(c => grid[c, row].Value as string).ToArray();
        }

        [Fact]
        public void DateTableIsEditedInTheGrid()
        {
            using (TempDir dir = new TempDir())
            using (Form form = new Form())
            {
                DataGridView grid = Grid(form);
                XmlDocument doc = Load(dir);
                DateParameter heating = Heating(doc);
                heating.ReadXml();
                heating.ShowControl();
                // ShowControl puts the parameter caption in the title of the form that holds the
                // grid.
                Assert.Equal("Heating", form.Text);
                // Decimal hours from the XML are shown as hh:mm, so 6=18 becomes 06:00=18.
                Assert.Equal(new[] { "01-01", "06:00=18", "18:00=16" }, Row(grid, 0));
                Assert.Equal(new[] { "01-06", "07:00=20", "22:00=15" }, Row(grid, 1));

                grid[2, 1].Value = "23:00=14";
                // In the added row, 8:30 is stored as 8.50, and a bare 15 without a time is stored
                // as 0=15.
                grid.Rows.Add("01-09", "8:30=19", "15");
                Assert.True(heating.ReadControl());
                heating.WriteXml();
                Assert.Equal("23.00=14", Value(doc, "sim/heating/date1", "value2"));
                Assert.Equal(new[] { "01-09", "8.50=19", "0=15" }, new[] { "value0", "value1", "value2" }.Select(n => Value(doc, "sim/heating/date2", n)));

                // The new date at index 1 starts as 01-01, and each date's Row is renumbered to
                // its new index.
                heating.InsertDate(1);
                Assert.Equal(4, heating.Dates.Count);
                Assert.Equal("01-01", heating[1][0].Par.AsString);
                Assert.Equal(new[] { 0, 1, 2, 3 }, heating.Dates.Select(d => d[0].Row));
                // Deleting index 0 removes the original first date; the Row of each remaining date
                // and of its last value follow the new order.
                heating.DeleteDate(0);
                Assert.Equal(new[] { "01-01", "01-06", "01-09" }, heating.Dates.Select(d => d[0].Par.AsString));
                Assert.Equal(new[] { 0, 1, 2 }, heating.Dates.Select(d => d.Values.Last().Row));

                heating.ShowControl();
                // Clearing the date 01-06 drops that whole date on ReadControl. After the round
                // trip two dates remain and the date2 element is gone from the XML.
                grid[0, 1].Value = "";
                grid.ClearSelection();
                // The selection is moved to a cell of the empty new row before reading.
                grid[1, 3].Selected = true;
                Assert.True(heating.ReadControl());
                heating.WriteXml();
                heating.ReadXml();
                heating.ShowControl();
                Assert.Equal(new[] { "01-01", "06:00=18", "18:00=16" }, Row(grid, 0));
                Assert.Equal(new[] { "01-09", "08:30=19", "00:00=15" }, Row(grid, 1));
                Assert.Null(doc.SelectSingleNode("root/sim/heating/date2"));

                // A value emptied in the XML is shown as an empty cell, yet ReadControl rejects
                // both an empty cell and a lone =.
                doc.SelectSingleNode("root/sim/heating/date0/parameter[name='value2']/value").InnerText = "";
                heating.ReadXml();
                heating.ShowControl();
                Assert.Equal("", grid[2, 0].Value);
                grid[2, 0].Value = "=";
                Assert.False(heating.ReadControl());
                grid[2, 0].Value = "";
                Assert.False(heating.ReadControl());
            }
        }

        [Fact]
        public void CopiedDateTableCanBeReadBack()
        {
            using (TempDir dir = new TempDir())
            using (Form form = new Form())
            {
                DataGridView grid = Grid(form);
                // The grid starts with three columns, one row and no new-row placeholder before
                // the copy is shown.
                grid.AllowUserToAddRows = false;
                grid.ColumnCount = 3;
                grid.Rows.Add();
                XmlDocument doc = Load(dir);
                DateParameter source = Heating(doc);
                source.ReadXml();
                DateParameter copy = Heating(doc);
                // CopyFrom takes the dates that source read from the XML; copy itself never calls
                // ReadXml.
                copy.CopyFrom(source);
                copy.ShowControl();
                Assert.Equal(new[] { "01-01", "06:00=18", "18:00=16" }, Row(grid, 0));
                Assert.Equal(new[] { "01-06", "07:00=20", "22:00=15" }, Row(grid, 1));
                // A third grid row shows a null date cell, and ReadControl still succeeds with it.
                Assert.Null(grid[0, 2].Value);
                Assert.True(copy.ReadControl());
            }
        }

        /// <summary>
        /// Runs show and returns the caption and text of the HelpForm it opened, or null if none
        /// became visible.
        /// </summary>
        static string[] Shown(Action show)
        {
            string[] seen = null;
            // The timer ticks while show runs the dialog's message loop. The handler waits until
            // the HelpForm is visible, records it and closes it, which lets show return.
            using (Timer timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    HelpForm form = Application.OpenForms.OfType<HelpForm>().FirstOrDefault();
                    if (form == null || !form.Visible)
                        return;
                    timer.Stop();
                    seen = new[] { form.Text, form.Help };
                    form.Close();
                };
                timer.Start();
                show();
            }
            return seen;
        }

        [Fact]
        public void HelpDialogShowsTheTextOfTheParameter()
        {
            using (new TempDir())
            {
                // With no help.xml in the fresh directory, constructing Help creates one with an
                // empty root.
                new Help();
                XmlDocument created = new XmlDocument();
                created.Load("help.xml");
                Assert.Equal("<root />", created.DocumentElement.OuterXml);
            }
            using (TempDir dir = new TempDir())
            {
                dir.Write("help.xml", "<root><parameter><name>dt</name><value>Time step of the simulation in seconds.</value></parameter>"
                    + "<parameter><name>datetimeparameter</name><value> Example: 01-01 6.00=18</value></parameter></root>");
                // Help reads the help.xml that was just written into the current directory.
                new Help();
                TextBoxParameter dt = new TextBoxParameter("gui", "DT", 1.0, new TextBox(), "Time step", Format.Double);
                // The parameter is named DT while the help entry is dt, and the text is still
                // found.
                Assert.Equal(new[] { "Time step", "Time step of the simulation in seconds." }, Shown(() => Help.Show(dt)));
                DateParameter heating = new DateParameter("sim", "heating", "-", 2, Format.TimeValue, null, "Heating setpoints", null);
                // A date parameter without its own entry gets a fixed phrase followed by the
                // datetimeparameter entry, whose leading space is kept.
                Assert.Equal(new[] { "Heating setpoints", "Geen help beschikbaar Example: 01-01 6.00=18" }, Shown(() => Help.Show(heating)));
                // Help.Show also takes a caption and text directly.
                Assert.Equal(new[] { "About", "Plain caption and text" }, Shown(() => Help.Show("About", "Plain caption and text")));
            }
        }
    }
}
