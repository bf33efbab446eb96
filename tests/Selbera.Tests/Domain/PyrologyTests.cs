/*
 * Checks thermocouple and resistance-thermometer conversions in both directions, and that sensor
 * names are matched regardless of case. It also checks that the ErrValue result is returned for
 * values outside a sensor's table or for an unknown sensor name.
 */
using Selbera.Domain.Pyrology;
using Xunit;

namespace Selbera.Tests.Domain
{
    public class PyrologyTests
    {
        [Fact]
        public void ConvertsThermocoupleTemperatureToEmfAndBack()
        {
            Assert.Equal(4.096, PyrologyConversion.Graduation_T_E("K", 100), 3);
            Assert.Equal(5.269, PyrologyConversion.Graduation_T_E("j", 100), 3);
            Assert.Equal(-3.554, PyrologyConversion.Graduation_T_E("k", -100), 3);
            // The third argument of Graduation_E_T is a tolerance, and the result here is accepted
            // within 0.02 degrees of 100.
            Assert.InRange(PyrologyConversion.Graduation_E_T("k", 4.096, 0.0001), 99.98, 100.02);
        }

        [Fact]
        public void ConvertsRtdTemperatureToResistanceAndBack()
        {
            Assert.Equal(138.5055, PyrologyConversion.Graduation_T_E("Pt100", 100), 4);
            Assert.Equal(60.2558, PyrologyConversion.Graduation_T_E("pt100", -100), 4);
            // 71.4 is 1.428 times the nominal 50 ohms at 100 degrees.
            Assert.Equal(71.4, PyrologyConversion.Graduation_T_E("cu50", 100), 4);
            Assert.Equal(100, PyrologyConversion.Graduation_E_T("pt100", 138.5055, 0.0001), 2);
            // Nominal resistances that are not a multiple of ten scale like the others.
            Assert.Equal(-10, PyrologyConversion.Graduation_E_T("pt25", PyrologyConversion.Graduation_T_E("pt25", -10), 0.0001), 2);
            Assert.Equal(-10, PyrologyConversion.Graduation_E_T("cu10", PyrologyConversion.Graduation_T_E("cu10", -10), 0.0001), 2);
        }

        [Fact]
        public void ReportsTheErrorValueOutsideASensorsRange()
        {
            // Each case is out of range for its sensor except "x", which names no sensor; in the
            // reverse direction, 100 for a K couple and 500 for Pt100 lie beyond the tables.
            Assert.Equal(PyrologyConversion.ErrValue, PyrologyConversion.Graduation_T_E("s", -100));
            Assert.Equal(PyrologyConversion.ErrValue, PyrologyConversion.Graduation_T_E("cu50", 200));
            Assert.Equal(PyrologyConversion.ErrValue, PyrologyConversion.Graduation_T_E("x", 100));
            Assert.Equal(PyrologyConversion.ErrValue, PyrologyConversion.Graduation_E_T("k", 100, 0.0001));
            Assert.Equal(PyrologyConversion.ErrValue, PyrologyConversion.Graduation_E_T("pt100", 500, 0.0001));
        }
    }
}
