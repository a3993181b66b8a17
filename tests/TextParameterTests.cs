/*
 * Checks the ElreNia readers of name: value and name = value text files, including defaults for
 * missing names and numbers read independently of culture.
 */
using ElreNia;
using Xunit;

namespace Tests
{
    public class TextParameterTests
    {
        [Fact]
        public void ColonFileGivesEachTypeAndDefaultsForMissingNames()
        {
            using (TempDir dir = new TempDir())
            {
                // dtx comes before dt, so a name has to match whole, not as a prefix.
                string file = dir.Write("run.par", "dtx: 9\ndt: 0.5\nn: 12\non: yes\noff: no\nname: abc\nlist: 1  2.5\t3\nt: 12:30\n");
                Assert.Equal(0.5, new DoubleParameter("dt", 0, file).Value);
                Assert.Equal(12, new IntParameter("n", 0, file).Value);
                Assert.True(new BoolParameter("on", false, file).Value);
                Assert.False(new BoolParameter("off", true, file).Value);
                Assert.Equal("abc", new StringParameter("name", "", file).Value);
                // List items are split on runs of spaces and tabs.
                Assert.Equal(new[] { 1, 2.5, 3 }, new DoubleArrayParameter("list", "", file).Values);
                // text after a second ':' is dropped
                Assert.Equal("12", new StringParameter("t", "", file).Value);

                double missing = 0;
                string message = TempDir.Console(() => missing = new DoubleParameter("x", 7, file).Value);
                Assert.Equal(7, missing);
                Assert.Contains("Parameter x not found. Defaultvalue used (7)", message);
                Assert.Equal(new double[] { 4, 5 }, new DoubleArrayParameter("y", "4 5", file).Values);
                // Names in colon files are case-sensitive, so N falls back to its default.
                Assert.Equal(3, new IntParameter("N", 3, file).Value);
                // A comma-decimal culture still reads 2.5 written with a point.
                TempDir.CommaCulture(() => Assert.Equal(new[] { 1, 2.5, 3 }, new DoubleArrayParameter("list", "", file).Values));
            }
        }

        [Fact]
        public void EqualsFileSkipsCommentsAndEmptyValues()
        {
            using (TempDir dir = new TempDir())
            {
                // Lines starting with ! or * are comments. DT = has no value and is skipped, and
                // text after ! on a line is dropped.
                string file = dir.Write("run.txt", "! dt = 9\n* dt = 8\nDT =\ndt = 0.25 ! step\nn = 3\nflag = no\ntitle = a=b\n");
                Assert.Equal(0.25, new TxtDoubleParameter(file, "dt", 0).Value);
                TempDir.CommaCulture(() => Assert.Equal(0.25, new TxtDoubleParameter(file, "dt", 0).Value));
                // Names in these files match regardless of case, so N finds n = 3.
                Assert.Equal(3, new TxtIntParameter(file, "N", 0).Value);
                Assert.False(new TxtBoolParameter(file, "flag", true).Value);
                // Text after a second = is dropped, so a=b yields a.
                Assert.Equal("a", new TxtStringParameter(file, "title", "").Value);

                string message = TempDir.Console(() => Assert.Equal("d", new TxtStringParameter(file, "x", "d").Value));
                Assert.Contains("Parameter x not found. Defaultvalue used (d)", message);
            }
        }
    }
}
