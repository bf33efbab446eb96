using System;
using Selbera.Comm.Common.Data.DataEnumeration;

namespace Selbera.Comm.Data.DPSEX
{
    /// <summary>
    /// The measuring test type (MTYPE) and its two numbers, in the order the device reads them.
    /// </summary>
    [Serializable]
    public class WorkModeMeasure
    {
        public WorkModeMeasure(WorkModeTestTypeEnum type, double secNum, double severalNum)
        {
            Type = type;
            SecNum = secNum;
            SeveralNum = severalNum;
        }

        public WorkModeTestTypeEnum Type { get; set; }
        public double SecNum { get; set; }
        public double SeveralNum { get; set; }
    }
}
