using System;

namespace Selbera.Comm.Data.DPSEX
{
    /// <summary>
    /// Type Of Temperature Compensation
    /// </summary>
    public enum TemperatureCompensationType
    {
        /// <summary>
        /// Normal compensation; as the first member it is the default value of this enum.
        /// </summary>
        Normal,
        Valve
    }
}
