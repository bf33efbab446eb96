/*
 * Plain settable properties with no logic and no checks, marked Serializable so the whole record
 * can be serialized.
 */
using System;

namespace Selbera.Comm.Data.DPSEX
{
    /// <summary>
    /// A verification record: the sensor, the maximum errors before and after adjustment, five
    /// check points (each "standard,cancel,effect") and the hardware readings.
    /// </summary>
    [Serializable]
    public class VerificationData
    {
        /// <summary>
        /// The time of the verification, kept as text.
        /// </summary>
        public string VerificatiTime { get; set; }
        public string SensorName { get; set; }
        public string SensorRange { get; set; }
        public string SensorAccuracy { get; set; }
        /// <summary>
        /// The errors before adjustment, as text: the indication error and the hysteresis error.
        /// </summary>
        public string IndicationMaxErrorBefore { get; set; }
        public string HysterisisMaxErrorBefore { get; set; }
        /// <summary>
        /// The same two errors after adjustment.
        /// </summary>
        public string IndicationMaxErrorAfter { get; set; }
        public string HysterisisMaxErrorAfter { get; set; }
        /// <summary>
        /// The five check-point texts; FirstStdValue through FifthEffectValue hold the same points
        /// as numbers, three per point.
        /// </summary>
        public string FirstStr { get; set; }
        public string SecondStr { get; set; }
        public string ThirdStr { get; set; }
        public string FourthStr { get; set; }
        public string FifthStr { get; set; }
        /// <summary>
        /// The first point's three values; points two to five repeat this triple.
        /// </summary>
        public double FirstStdValue { get; set; }
        public double FirstCancelValue { get; set; }
        public double FirstEffectValue { get; set; }
        public double SecondStdValue { get; set; }
        public double SecondCancelValue { get; set; }
        public double SecondEffectValue { get; set; }
        public double ThirdStdValue { get; set; }
        public double ThirdCancelValue { get; set; }
        public double ThirdEffectValue { get; set; }
        public double FourthStdValue { get; set; }
        public double FourthCancelValue { get; set; }
        public double FourthEffectValue { get; set; }
        public double FifthStdValue { get; set; }
        public double FifthCancelValue { get; set; }
        public double FifthEffectValue { get; set; }
        /// <summary>
        /// The hardware readings, each a double with no unit stored.
        /// </summary>
        public double PowerVoltage { get; set; }
        public double InputImpedance { get; set; }
        public double ConstantStimulate { get; set; }
        public double TMP117 { get; set; }
        public double MCU { get; set; }
    }
}
