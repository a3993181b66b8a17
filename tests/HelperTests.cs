/*
 * Checks the ElreNia time, range, angle and psychrometric helpers against hand-worked values.
 */
using System;
using ElreNia;
using Xunit;

namespace Tests
{
    public class HelperTests
    {
        [Fact]
        public void TimeHelpersConvertDates()
        {
            // Week n starts 7(n-1) days after 1 January, so week 10 is 1 January + 63 days = 5
            // March. Week 0 gives 1 January, and week 60 is held at 31 December.
            Assert.Equal(new DateTime(2021, 3, 5), Time.weeknr2date(10, 2021));
            Assert.Equal(new DateTime(2021, 1, 1), Time.weeknr2date(0, 2021));
            Assert.Equal(new DateTime(2021, 12, 31), Time.weeknr2date(60, 2021));
            // Day 60 is 29 February in the leap year 2020 and 1 March in 2021, so day 1 is 1
            // January.
            Assert.Equal(new DateTime(2020, 2, 29), Time.dagnr2date(60, 2020));
            Assert.Equal(new DateTime(2021, 3, 1), Time.dagnr2date(60, 2021));

            DateTime t = new DateTime(2021, 5, 1, 10, 7, 30);
            // 10:07:30 lies exactly halfway between 10:00 and 10:15 and rounds down; a minute
            // later it rounds up.
            Assert.Equal(new DateTime(2021, 5, 1, 10, 0, 0), Time.RoundTo(t, 15, Time.eRoundingDirection.Nearest));
            Assert.Equal(new DateTime(2021, 5, 1, 10, 15, 0), Time.RoundTo(t.AddMinutes(1), 15, Time.eRoundingDirection.Nearest));
            Assert.Equal(new DateTime(2021, 5, 1, 10, 15, 0), Time.RoundTo(t, 15, Time.eRoundingDirection.Up));
            Assert.Equal(new DateTime(2021, 5, 1, 10, 0, 0), Time.RoundTo(t, 15, Time.eRoundingDirection.Down));
            // A time already on a 15-minute boundary is left unchanged when rounding up.
            Assert.Equal(new DateTime(2021, 5, 1, 10, 15, 0), Time.RoundTo(new DateTime(2021, 5, 1, 10, 15, 0), 15, Time.eRoundingDirection.Up));

            // A MATLAB datenum written with nine decimals; noon adds .5 to the day number.
            Assert.Equal("730486.500000000", Time.toMatlabDate(new DateTime(2000, 1, 1, 12, 0, 0)));
        }

        [Fact]
        public void WinterTimeIsLocalStandardTime()
        {
            TimeZoneInfo zone = TimeZoneInfo.Local;
            foreach (DateTime utc in new[] { new DateTime(2021, 1, 15, 12, 0, 0, DateTimeKind.Utc), new DateTime(2021, 7, 15, 12, 0, 0, DateTimeKind.Utc) })
            {
                // Winter time adds the zone's base offset in both January and July, so daylight
                // saving never shifts it. The expected values depend on the machine's zone.
                Assert.Equal(utc.Add(zone.BaseUtcOffset).TimeOfDay, Time.ToLocalWinterTime(utc).TimeOfDay);
                DateTime local = utc.ToLocalTime();
                // IsSummerTime returns 1 or 0, matching TimeZoneInfo for the local time.
                Assert.Equal(zone.IsDaylightSavingTime(local) ? 1 : 0, Time.IsSummerTime(local));
            }
        }

        [Fact]
        public void RangeAndAngleHelpers()
        {
            // Both bounds are inclusive: 10 passes and 11 throws.
            GHfun.exitIfOutOfRange(0, 10, 10, "x");
            Exception e = Assert.Throws<Exception>(() => GHfun.exitIfOutOfRange(0, 10, 11, "x"));
            Assert.Equal("Variable x having value 11 is out of range, being (0, 10)", e.Message);
            Assert.Throws<Exception>(() => GHfun.exitIfOutOfRange(0, 10, -1, "x"));

            string msg;
            // The non-throwing form returns true when the value is outside the range and leaves an
            // empty message otherwise.
            Assert.True(GHfun.ErrostrIfOutOfRange(0, 10, -1, "y", out msg));
            Assert.Equal("Variable y having value -1 is out of range, being (0, 10)", msg);
            Assert.False(GHfun.ErrostrIfOutOfRange(0, 10, 0, "y", out msg));
            Assert.Equal("", msg);

            // Clamp takes the minimum, the value and the maximum, in that order.
            Assert.Equal(0, GHfun.Clamp(0, -1, 10));
            Assert.Equal(10, GHfun.Clamp(0, 11, 10));
            Assert.Equal(5, GHfun.Clamp(0, 5, 10));
            Assert.Equal(180, GHfun.Deg(Math.PI), 9);
            Assert.Equal(Math.PI, GHfun.Rad(180), 9);
            Assert.Equal(0.5, GHfun.Sind(30), 9);
            Assert.Equal(0.5, GHfun.Cosd(60), 9);
        }

        [Fact]
        public void PsychrometricsOfMoistAir()
        {
            Assert.Equal(2339, Psychro.Psatu(20), 0);
            // Temperatures may be given in kelvin: 293.15 gives the same pressure as 20.
            Assert.Equal(Psychro.Psatu(20), Psychro.Psatu(293.15));
            Assert.Equal(611.7, Psychro.Psatu(0.01), 1);
            Assert.Equal(259.9, Psychro.Psatu(-10), 0);

            double xv = Psychro.XVsatu(20);
            Assert.Equal(0.01728, xv, 4);
            // The full saturated vapour content at 20 °C gives back the saturation pressure, and
            // half of it gives 50 % relative humidity.
            Assert.Equal(Psychro.Psatu(20), Psychro.XvT_to_VP(xv, 20), 6);
            Assert.Equal(50, Psychro.XvT_to_RV(xv / 2, 293.15), 6);
            Assert.Equal(0.01435, Psychro.Xsatu(20), 4);
            Assert.Equal(1.204, Psychro.rhoAir(20), 3);
            Assert.Equal(Psychro.rhoAir(20), Psychro.rhoAir(293.15));

            double dew = Psychro.Dewpoint(20, 60);
            Assert.Equal(12.0, dew, 1);
            // Relative humidity may be a percentage or a fraction: 60 and 0.6 give the same dew
            // point.
            Assert.Equal(dew, Psychro.Dewpoint(20, 0.6), 9);
            // The wet-bulb temperature lies one third of the way from the air temperature down to
            // the dew point.
            Assert.Equal(20 - (20 - dew) / 3, Psychro.Twetbulb(20, 60), 9);
        }
    }
}
