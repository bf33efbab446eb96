/*
 * Tells whether an amplitude is given peak-to-peak or as RMS.
 */
namespace Selbera.Comm.Devices.DPC2.PB
{
    public enum ESWaveShapeAmplitudeType
    {
        Vpp,
        RMS
    }
}
