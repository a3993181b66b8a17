/*
 * Checks that ElreNia Storage keeps a series at a fixed interval per name and year and saves it.
 * It must return the series interpolated, block-averaged or joined across neighbouring years, and
 * refuse ranges with too much missing data. Storage console output is captured with
 * TempDir.Console, either to check messages or to keep them out of the test log.
 */
using System;
using System.IO;
using System.Linq;
using ElreNia;
using Xunit;

namespace Tests
{
    public class StorageTests
    {
        /// <summary>
        /// Reads every element of a vector, rounded to five decimals so that interpolated means
        /// compare exactly.
        /// </summary>
        static double[] Values(Matrix m)
        {
            return Enumerable.Range(0, m.Length).Select(i => Math.Round(m[i], 5)).ToArray();
        }

        [Fact]
        public void SavedSeriesIsReadBackInterpolatedAndBlockAveraged()
        {
            using (new TempDir())
            {
                DateTime start = new DateTime(2007, 3, 1);
                TempDir.Console(() =>
                {
                    // Uses 600 s slots for 2007. The last argument is the percentage of missing
                    // data that get still accepts, as the 50 in the message below shows.
                    Storage s = new Storage(600, "t", 2007, 100);
                    for (int i = 0; i < 12; i++)
                        s.add(start.AddMinutes(10 * i), i);
                    // A value off the 10-minute grid. The expected values read 1 at both 0 and 10
                    // minutes, where 0 and 1 were stored.
                    s.add(start.AddMinutes(5), 2);
                    s.save();
                });

                Storage read = new Storage(600, "t", 2007, 50);
                // At a 300 s step the 10-minute slots are interpolated: 15 minutes lies between 1
                // and 2 and gives 1.5.
                Assert.Equal(new[] { 1, 1, 1, 1.5, 2, 2.5, 3 }, Values(read.get(start, start.AddMinutes(30), 300)));
                // Hourly means of six slots: (1+1+2+3+4+5)/6 = 2.66667 and (6+...+11)/6 = 8.5.
                Assert.Equal(new[] { 2.66667, 8.5 }, Values(read.get(start, start.AddHours(2), 3600)));

                Matrix refused = null;
                // Six hours are asked for but only two are stored, more than 50 % missing, so get
                // prints a message and returns null.
                string message = TempDir.Console(() => refused = read.get(start, start.AddHours(6), 600));
                Assert.Null(refused);
                Assert.Contains("Storage 't' 2007: more than 50/% missing data", message);
                // A range with no data, not even at its start, is refused as well.
                message = TempDir.Console(() => refused = read.get(start.AddDays(1), start.AddDays(2), 600));
                Assert.Null(refused);
                Assert.Contains("Cannot find replacement for missing value at startdate", message);

                // A second Storage with the same name and year must use the saved interval.
                Exception other = Assert.Throws<Exception>(() => new Storage(300, "t", 2007, 100));
                Assert.Contains("different interval", other.Message);
            }
        }

        /// <summary>
        /// 2008 is a leap year and 2009 is not, so the year end is checked with both year lengths.
        /// </summary>
        [Theory]
        [InlineData(2008)]
        [InlineData(2009)]
        public void GetCrossesNewYear(int year)
        {
            using (new TempDir())
            {
                DateTime newYear = new DateTime(year, 1, 1);
                TempDir.Console(() =>
                {
                    // The files for the neighbouring years hold the last hour before this year and
                    // the first hour after it.
                    Storage previous = new Storage(600, "t", year - 1, 100);
                    Storage next = new Storage(600, "t", year + 1, 100);
                    for (int i = 0; i < 6; i++)
                    {
                        previous.add(newYear.AddMinutes(10 * (i - 6)), 100 + i);
                        next.add(newYear.AddYears(1).AddMinutes(10 * i), 200 + i);
                    }
                    previous.save();
                    next.save();
                });
                Storage s = null;
                TempDir.Console(() => s = new Storage(600, "t", year, 100));
                for (int i = 0; i < 12; i++)
                    s.add(newYear.AddMinutes(10 * i), i);
                for (int i = 0; i < 6; i++)
                    s.add(newYear.AddYears(1).AddMinutes(10 * (i - 6)), 10 + i);

                // A range starting an hour before new year takes its first six values from the
                // previous year's file.
                Assert.Equal(new double[] { 100, 101, 102, 103, 104, 105, 0, 1, 2, 3, 4, 5 },
                    Values(s.get(newYear.AddHours(-1), newYear.AddMinutes(50), 600)));
                Assert.Equal(new double[] { 6, 7, 8, 9, 10, 11 }, Values(s.get(newYear.AddHours(1), newYear.AddMinutes(110), 600)));
                Assert.Equal(new double[] { 10, 11, 12, 13, 14, 15, 200, 201, 202, 203, 204, 205 },
                    Values(s.get(newYear.AddYears(1).AddHours(-1), newYear.AddYears(1).AddMinutes(50), 600)));
                // Values added after loading are returned before save, and after save a new
                // Storage reads them too.
                s.add(newYear.AddHours(2), 12);
                Assert.Equal(new double[] { 10, 11, 12 }, Values(s.get(newYear.AddMinutes(100), newYear.AddHours(2), 600)));
                s.save();
                Assert.Equal(new double[] { 10, 11, 12 },
                    Values(new Storage(600, "t", year, 100).get(newYear.AddMinutes(100), newYear.AddHours(2), 600)));
            }
        }

        [Fact]
        public void SelfTestPrintsHourlyMeans()
        {
            using (new TempDir())
            {
                TextReader input = Console.In;
                // An empty input makes any console read in the self-test end at once instead of
                // waiting.
                Console.SetIn(new StringReader(""));
                string output;
                try { output = TempDir.Console(StorageTest.test); }
                finally { Console.SetIn(input); }
                string[] lines = output.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                // Only the last three non-empty lines are compared: two hourly means and Finished.
                Assert.Equal(new[] { "2.5", "6", "Finished" }, lines.Skip(lines.Length - 3).Select(l => l.Trim()));
            }
        }
    }
}
