/*
 * Holds one data-logger recording in memory. DataLoggerStruct bundles the file info, header rows,
 * sample rows and a chart image. The file info pairs a metadata record of text fields with
 * per-channel name, colour and range lists. Each sample row pairs a time string with doubles. All
 * are structs, so a copy shares its lists with the original, and a default instance has null
 * lists.
 */
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.SADS_DataLogger;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Selbera.Comm.Devices.DPC2
{
    [Serializable]
    public struct DataLoggerStruct
    {
        public DataLoggerFileInfo DataLoggerFileInfo;
        public List<DataLoggerHeader> DataLoggerHeader;
        public List<DataLoggerFileData> DataLoggerFileData;
        public Image DataLoggerImage;
    }

    [Serializable]
    public struct DataLoggerFileInfo
    {
        public JsonLoggerInfo JsonLoggerInfo;
        public List<string> Channels;
        public List<String> ChannelColors;
        public List<ChannelRange> ChannelMinMaxs;
    }

    [Serializable]
    public struct DataLoggerHeader
    {
        public string HeaderText;
        public string HeaderRange;
        public string HeaderUnit;
    }

    [Serializable]
    public struct DataLoggerFileData
    {
        public string ChannelTime;
        public List<double> ChnnelDatas;
    }

    [Serializable]
    public struct JsonLoggerInfo
    {
        public string Guid;
        public string Name;
        public string Operator;
        public string StartTime;
        public string TriggerMode;
        public string IntervalMilliSeconds;
        public string TotalSeconds;
        public string Samples;
        public string ActualCount;
        public string CollectorDataCapacity;
        public string DateFormat;
        public string TimeFormat;
        public string DecimalSymbolIndex;
        public string EFuncType;
        public string Channels;
        public string ChannelColors;
        /// <summary>
        /// These hold channel names, colours and ranges as single strings, beside the list forms in
        /// DataLoggerFileInfo.
        /// </summary>
        public string ChannelMinMaxs;
        public string Remarks;
    }
}
