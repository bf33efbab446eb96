/*
 * Unkown is -1, while AsFound 0 and AsLeft 1 carry description strings.
 */
namespace Selbera.Comm.Devices.DPCEX
{
    public enum TaskResultTypes
    {
        Unkown = -1,
        [EnumDescription("DPCEX_Task_AsFound")]
        AsFound = 0,
        [EnumDescription("DPCEX_Task_AsLeft")]
        AsLeft = 1
    }
}
