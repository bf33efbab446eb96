/*
 * Checks that DataConverter reads and writes instrument numbers and dates with decimal points
 * whatever the thread culture is, and pins down its rounding, truncating and carrying helpers with
 * worked values. The culture test switches the thread to de-DE, where the decimal separator is a
 * comma, and restores it afterwards.
 */
using System.Globalization;
using Selbera.Domain.DataProcessing;
using Xunit;

namespace Selbera.Tests.Domain
{
    public class DataConverterTests
    {
        [Fact]
        public void ReadsAndWritesInstrumentNumbersWhateverTheMachineCulture()
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                // A parse that followed de-DE would treat the point as a group separator; the IC
                // conversions still give -1.25.
                Assert.Equal(-1.25, "-1.25".ICStringToDouble());
                Assert.Equal(1200, "1200".ICStringToInt32());
                Assert.Equal("0.1", DataConverter.DoubleToICString(0.1));
                // Empty or non-numeric text gives 0 rather than throwing.
                Assert.Equal(0, "".ICStringToDouble());
                Assert.Equal(0, "abc".ICStringToInt32());
                Assert.Equal(2, DataConverter.GetDigits(123.4, 5));
                var day = new DateTime(2026, 12, 3);
                Assert.True(DataConverter.ICStringToDateTime(DataConverter.DateTimeToICString(day), out DateTime read));
                Assert.Equal(day, read);
                Assert.Equal(day, DataConverter.DateTimeToICString(day).ICStringToDateTime());
                // When a culture is passed explicitly, its own format is used, here German
                // day.month.year with a 24-hour time.
                Assert.Equal("03.12.2026 00:00:00", DataConverter.DateTimeToICString(day, CultureInfo.CurrentCulture));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void RoundsHalvesAwayFromZero()
        {
            // Halves round away from zero on both signs: 0.125 at two places gives 0.13, and
            // -0.125 gives -0.13.
            Assert.Equal("0.13", DataConverter.Round45(0.125, 2));
            Assert.Equal("-0.13", DataConverter.Round45(-0.125, 2));
            Assert.Equal("130", DataConverter.Round45(125, -2));
            Assert.Equal(3, DataConverter.RoundDouble45(2.5, 0));
            Assert.Equal(-3, DataConverter.RoundDouble45(-2.5, 0));
            Assert.Equal(130, DataConverter.RoundDouble45(125, -2));
        }

        [Fact]
        public void CountsDecimalsAndRoundsToWholeSteps()
        {
            Assert.Equal(2, DataConverter.GetDigits(0.29));
            // With a negative digit count, 1250 comes out as 1200.
            Assert.Equal(1200m, DataConverter.RoundDecimal(1250m, -2));
        }

        [Fact]
        public void TruncatesTowardZeroAndCarriesUp()
        {
            // Truncate drops digits toward zero, so 2.97 at zero places gives 2, and 2.3 at two
            // places is unchanged.
            Assert.Equal(2, DataConverter.Truncate(2.97, 0));
            Assert.Equal(2.3, DataConverter.Truncate(2.3, 2));
            // Carry moves toward positive infinity: 2.341 goes up to 2.35, and -1.5 goes up to -1.
            Assert.Equal(2.35, DataConverter.Carry(2.341, 2));
            Assert.Equal(-1, DataConverter.Carry(-1.5, 0));
        }
    }
}
