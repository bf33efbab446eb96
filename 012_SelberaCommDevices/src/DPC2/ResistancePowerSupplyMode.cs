/*
 * Resistance supply modes with Chinese Description text; Unknow is 4, leaving a gap at 2 and 3,
 * and IPIR is the default.
 */
using System.ComponentModel;

namespace Selbera.Comm.Devices.DPC2
{
    public enum ResistancePowerSupplyMode
    {
        [System.ComponentModel.Description("内部供电，内部电阻")]
        IPIR = 0,

        [System.ComponentModel.Description("外部供电，内部电阻")]
        EPER = 1,
        [System.ComponentModel.Description("未知")]
        Unknow = 4,
    }
}
