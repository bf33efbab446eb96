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
    }
}
