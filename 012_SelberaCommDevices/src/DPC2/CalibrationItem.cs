/*
 * Calibration item codes with explicit integer values, where the names ending _M and the names
 * ending _S fall into separate numeric blocks.
 */
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices.DPC2
{
    public enum CalibrationItem
    {
        _mA_M = 0,
        _mV_M = 1,
        _V_M = 2,
        _Hz_M = 3,
        _mA_S = 20,
        _V_S = 21,
        _Hz_S = 22,
        _mV_S = 23,
        _V_S_L = 24,
        _V_S_H = 25,
        _Hz_S_Sine = 26,
        _Hz_S_Amplitude = 27,
        /// <summary>
        /// 0x1f to 0x21 are 31 to 33 and 0x29 to 0x2a are 41 to 42, so none of them clashes with
        /// _TC (30) or _75mV_S (40).
        /// </summary>
        _75mV_M = 0x1f,
        _RTD_400_M = 0x20,
        _RTD_4000_M = 0x21,
        _75mV_S = 40,
        _RTD_400_S = 0x29,
        _RTD_4000_S = 0x2a,
        _TC = 30,
        _CH1_CJC = 8,
        _CH2_CJC = 9,
    }
}
