using System;

namespace Selbera.Comm.Data.DPSEX
{
    /// <summary>
    /// The offset (OHCEN): whether it is in effect, its coefficient and its version text.
    /// </summary>
    [Serializable]
    public class OffsetData
    {
        public bool IsEffect { get; set; }
        public double Coefficient { get; set; }
        public string Version { get; set; }
    }
}
