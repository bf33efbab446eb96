/*
 * Source channel codes from 0x0001 to 0x000E, with Unknown at 0. They differ from FunctionType,
 * where ES_V is 21, so converting between the two needs a mapping, not a cast.
 */
namespace Selbera.Comm.Devices.DPC2
{
    public enum SourceChannelType
    {
        Unknown  = 0x0000,
        ES_V     = 0x0001,
        ES_mV    = 0x0002,
        ES_V_H   = 0x0003,
        ES_V_L   = 0x0004,
        ES_mA    = 0x0005,
        ES_Pulse = 0x0006,
        ES_Hz    = 0x0007,
        TS_TC    = 0x0008,
        TS_RTD   = 0x0009,
        PM_ExtAS = 0x000A,
        PM_ExtBS = 0x000B,
        PM_DiffS = 0x000C,
        Ext_CO_A = 0x000D,
        Ext_CO_B = 0x000E,
    }
}
