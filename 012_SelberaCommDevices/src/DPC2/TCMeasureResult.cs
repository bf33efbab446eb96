/*
 * Pairs one thermocouple measurement item with its temperature, millivolt and CJC readings, plus
 * original millivolt and temperature values.
 */
using Selbera.Comm.Data.Common;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.DPC2
{
   public struct TCMeasureResult
   {
      public DDTMeasureItem DDTMeasureItem;
      //温度值及单位
      public Temperature ValueAndUnit;
      //Mv值及单位
      public ValueAndUnit MvValueAndUnit;
      //CJC值及单位
      public Temperature CJCValueAndUnit;
      /// <summary>
      /// The two original fields have the same types as MvValueAndUnit and ValueAndUnit.
      /// </summary>
      public ValueAndUnit MvOriginalValueAndUnit;
      public Temperature OriginalValueAndUnit;
   }
}
