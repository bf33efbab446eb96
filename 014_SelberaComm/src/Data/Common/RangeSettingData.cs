using System;
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mathematics;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A ranged module's setting: its pressure range and the matching electrical range.
    /// </summary>
    [Serializable]
    public class RangeSettingData
    {
        public RangeSettingData(PressureRange pRange, VoltageRange eRange)
        {
            PRange = pRange;
            ERange = eRange;
        }

        public static RangeSettingData Empty
        {
            get { return new RangeSettingData(PressureRange.Empty, VoltageRange.Empty); }
        }

        public PressureRange PRange { get; set; }
        public VoltageRange ERange { get; set; }

        public bool IsEmpty()
        {
            return PRange.IsEmpty() || ERange.IsEmpty();
        }

        /// <summary>
        /// Same setting when both ranges are equal (as PressureRange and VoltageRange compare).
        /// </summary>
        public override bool Equals(object obj)
        {
            var o = obj as RangeSettingData;
            return o is object && PRange == o.PRange && ERange == o.ERange;
        }

        public override int GetHashCode() { return PRange.GetHashCode(); }
        public static bool operator ==(RangeSettingData a, RangeSettingData b) { return a is null ? b is null : a.Equals(b); }
        public static bool operator !=(RangeSettingData a, RangeSettingData b) { return !(a == b); }
    }
}
