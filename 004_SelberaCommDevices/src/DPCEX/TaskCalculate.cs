/*
 * Holds eight double figures for one task: error, hysteresis, zero, full, setpoint and repeat
 * errors, and deadband values. It has no logic, and a default instance has every field at zero.
 */
using System;
using Selbera.Comm.Devices.DPCEX.Data.Enums;
using Selbera.Domain.Thermology;
using Selbera.Domain.Pneumatic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPCEX
{
    [Serializable]
    public struct TaskCalculate
    {
        public double MaxError;
        public double MaxHysteresis;
        public double ZeroError;
        public double FullError;
        public double SetpointError;
        public double RepeatError;
        public double Deadband;
        public double DeadbandError;
    }
}
