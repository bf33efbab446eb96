/*
 * Enums and one struct describing DDT channels, calibration and measurement items, and the DI
 * stroke, switch, unit and pressure types. Only DDTCalibrationItem and DIUnitType fix explicit
 * codes, and the rest number from 0 in declared order.
 */
using System.Runtime.InteropServices;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPC2
{
    public enum CreationFlag
    {
        Local,
        Remote,
        AMS
    }

    public enum DDTChannelName
    {
        Unknown,
        DTM_CHA,
        DTM_CHB,
        ExtHA,
        ExtHB,
        ExtPA,
        ExtPB,
        CH1,
        CH2
    }

    public enum DDTCalibrationItem
    {
        /// <summary>
        /// CH1_CJC and CH2_CJC match the values 8 and 9 of CalibrationItem's CJC entries.
        /// </summary>
        CH1_RTD = 0x02,
        CH2_RTD = 0x05,
        CH1_TC_mV = 0x06,
        CH2_TC_mV = 0x07,
        CH1_CJC = 0x08,
        CH2_CJC = 0x09
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct ChannelData
    {
        public DDTChannelName ChannelName;
        public string TestItem;
        public double MeasureValue;
        public Unit Unit;
    }

    public enum DDTMeasureItem
    {
        /// <summary>
        /// The following members count up from here, so ALL is 12.
        /// </summary>
        Unknown = 0,
        TM_RTD1,
        TM_RTD2,
        TM_TC1,
        TM_TC2,
        TM_Diff,
        HM_ExtA,
        HM_ExtB,
        PM_ExtA,
        PM_ExtB,
        TM_NONE1,
        TM_NONE2,
        ALL
    }

    public enum DIStroke
    {
        NUpNDown,
        NUp
    }

    public enum DISwitchStatus
    {
        Open,
        Closed
    }

    public enum DIUnitType
    {
        Undefined = 0,
        Pressure = 1,
        Temperature = 2,
        Current = 11,
        Voltage = 12,
        Resistance = 13,
        Frequency = 14,
        Flow = 15,
        /// <summary>
        /// 0x10 is 16, which falls between Flow (15) and General (20).
        /// </summary>
        Volume = 0x10,
        General = 20,
        Textual = 100
    }

    public enum DIPressureType
    {
        G,
        A,
        D,
        S
    }
}
