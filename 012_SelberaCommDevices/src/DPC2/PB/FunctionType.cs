/*
 * Identifies instrument functions by grouped codes, one band of ten per prefix: EM from 0, PA at
 * 10, ES from 20, TM 30, TS 40, PM 50, ACDC 60 and EXT from 70. For example, integer division of
 * PM_ExtB by ten gives 52 / 10 = 5.
 */
namespace Selbera.Comm.Devices.DPC2.PB
{
    public enum FunctionType
    {
        /// <summary>
        /// -1 / 10 truncates to 0 in C#, the EM band, so test for Unknown before using band
        /// arithmetic.
        /// </summary>
        Unknown         = -1,
        EM_mA           = 0,
        EM_V            = 1,
        EM_mV           = 2,
        EM_Hz           = 3,
        EM_Pulse        = 4,
        EM_Switch       = 5,
        EM_HART         = 6,
        PA              = 10,
        ES_mA           = 20,
        ES_V            = 21,
        ES_Hz           = 22,
        ES_Pulse        = 23,
        ES_mV           = 24,
        ES_V_L          = 25,
        ES_V_H          = 26,
        ES_CLOCK        = 27,
        TM_TC           = 30,
        TM_RTD          = 31,
        TS_TC           = 40,
        TS_RTD          = 41,
        PM_ExtA         = 50,
        PM_ExtAS        = 51,
        PM_ExtB         = 52,
        PM_ExtBS        = 53,
        PM_ATM          = 54,
        PM_Diff         = 55,
        PM_DiffS        = 56,
        ACDC_Volt       = 60,
        EXT_CO_A        = 70,
        EXT_CO_B        = 71,
        EXT_CC_A        = 72,
        EXT_CC_B        = 73,
        EXT_A           = 74,
        EXT_B           = 75,
        EXT_FLUKE_A     = 76,
        EXT_FLUKE_B     = 77,
        EXT_FIELD_BUS   = 78
    }
}
