/*
 * Describes the device under test with one nested struct used twice, once for the header and once
 * for the data.
 */
using System;

namespace Selbera.Comm.Devices.PGC2.QuickTest
{
    [Serializable]
    public struct QuickTestDUTInfo
    {
        public struct QuickTestDUT
        {
            public string Tolerance;
            public string MaxError;
            public QuickTestDUTType Category;
            public string SetpointDeviation;
            public string RepeatabilityDeviation;
        }

        public QuickTestDUT QuickTestDUTHeader;
        public QuickTestDUT QuickTestDUTData;
    }


    /// <summary>
    /// Numbering starts at 2; there is no member for 0 or 1, so default(QuickTestDUTType) names no
    /// member.
    /// </summary>
    public enum QuickTestDUTType
    {
        PressureGauge = 2,
        PressureTransmitter = 3,
        PressureSwitch = 4,
    }
}
