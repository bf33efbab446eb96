/*
 * Defines the data shapes of a quick test record: the measured rows, file details, column
 * headings, task details and device-under-test details, grouped by QuickTestStruct. All members
 * are plain fields with no behaviour, so filling them and keeping them consistent falls to the
 * code that reads or writes the record.
 */
using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.PGC2.QuickTest
{
    public struct QuickTestStruct
    {
        public QuickTestData QuickTestData;
        public QuickTestFileInfo QuickTestFileInfo;
        public QuickTestHeader QuickTestHeader;
        public QuickTestTaskInfo QuickTestTaskInfo;
        public QuickTestDUTInfo QuickTestDUTInfo;
    }
    /// <summary>
    /// Input, Output and Error are three separate lists; nothing here keeps them the same length or
    /// links entries by index.
    /// </summary>
    [Serializable]
    public struct QuickTestData
    {
        /// <summary>
        /// 进口压力值
        /// </summary>
        public List<double> Input;
        /// <summary>
        /// 出口压力值或电流值
        /// </summary>
        public List<double> Output;
        /// <summary>
        /// 误差
        /// </summary>
        public List<double> Error;
    }

    /// <summary>
    /// Holds the nested QuickTestTask twice, one instance for the header and one for the data, so
    /// both share the same string fields.
    /// </summary>
    [Serializable]
    public struct QuickTestTaskInfo
    {
        public struct QuickTestTask
        {
            public string Name;

            public string SN;

            public string Operator;

            public string ExecuteDateTime;

            public string Temperature;

            public string Humidity;
        }

        public QuickTestTask QuickTestTaskHeader;
        public QuickTestTask QuickTestTaskData;
    }
    [Serializable]
    public struct QuickTestFileInfo
    {
        /// <summary>
        /// 执行人ID
        /// </summary>
        public string ID;

        /// <summary>
        /// 执行人
        /// </summary>
        public string Name;

        /// <summary>
        /// 被测件编号
        /// </summary>
        public string SN;

        /// <summary>
        /// 被测件类型
        /// </summary>
        public string Category;

        /// <summary>
        /// 操作者
        /// </summary>
        public string Operator;

        /// <summary>
        /// Stored as text; this struct fixes no date format.
        /// </summary>
        public string ExecuteDateTime;

        /// <summary>
        /// 小数点标志
        /// </summary>
        public string DecimalSymbolIndex;

    }
    /// <summary>
    /// 表头
    /// </summary>
    [Serializable]
    public struct QuickTestHeader
    {
        /// <summary>
        /// 压力
        /// </summary>
        public string Input;
        /// <summary>
        ///压力/mA
        /// </summary>
        public string Output;
        /// <summary>
        /// 误差
        /// </summary>
        public string Error;

    }
}
