/*
 * Three source waveforms, numbered 0 to 2 in declaration order.
 */
namespace Selbera.Comm.Devices.DPC2.PB
{
    public enum ESWaveShape
    {
        Square,
        Sine,
        Triangle
    }
}
