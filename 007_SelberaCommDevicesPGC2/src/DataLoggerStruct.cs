/*
 * Defines the parts of a data logger record: file details, column headings, measured series and an
 * image, gathered in DataLoggerStruct. File details and headings are strings, while the measured
 * values are lists of doubles beside a list of date strings.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.Runtime.InteropServices;

namespace Selbera.Comm.Devices.PGC2
{
    [Serializable]
	public struct DataLoggerStruct
	{
		public DataLoggerFileInfo DataLoggerFileInfo;

		public DataLoggerHeader DataLoggerHeader;

		public DataLoggerData DataLoggerData;

		/// <summary>
		/// Image is a reference type, so copying the struct shares the same image object.
		/// </summary>
		public Image DataLoggerImage;
	}

    [Serializable]
    public struct DataLoggerFileInfo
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

        public string DecimalSymbolIndex;

        public string EFuncType;

        public string DateFormat;

        public string TimeFormat;
        /// <summary>
        /// 备注
        /// </summary>
        public string  Remarks;
    }
    /// <summary>
    /// 列表
    /// </summary>
    [Serializable]
    public struct DataLoggerHeader
    {
        public string DataDate;

        public string PressureRange;

        public string Temperature;

        public string ElectricRange;
    }
    /// <summary>
    /// Each series is its own list, and nothing here makes their counts match each other or
    /// ActualCount.
    /// </summary>
    [Serializable]
    public struct DataLoggerData
    {
        public List<string> DataDate;

        public List<double> PressureValue;

        public List<double> TempratureValue;

        public List<double> Atmosphere;

        public List<double> ElectricValue;
    }
}
