/*
 * Bundles one TTask with a general Instrument and one field per instrument kind: pressure,
 * temperature, loop and flow. It also holds as-found and as-left Result values.
 */
using System;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.DPCEX
{
    [Serializable]
    public struct TaskInstrument
    {
        public TTask TTask;
        public Instrument Instrument;
        public PressureInstrument PressureInstrument;
        public TempInstrument TempInstrument;
        public LoopInstrument LoopInstrument;
        public FlowInstrument FlowInstrument;
        public Result AsFoudResult;
        public Result AsLeftResult;
    }
}
