/*
 * Lists the four CJC sources; Inner, value 0, is the default.
 */
namespace Selbera.Comm.Devices.DPC2.PB
{
    public enum CJCType
    {
        Inner = 0,
        Fixed = 1,
        Ext = 2,
        TCBox = 3
    }
}
