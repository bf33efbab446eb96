/*
 * Readout shown as a value or as a scale; Value is the default.
 */
namespace Selbera.Comm.Devices.DPC2
{
   public enum ReadoutFormatType
   {
      Value = 0,
      Scale = 1,
   }
}
