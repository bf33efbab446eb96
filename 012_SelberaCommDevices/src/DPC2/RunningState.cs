/*
 * Run states with values 0 to 6, from None through ready, auto and manual running or pausing, to
 * Finished.
 */
namespace Selbera.Comm.Devices.DPC2
{
   public enum RunningState
   {
      None          = 0,
      Ready         = 1,
      AutoRunning   = 2,
      AutoPause     = 3,
      ManualRunning = 4,
      ManualPause   = 5,
      Finished      = 6,
   }
}
