/*
 * Lists the device categories a DPCEX device can be classified under.
 */
namespace Selbera.Comm.Devices.DPCEX
{
   public enum CategoryEnum
    {
       ProcessCalibrator,
       Multimeter,
       DocumentCalibrator,
       DMM,
       MIDCOM
    }
}
