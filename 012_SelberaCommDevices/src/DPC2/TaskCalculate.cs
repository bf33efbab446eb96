/*
 * Holds a task's computed error figures as doubles. An unset struct reads as zero for every
 * figure, not as missing.
 */
namespace Selbera.Comm.Devices.DPC2
{
   using System;

   [Serializable]
   public struct TaskCalculate
   {
      public double MaxError;
      public double MaxHysteresis;
      public double ZeroError;
      public double FullError;
      public double SetpointError;
      public double RepeatError;
      public double Deadband;
      public double DeadbandError;
      public double TappingTolerance;
      public double MaxTappingShift;
   }
}
