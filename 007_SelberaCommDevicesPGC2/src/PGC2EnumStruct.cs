/*
 * Two plain property bags with no logic of their own. PressureModuleInfo holds a pressure module's
 * minimum and maximum values, its unit, its pressure type and two index numbers. RESTinfo holds
 * two counters, a time value and a success flag.
 */
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.PGC2
{
    public class PressureModuleInfo
    {
        public int PrefixIndex { get; set; }
        public double MaxValue { get; set; }
        public double MinValue { get; set; }
        public Unit Unit { get; set; }
        public PressureType PressureType { get; set; }

        public int SuffixIndex { get; set; }
    }
    public class RESTinfo
    {
        public int ExecuteNumber { get; set; }
        public int ExcuteTime { get; set; }
        public bool Success { get; set; }
        public int FailTimes { get; set; }
    }
}
