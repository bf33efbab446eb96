using System;


namespace Selbera.Comm.Common.Data.DataEnumeration
{
    /// <summary>
    /// UnKnown is -1, which leaves 0 for Control.
    /// </summary>
    [Serializable]
    public enum WorkModeTestTypeEnum
    {
        UnKnown = -1,
        Control = 0,
        Normal = 1,
        LowPower = 2,
        // The names DPS-EX uses for the members above (MTYPE 0 to 2).
        invalid = UnKnown,
        ADTModeAndSpeed1 = Control,
        ADTModeAndSpeed2 = Normal,
        ADTModeAndSpeed3 = LowPower,
    }
}
