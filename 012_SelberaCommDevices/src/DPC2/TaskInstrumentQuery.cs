/*
 * Instrument query keys numbered 0 to 5; ByTaskType is the default.
 */
namespace Selbera.Comm.Devices.DPC2
{
   public enum TaskInstrumentQuery
   {
      ByTaskType = 0,
      ByCreateTime = 1,
      ByUpdateTime = 2,
      ByLatestCreate = 3,
      ByCreateType = 4,
      ByFolderGuid = 5
   }
}
