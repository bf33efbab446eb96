/*
 * Names two resolution levels, stored as the integers 0 and 1.
 */
namespace Selbera.Domain.Mechanics
{
    public enum PressureTestPointsAutomatchLevel
    {
        LowResolution = 0,
        HighResolution = 1,
    }
}
