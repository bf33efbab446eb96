/*
 * Each member has an EnumDescription label; None is 2, so the zero default is A4B4.
 */
namespace Selbera.Comm.Devices.DPC2
{
    public enum SPRT_LR_Type
    {
        [EnumDescription("A4B4")]
        A4B4 = 0,
        [EnumDescription("A5B5")]
        A5B5 = 1,
        [EnumDescription("None")]
        None = 2,
    }
}
