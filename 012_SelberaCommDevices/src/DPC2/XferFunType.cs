/*
 * Curve kinds are coded 0 to 4, followed by Switch at 16 and Formula at 32, with gaps between.
 */
namespace Selbera.Comm.Devices.DPC2
{
   public enum XferFunType
   {
      Linear         = 0,
      SquareRoot     = 1,
      Square         = 2,
      Pow3SquareRoot = 3,
      Pow5SquareRoot = 4,
      Switch         = 16,
      Formula        = 32,
   }
}
