/*
 * Matches ESWaveShape but puts Unknow first, which shifts Square to 1.
 */
namespace Selbera.Comm.Devices.DPC2
{
    using System;

    [Serializable]
    public enum WaveShape
    {
        Unknow,
        Square,
        Sine,
        Triangle
    }
}
