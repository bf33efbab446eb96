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
    }
}
