/*
 * Pairs one RTD measurement item with its temperature and two resistance readings, the plain one
 * and the original one, each with its unit.
 */
using Selbera.Comm.Data.Common;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.DPC2
{
   public struct RTDMeasureResult
   {
      public DDTMeasureItem DDTMeasureItem;
      public Temperature TempValueAndUnit;
      public ValueAndUnit OhmValueAndUnit;
      public ValueAndUnit OhmOriginalValueAndUnit;
   }
}
