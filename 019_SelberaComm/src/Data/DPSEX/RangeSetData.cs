using System;

namespace Selbera.Comm.Data.DPSEX
{
    /// <summary>
    /// The range-setting line (ORKB): slope K and offset B.
    /// </summary>
    [Serializable]
    public class RangeSetData
    {
        public double KValue { get; set; }
        public double BValue { get; set; }
    }
}
