/*
 * Holds one pressure range together with its pressure type and accuracy. The parameterless
 * constructor fills in PressureRange.Empty, PressureType.UnKnown and a new default Accuracy.
 */
using System;
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mathematics;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A pressure range with its pressure type and accuracy.
    /// </summary>
    [Serializable]
    public class PressureRangeDetailedInfo
    {
        public PressureRangeDetailedInfo()
            : this(PressureRange.Empty, PressureType.UnKnown, new Accuracy())
        {
        }

        /// <summary>
        /// Stores the three values exactly as given, with no null or range check.
        /// </summary>
        public PressureRangeDetailedInfo(PressureRange range, PressureType type, Accuracy accuracy)
        {
            Range = range;
            Type = type;
            Accuracy = accuracy;
        }

        public PressureRange Range { get; set; }
        public PressureType Type { get; set; }
        public Accuracy Accuracy { get; set; }
    }
}
