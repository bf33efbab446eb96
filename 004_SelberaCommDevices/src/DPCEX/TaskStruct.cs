/*
 * Holds task counts, a read start and count, a category, a TTask list and one TaskInstrument. The
 * list starts null, and copies share it.
 */
using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.DPCEX
{
    [Serializable]
    public struct TaskStruct
    {
        public int TaskCount;
        public string Guid;
        public int ReadTaskStart;
        public int ReadTaskCount;
        public int RealTaskCount;
        public InstrumentCategory InstrumentCategory;
        public List<TTask> TaskCatalogs;
        public TaskInstrument TaskInstrument;
    }
}
