using System;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// Unit index of a TC or RTD channel, sent as its number by CHAN:TCU / CHAN:RTDU.
    /// </summary>
    public enum TC_UNIT
    {
        C = 0,
        F = 1,
        K = 2,
        mV = 3,
        Ohm = 4,
    }

    /// <summary>
    /// Reference junction of a TC channel (CHAN:TCRJTYPE).
    /// </summary>
    public enum RJState
    {
        Internal = 0,
        External = 1,
    }

    /// <summary>
    /// What a TC channel shows on an open circuit (CHAN:TCSF).
    /// </summary>
    public enum StateFault
    {
        None = 0,
        High = 1,
        Low = 2,
    }

    /// <summary>
    /// Contact type of the switch channel (CHAN:SWITCH).
    /// </summary>
    public enum SwitchControlType
    {
        DryContact = 0,
        WetContact = 1,
    }

    /// <summary>
    /// The TC channel as CHAN:TCTYPE? reports it: type, unit, RJ open, internal resistance, fault.
    /// </summary>
    public class TCConfigInfo
    {
        public TCSensorTypes TCSensorTypes { get; set; }
        public TC_UNIT TCUnit { get; set; }
        public bool IsTCRJOpen { get; set; }
        public int Resistance { get; set; }
        public StateFault StateFault { get; set; }
    }

    /// <summary>
    /// The RTD channel as CHAN:RTDTYPE? reports it.
    /// </summary>
    public class RTDConfigInfo
    {
        public RTDSensorTypes RTDSensorTypes { get; set; }
        public TC_UNIT RTDUnit { get; set; }
    }

    /// <summary>
    /// SOUR:VAL? : temperature, electric value and CJC, each with its unit symbol.
    /// </summary>
    public class FullSourceValueInfo
    {
        public double TemperatureValue { get; set; }
        public string TemperatureUnit { get; set; }
        public double ElectricValue { get; set; }
        public string ElectricUnit { get; set; }
        public double CJCValue { get; set; }
        public string CJCUnit { get; set; }
    }

    /// <summary>
    /// The external pressure module's reading (:SENSe:EXPM:PRESsure:MEASure:*?).
    /// </summary>
    public class PressureMessure
    {
        public double Value { get; set; }
        public string Unit { get; set; }
        public bool IsStable { get; set; }
        public PressureType PressureType { get; set; }
        public bool IsHasModule { get; set; }
        public double Frequency { get; set; }
        public double LowRangeValue { get; set; }
        public double HighRangeValue { get; set; }
    }

    /// <summary>
    /// mA output: sourced from the inner supply, or simulated on an externally powered loop.
    /// </summary>
    public enum mADriveMode
    {
        ToProvideSource = 0,
        ToDriveExternalCurrent = 1,
    }

    /// <summary>
    /// The words SOURce:CURRent:[70]:MODE takes and returns for each mADriveMode.
    /// </summary>
    public static class mADriveFunctionStringValues
    {
        public const string ToProvideSource = "SOURce";
        public const string ToDriveExternalCurrent = "SIMulate";
    }

    /// <summary>
    /// The verification table state (:XMAS:VERIFICAT:TABLEST?): the stage and which records exist.
    /// </summary>
    public class VerificationState
    {
        public const string Check = "CHECK";
        public const string Setup = "SETUP";
        public const string Certify = "CERTIFY";
        public const string Adjust = "ADJUST";

        public string VerificationState_State { get; set; }
        public bool IsHasCertificatRecord { get; set; }
        public bool IsHasCalibrateRecord { get; set; }
        public bool IsHasInitiativeRecord { get; set; }
    }

    /// <summary>
    /// The text the keyboard lock is written and read with (Open is written as 1).
    /// </summary>
    public static class OpenCloseStateStringValues
    {
        public const string Open = "1";
    }

    /// <summary>
    /// Date patterns the device takes.
    /// </summary>
    public static class DateTimeFormats
    {
        public const string yyyyMMdd = "yyyy/MM/dd";
    }
}
