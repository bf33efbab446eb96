/*
 * Result query keys numbered 0 to 5; ByResultType is the default.
 */
namespace Selbera.Comm.Devices.DPC2
{
   public enum TaskResultQuery
   {
      ByResultType = 0,
      ByIsPass = 1,
      ByExcuteTime = 2,
      ByOperator = 3,
      ByLatestCreate = 4,
      ByTaskGuid = 5
   }
}
