/*
 * Query targets numbered 0 to 3: folder, instrument, task and result.
 */
namespace Selbera.Comm.Devices.DPC2
{
   public enum TaskQueryType
   {
      FOLDER     = 0,
      INSTRUMENT = 1,
      TASK       = 2,
      RESULT     = 3
   }
}
