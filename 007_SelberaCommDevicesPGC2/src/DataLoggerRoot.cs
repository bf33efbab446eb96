/*
 * Describes a data logger record as a header of string fields and a list of DataItem rows, each
 * row also held as strings, so numbers and dates must be parsed by whoever reads them.
 */
using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.PGC2
{
    [Serializable]
    public struct Root
    {
        public string Guid { get; set; }

        public string Name { get; set; }

        public string Operator { get; set; }

        public string StartTime { get; set; }

        public string TriggerMode { get; set; }

        public string IntervalMilliSeconds { get; set; }

        public string TotalSeconds { get; set; }

        public string Samples { get; set; }

        public string ActualCount { get; set; }

        public string EFuncType { get; set; }

        /// <summary>
        /// Null in a default Root until a list is assigned.
        /// </summary>
        public List<DataItem> DataItem { get; set; }
    }

    [Serializable]
    public struct DataItem
    {
        public string DataDate { get; set; }

        public string PressureRange { get; set; }

        public string ElectricRange { get; set; }

        public string PressureValue { get; set; }

        public string ElectricValue { get; set; }
    }
}
