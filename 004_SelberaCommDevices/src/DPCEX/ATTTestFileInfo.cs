/*
 * Serializable record of one ATT test file: operator, remarks, date and time as strings, Volume
 * and ExpTime as doubles, module serial, file name, and a NodeData list of NodeDataInfo rows that
 * is null until assigned and shared between copies.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Common;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.DPCEX
{
    [System.Serializable]
    public struct ATTTestFileInfo
    {
        public string OperatorName;
        public string Remarks;
        public string Date;
        public string Time;
        /// <summary>
        /// 试验容积
        /// </summary>
        public Double Volume;
        /// <summary>
        /// 试验时间，单位小时
        /// </summary>
        public Double ExpTime;
        public string ModuleSN;
        public string RecordFileName;
        public List<NodeDataInfo> NodeData;
    }
}
