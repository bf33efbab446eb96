/*
 * Has one slot for each of five instrument records: general, pressure, temperature, loop and flow.
 * Nothing here requires any slot to be filled.
 */
namespace Selbera.Comm.Devices.DPC2
{
   using System;

   [Serializable]
   public struct TaskInstrument
   {
      public DIInstrument DIInstrument;
      public DIPressureInstrument DIPressureInstrument;
      public DITemperatureInstrument DITemperatureInstrument;
      public DILoopInstrument DILoopInstrument;
      public DIFlowInstrument DIFlowInstrument;
   }
}
