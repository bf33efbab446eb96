/*
 * Holds six strings: an id, a record file name, an operator, remarks, and a date and time kept as
 * text.
 */
using System;

namespace Selbera.Comm.Devices.DPCEX
{
    [Serializable]
    public struct UserConfig
    {
        public string Guid;
        public string RecordFileName;
        public string OperatorName;
        public string Remarks;
        public string Date;
        public string Time;
    }
}
