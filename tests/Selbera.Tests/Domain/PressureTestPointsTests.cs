using System.Linq;
using Selbera.Domain.Mechanics;
using Xunit;

namespace Selbera.Tests.Domain
{
    public class PressureTestPointsTests
    {
        [Fact]
        public void MatchesReadableTestPointsFromLowerToUpper()
        {
            Assert.Equal(new double[] { 0, 50, 100, 150, 200, 250 },
                new PressureRange(0, 250, PressureUnit.kPa).GetTestPoints(5).Select(p => p.Value));

            // A range across zero is split at zero, each side matched on its own.
            var points = new PressureRange(-100, 200, PressureUnit.kPa).GetTestPoints(PressureTestPointsAutomatchLevel.LowResolution);
            Assert.Equal(new double[] { -100, -50, 0, 50, 100, 150, 200 }, points.Select(p => p.Value));
            Assert.All(points, p => Assert.Equal(PressureUnit.kPa, p.Unit));

            // A start near full vacuum keeps the range's own end but steps from a round vacuum value.
            Assert.Equal(new double[] { -14.7, -10, -5, 0, 4, 8, 12, 16, 20, 24, 30 },
                new PressureRange(-14.7, 30, PressureUnit.psi).GetTestPoints(PressureTestPointsAutomatchLevel.HighResolution).Select(p => p.Value));

            // Points missing below the upper end are filled in steps up from the last grid point.
            Assert.Equal(new double[] { 0, 10, 20, 30, 40, 50, 60, 70, 80, 90, 100, 110, 111 },
                new PressureRange(0, 111, PressureUnit.kPa).GetTestPoints(12).Select(p => p.Value));
        }

        [Fact]
        public void AnEmptyRangeHasNoTestPoints()
        {
            Assert.Empty(new PressureRange(0, 0, PressureUnit.kPa).GetTestPoints(5));
        }
    }
}
