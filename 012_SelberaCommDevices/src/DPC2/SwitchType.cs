/*
 * NC, value 0, is the default; Unknown is 2.
 */
namespace Selbera.Comm.Devices.DPC2
{
    public enum SwitchType
    {
        //常闭
        NC = 0,
        //常开
        NO = 1,
        Unknown = 2,
    }
}
