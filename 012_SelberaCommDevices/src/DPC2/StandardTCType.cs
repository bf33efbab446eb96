/*
 * Three standard thermocouple kinds; A_B_C, value 0, is the default.
 */
namespace Selbera.Comm.Devices.DPC2
{
    public enum StandardTCType
    {
        A_B_C = 0,
        Zn_Al_Cu = 1,
        Zn_Sb_Cu = 2
    }
}
