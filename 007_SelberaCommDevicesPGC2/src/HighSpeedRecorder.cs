using System;
using System.Collections.Generic;
using System.Drawing;
namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// Groups pressure, atmospheric pressure, temperature and electrical readings with the codes
    /// that classify them.
    /// </summary>
    public struct PressureStruct
    {
        public PressureStructType PressureStructType;

        public Selbera.Comm.Data.Common.PressureType PressureType;

        public Domain.Mechanics.Pressure Pressure;

        public Domain.Mechanics.Pressure AtmPressure;

        public Domain.Thermology.Temperature Temperature;

        public Domain.PhysicalQuantity Electricity;
    }
}


namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// PressureStructType
    /// </summary> 
    [Serializable]
    public enum PressureStructType
    {
        #region F1 压力值
        /// <summary>
        /// 端口压力值
        /// </summary>
        P_ID = 0,

        /// <summary>
        /// 端口压力值 名称
        /// </summary>
        P_Name = 1,

        /// <summary>
        /// 大气压
        /// </summary>
        P_A_ID = 2,

        /// <summary>
        /// 大气压 名称
        /// </summary>
        P_A_Name = 3,

        P_A_Default = 4,
        #endregion

        #region F2 温度电量
        /// <summary>
        /// 温度
        /// </summary>
        P_T_E_ID = 5,



        /// <summary>
        /// 温度 
        /// </summary>
        P_T_E_Name = 6,


        /// <summary>
        /// 电量
        /// </summary>
        P_A_E_ID = 7,


        /// <summary>
        /// 电量 名称
        /// </summary>
        P_A_E_Name = 8,



        #endregion

        #region F3 压力 大气压 温度 电量
        /// <summary>
        /// 端口压力值 大气压 
        /// </summary>
        P_A_T_ID = 252,

        /// <summary>
        /// 端口压力值 大气压 温度 名称
        /// </summary>
        P_A_T_Name = 253,

        /// <summary>
        /// 端口压力值 大气压 温度 电量
        /// </summary>
        P_A_T_E_ID = 254,

        /// <summary>
        /// 端口压力值 大气压  温度 电量 名称
        /// </summary>
        P_A_T_E_Name = 255
        #endregion


    }
}

namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// All values are text, so the reader converts counts, times and pressures itself.
    /// </summary>
    public struct HighSpeedRecorder
    {
        public string Guid;

        public string Name;

        public string Operator;

        public string TestTimeSeconds;

        public string UnitID;

        public string PType;

        public string Decimals;

        public string ActualCount;

        public string StartPTime;

        public string MaxP;

        public string MaxPTime;

        public string DecimalSymbolIndex;

        public string DateFormat;

        public string TimeFormat;
    }

	/// <summary>
	/// Same layout as DataLoggerStruct but without electrical values. The lists and image are null
	/// in a default value.
	/// </summary>
	[Serializable]
	public struct LeakTestStruct
	{
		public LeakTestFileInfo LeakTestFileInfo;

		public LeakTestHeader LeakTestHeader;

		public LeakTestData LeakTestData;

		public Image LeakTestImage;
	}
    /// <summary>
    /// 数据记录文件文件信息
    /// </summary>
    [Serializable]
    public struct LeakTestFileInfo
    {
        /// <summary>
        /// ID
        /// </summary>
        public string Guid;

        /// <summary>
        /// Name
        /// </summary>
        public string Name;

        /// <summary>
        /// Operator
        /// </summary>
        public string Operator;

        /// <summary>
        /// Like the other counts and times here, stored as text.
        /// </summary>
        public string WaitTimeSeconds;

        /// <summary>
        /// TestTimeSeconds
        /// </summary>
        public string TestTimeSeconds;

        /// <summary>
        /// UnitID
        /// </summary>
        public string UnitID;

        /// <summary>
        /// PType
        /// </summary>
        public string PType;

        /// <summary>
        /// Decimals
        /// </summary>
        public string Decimals;

        /// <summary>
        /// TUnitId
        /// </summary>
        public string TUnitId;

        /// <summary>
        /// TemperatureDecimals
        /// </summary>
        public string TDecimals;

        /// <summary>
        /// DataCount
        /// </summary>
        public string ActualCount;

        /// <summary>
        /// 小数标志
        /// </summary>
        public string DecimalSymbolIndex;

        /// <summary>
        /// StartP
        /// </summary>
        public string StartP;

        /// <summary>
        /// StartT
        /// </summary>
        public string StartT;

        /// <summary>
        /// StartPTime
        /// </summary>
        public string StartPTime;

        /// <summary>
        /// EndP
        /// </summary>
        public string EndP;

        /// <summary>
        /// EndT
        /// </summary>
        public string EndT;

        /// <summary>
        /// EndTimeP
        /// </summary>
        public string EndPTime;

        /// <summary>
        /// LowP
        /// </summary>
        public string MinP;

        /// <summary>
        /// LowT
        /// </summary>
        public string MinT;

        /// <summary>
        /// MinTime
        /// </summary>
        public string MinPTime;

        /// <summary>
        /// Maximum pressure and temperature, held as text like the minimum and start values.
        /// </summary>
        public string MaxP;

        public string MaxT;

        /// <summary>
        /// MaxTime
        /// </summary>
        public string MaxPTime;


        /// <summary>
        /// DateFormat
        /// </summary>
        public string DateFormat;


        /// <summary>
        /// TimeFormat
        /// </summary>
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
    public struct LeakTestHeader
    {		
        /// <summary>
        /// DataDate
        /// </summary>
        public string DataDate;

        /// <summary>
        /// Captions that pair by name with the lists in LeakTestData.
        /// </summary>
        public string PressureRange;

        public string Temperature;

    }
    [Serializable]
    public struct LeakTestData
    {
		/// <summary>
		/// Each list is null in a default-constructed value.
		/// </summary>
		public List<string> DataDate;

		public List<double> PressureValue;

		public List<double> TemperatureValue;

		public List<double> Atmosphere;
    }
}
