/*
 * Holds one leak-test result in memory. LeakTestStruct bundles the file info, a header list, timed
 * data rows and a chart image. Every file-info field is stored as text, including numbers such as
 * wait and test seconds, decimals and axis limits. All types are structs, so copies share their
 * lists, and a default instance has null lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace Selbera.Comm.Devices.DPC2
{
    [Serializable]
    public struct LeakTestStruct
    {
        public LeakTestFileInfo LeakTestFileInfo;
        public LeakTestHeader LeakTestHeader;
        public List<LeakTestData> LeakTestDatas;
        public Image LeakTestImage;
    }

    [Serializable]
    public struct LeakTestFileInfo
    {
        public string Guid;
        public string Name;
        public string Operator;
        public string Model;
        public string Sn;
        public string TestNotes;
        public string WaitTimeSeconds;
        public string TestTimeSeconds;
        public string UnitID;
        public string PType;
        public string Decimals;
        public string TUnitId;
        public string TDecimals;
        public string ActualCount;
        public string DecimalSymbolIndex;
        /// <summary>
        /// Start, end, minimum and maximum each come as a pressure, temperature and time triple.
        /// </summary>
        public string StartP;
        public string StartT;
        public string StartPTime;
        public string EndP;
        public string EndT;
        public string EndPTime;
        public string MinP;
        public string MinT;
        public string MinPTime;
        public string MaxP;
        public string MaxT;
        public string MaxPTime;
        public string DateFormat;
        public string TimeFormat;
        public string LeakAge;
        public string LeakRate;
        public string LeakRateUnit;
        public string Remarks;
        public string XAxisMin;
        public string XAxisMax;
        public string YAxisMin;
        public string YAxisMax;
    }

    [Serializable]
    public struct LeakTestHeader
    {
        public List<string> LeakHeaders;
    }

    [Serializable]
    public struct LeakTestData
    {
        public string ChannelTime;
        /// <summary>
        /// One row of readings as doubles, beside the row's time text.
        /// </summary>
        public List<double> ChnnelDatas;
    }
}
