using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.DPG2
{
    /// <summary>
    /// 大气压力校准类型
    /// </summary>
    public enum AtmCalType
    {
        /// <summary>
        /// 单点校准
        /// </summary>
        SinglePoint = 1,
        /// <summary>
        /// 多点校准
        /// </summary>
        MultiPoint = 2,
    }
    /// <summary>
    /// 自动关机结构体类型
    /// </summary>
    public struct AutoPowerOff
    {
        /// <summary>
        /// 自动关机状态
        /// </summary>
        public Selbera.Comm.Data.Common.OpenCloseState AutoPowerOffState;
        /// <summary>
        /// 自动关机时间
        /// </summary>
        public Int32 AutoPowerOffTime;
    }
    /// <summary>
    /// 背光结构类型
    /// </summary>
    public struct BackLightStruct
    {
        /// <summary>
        /// 背光状态
        /// </summary>
        public Selbera.Comm.Data.Common.OpenCloseState BackLightState;
        /// <summary>
        /// 亮度百分比
        /// </summary>
        public Int32 BrightnessPercent;
        /// <summary>
        /// 背光时间
        /// </summary>
        public Int32 BackLightTime;
    }
    /// <summary>
    /// 电池结构体类型
    /// </summary>
    public struct BatteryStruct
    {
        /// <summary>
        /// 电池电压值
        /// </summary>
        public Selbera.Comm.Data.Common.BatteryVoltage BatteryVoltage;
        /// <summary>
        /// 电池数量
        /// </summary>
        public Int32 BatteryNumbers;
        /// <summary>
        /// 电池容量
        /// </summary>
        public double BatteryCapacity;
    }
    /// <summary>
    /// 波特率结构体
    /// </summary>
    [Serializable]
    public struct BauteStruct
    {
        /// <summary>
        /// 地址
        /// </summary>
        public Int32 Address;
        /// <summary>
        /// 波特率
        /// </summary>
        public Int32 Baute;
        /// <summary>
        /// 位数
        /// </summary>
        public Int32 DataBit;
        /// <summary>
        /// 停止位
        /// </summary>
        public Int32 StopBit;
        /// <summary>
        /// 校验位
        /// </summary>
        public Int32 Parity;
    }
    /// <summary>
    /// 压力标定数据标志
    /// </summary>
    public enum CalculateDataFlag
    {
        /// <summary>
        /// 没有压力标定数据
        /// </summary>
        NoData = 0,
        /// <summary>
        /// 有压力标定数据
        /// </summary>
        HaveData = 1,
    }
    /// <summary>
    /// 测量标定数据结构体
    /// </summary>
    public struct CalculateDataStruct
    {
        /// <summary>
        /// 标志
        /// </summary>
        public CalculateDataFlag CalculateDataFlag;
        /// <summary>
        /// 测量标定的点数
        /// </summary>
        public Int32 CalculatePointCounts;
        /// <summary>
        /// 测量的大气值
        /// </summary>
        public List<double> CalculatePoints;
        /// <summary>
        /// 标准的大气值
        /// </summary>
        public List<double> StandardPoints;
        /// <summary>
        /// 年
        /// </summary>
        public Int32 Year;
        /// <summary>
        /// 月
        /// </summary>
        public Int32 Month;
        /// <summary>
        /// 天
        /// </summary>
        public Int32 Day;
    }
    /// <summary>
    /// 是否能使用枚举
    /// </summary>
    public enum CanUse
    {
        /// <summary>
        /// 不能
        /// </summary>
        No = 0,
        /// <summary>
        /// 能
        /// </summary>
        Yes = 1,
        /// <summary>
        /// 不知道
        /// </summary>
        UnKnow = 2,
    }
    /// <summary>
    /// 电流输出类型
    /// </summary>
    public enum CurrentSourceType
    {
        /// <summary>
        /// 无校准数据
        /// </summary>
        NoCalibration = 0,
        /// <summary>
        /// 线性校准数据
        /// </summary>
        AfterLinearCorrection = 1,
        /// <summary>
        /// 2点校准数据
        /// </summary>
        AfterTwoPointCorrection = 2,
        /// <summary>
        /// 全校准数据
        /// </summary>
        AfterAllCorrection = 3,
    }
    /// <summary>
    /// 自定义单位结构体
    /// </summary>
    public struct CustomUnitStruct
    {
        /// <summary>
        /// 自定义单位ID
        /// </summary>
        public Int32 CustomeUnitID;
        /// <summary>
        /// 参考基准
        /// </summary>
        public Int32 CustomeUnitRefId;
        /// <summary>
        /// 系数
        /// </summary>
        public decimal Coefficients;
        /// <summary>
        /// 自定义单位名称
        /// </summary>
        public string CustomeUnitName;
        /// <summary>
        /// 显示名称
        /// </summary>
        public string DisplayName;
    }
    /// <summary>
    /// 数据logger结构体
    /// </summary>
    [Serializable]
    public struct DataLoggerStruct
    {
        /// <summary>
        /// logger文件信息
        /// </summary>
        public DataloggerFileInfo DataLoggerFileInfo;
        /// <summary>
        /// logger文件头
        /// </summary>
        public DataloggerHeader DataLoggerHeader;
        /// <summary>
        /// logger文件数据
        /// </summary>
        public DataloggerFileData DataLoggerFileData;
        /// <summary>
        /// 曲线图片
        /// </summary>
        public System.Drawing.Image DataLoggerImage;
    }
    /// <summary>
    /// dataloggetr类型
    /// </summary>
    [Serializable]
    public enum DataLoggerType
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKown = -1,
        /// <summary>
        /// logger的数据为：压力
        /// </summary>
        Logger_P = 0,
        /// <summary>
        /// logger的数据为：压力 温度
        /// </summary>
        Logger_P_T = 1,
        /// <summary>
        /// logger的数据为：压力 大气
        /// </summary>
        Logger_P_A = 2,
        /// <summary>
        /// logger的数据为：压力 大气 温度
        /// </summary>
        Logger_P_A_T = 3,
    }
    /// <summary>
    /// 数据管理类型
    /// </summary>
    public enum DataManagerType
    {
        /// <summary>
        /// 泄露测试
        /// </summary>
        LeakTest = 0,
        /// <summary>
        /// 快照
        /// </summary>
        SnapShot = 1,
        /// <summary>
        /// 数据记录器
        /// </summary>
        DataLogger = 2,
        /// <summary>
        /// 甲烷检测
        /// </summary>
        METHanedetector=3,
        /// <summary>
        /// 脂氧气检测
        /// </summary>
        SPHYgmomanoter=4,
        /// <summary>
        /// 安全测试
        /// </summary>
        SafetyValveTest=5,

    }
    /// <summary>
    /// 数据记录器文件数据
    /// </summary>
    [Serializable]
    public struct DataloggerFileData
    {
        /// <summary>
        /// 压力数据
        /// </summary>
        public List<float> PressureDatas;
        /// <summary>
        /// 温度数据
        /// </summary>
        public List<float> TemperatureDatas;
        /// <summary>
        /// 大气数据
        /// </summary>
        public List<float> AtmDatas;
    }
    /// <summary>
    /// 数据记录器文件信息
    /// </summary>
    [Serializable]
    public struct DataloggerFileInfo
    {
        /// <summary>
        /// logger设置版本
        /// </summary>
        public string LoggerSetVersion;
        /// <summary>
        /// logger日期
        /// </summary>
        public string LoggerDate;
        /// <summary>
        /// logger时间
        /// </summary>
        public string LoggerTime;
        /// <summary>
        /// 持续时间
        /// </summary>
        public Double LoggerDuration;
        /// <summary>
        /// 间隔
        /// </summary>
        public Double LoggerInterval;
        /// <summary>
        /// 文件所占字节数
        /// </summary>
        public Int32 LoggerByte;
        /// <summary>
        /// 压力单位ID
        /// </summary>
        public Int32 PressureUnitID;
        /// <summary>
        /// logger的数据类型
        /// </summary>
        public DataLoggerType ContentType;
        /// <summary>
        /// 开始文件
        /// </summary>
        public Int32 StartFile;
        /// <summary>
        /// 结束文件
        /// </summary>
        public Int32 EndFile;
        /// <summary>
        /// 全局唯一标识
        /// </summary>
        public string Guid;
        /// <summary>
        /// logger开始索引
        /// </summary>
        public Int32 LoggerStartIndex;
        /// <summary>
        /// logger结束索引
        /// </summary>
        public Int32 LoggerEndIndex;
        /// <summary>
        /// logger最大计数
        /// </summary>
        public Int32 LoggerMaxCounts;
        /// <summary>
        /// 文件索引
        /// </summary>
        public Int32 FileIndex;
        /// <summary>
        /// 文件大小
        /// </summary>
        public Int32 FileSize;
        /// <summary>
        /// logger总时间
        /// </summary>
        public Double LoggerTotalTime;
        /// <summary>
        /// logger的空间数
        /// </summary>
        public Double LoggerSpace;
        /// <summary>
        /// 数量
        /// </summary>
        public Int32 DataCounts;
        /// <summary>
        /// 备注
        /// </summary>
        public string Remarks;
        /// <summary>
        /// 名称
        /// </summary>
        public string Name;
        /// <summary>
        /// 温度单位
        /// </summary>
        public Int32 TemperatureUnitID;
        /// <summary>
        /// 压力类型
        /// </summary>
        public Selbera.Comm.Data.Common.PressureType PressureType;
        /// <summary>
        /// 压力小数点后几位
        /// </summary>
        public Int32 PressureDecimal;
        /// <summary>
        /// 偏移地址
        /// </summary>
        public Int32 OffsetAddress;

    }
    /// <summary>
    /// 数据记录器文件头
    /// </summary>
    [Serializable]
    public struct DataloggerHeader
    {
        /// <summary>
        /// 数据头
        /// </summary>
        public List<string> DataHeaders;
    }
    /// <summary>
    /// 日期时间结构体
    /// </summary>
    public struct DateTimeStruct
    {
        /// <summary>
        /// 年
        /// </summary>
        public UInt16 Year;
        /// <summary>
        /// 月
        /// </summary>
        public UInt16 Month;
        /// <summary>
        /// 日
        /// </summary>
        public UInt16 Day;
        /// <summary>
        /// 小时
        /// </summary>
        public UInt16 Hour;
        /// <summary>
        /// 分钟
        /// </summary>
        public UInt16 Minute;
        /// <summary>
        /// 秒
        /// </summary>
        public UInt16 Second;
    }
    /// <summary>
    /// 显示位数枚举
    /// </summary>
    [Serializable]
    public enum DisplayDigit
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 0,//未知
        /// <summary>
        /// 小数点后1位
        /// </summary>
        FourDigit = 4,
        /// <summary>
        /// 小数点后2位
        /// </summary>
        FiveDigit = 5,
        /// <summary>
        /// 小数点后3位
        /// </summary>
        SixDigit = 6
    }
    /// <summary>
    /// 外部模块类型
    /// </summary>
    public enum ExternalModuleType
    {
        /// <summary>
        /// 无
        /// </summary>
        NULL = 0,
        /// <summary>
        /// RS232
        /// </summary>
        RS232 = 1,
        /// <summary>
        /// RS485
        /// </summary>
        RS485 = 2,
        /// <summary>
        /// 4~20mA
        /// </summary>
        MA4_20 = 3,
        /// <summary>
        /// 开关*2
        /// </summary>
        SW_2 = 4,
        /// <summary>
        /// RS232和开关*2
        /// </summary>
        RS232And2SW = 5,
        /// <summary>
        /// RS485和开关*2
        /// </summary>
        RS485And2SW = 6
    }
    /// <summary>
    /// 文件类型
    /// </summary>
    public enum FileType
    {
        /// <summary>
        /// 数据
        /// </summary>
        Data = 0,
        /// <summary>
        /// 图像
        /// </summary>
        Image = 1
    }
    /// <summary>
    /// 按键值枚举
    /// </summary>
    [Serializable]
    public enum KeyValues
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnown = -1,
        /// <summary>
        /// 空
        /// </summary>
        NULL = 255,
        /// <summary>
        /// 零
        /// </summary>
        Zero = 1,
        /// <summary>
        /// 单位
        /// </summary>
        Units = 2,
        /// <summary>
        /// 背光
        /// </summary>
        BackLight = 4,
        /// <summary>
        /// peak
        /// </summary>
        Peak = 8,
        /// <summary>
        /// analogue仪表
        /// </summary>
        AnalogueDial = 16,
        /// <summary>
        /// 电源
        /// </summary>
        Power = 32
    }
    /// <summary>
    /// 百分比模式枚举
    /// </summary>
    public enum MimicPanelMode
    {
        /// <summary>
        /// 停止
        /// </summary>
        None = -1,
        /// <summary>
        /// 百分比
        /// </summary>
        Percent = 0,
        /// <summary>
        /// 泄露
        /// </summary>
        Swing = 1,
        /// <summary>
        /// 报警
        /// </summary>
        Alarm = 2
    }
    /// <summary>
    /// 密码类型
    /// </summary>
    [Serializable]
    public enum PasswordType
    {
        /// <summary>
        /// 工厂密码
        /// </summary>
        FACTORY = 3721,
        /// <summary>
        /// 用户密码
        /// </summary>
        USER = 123456
    }
    /// <summary>
    /// 压力报警结构体
    /// </summary>
    public struct PressureAlarm
    {
        /// <summary>
        /// 报警状态
        /// </summary>
        public Selbera.Comm.Data.Common.OpenCloseState AlarmState;
        /// <summary>
        /// 报警范围
        /// </summary>
        public Domain.Mechanics.PressureRange AlarmRange;
    }
    /// <summary>
    /// 压力模块范围
    /// </summary>
    public struct PressureModelRange
    {
        /// <summary>
        /// 压力类型
        /// </summary>
        public Selbera.Comm.Data.Common.PressureType PressureType;
        /// <summary>
        /// 压力量程
        /// </summary>
        public Domain.Mechanics.PressureRange PressureRange;
    }
    /// <summary>
    /// 压力模块类型
    /// </summary>
    [Serializable]
    public enum PressureModuleType
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnown = 0,
        /// <summary>
        /// CDP
        /// </summary>
        CDP = 1,
        /// <summary>
        /// CDPH
        /// </summary>
        CDPH = 2,
        /// <summary>
        /// DPS100
        /// </summary>
        DPS100 = 3,
        /// <summary>
        /// CDPR
        /// </summary>
        CDPR = 4
    }
    /// <summary>
    /// 压力采样频率
    /// </summary>
    public struct PressureRate
    {
        /// <summary>
        /// 采样率
        /// </summary>
        public RateMode RateMode;
        /// <summary>
        /// 采样间隔时间
        /// </summary>
        public Int32 RateSeconds;
        /// <summary>
        /// 采样次数
        /// </summary>
        public Int32 RateCounts;
    }
    /// <summary>
    /// 压力回传类型
    /// </summary>
    public struct PressureStruct
    {
        /// <summary>
        /// 压力结构体类型
        /// </summary>
        public PressureStructType PressureStructType;
        /// <summary>
        /// 压力
        /// </summary>
        public Domain.Mechanics.Pressure Pressure;
        /// <summary>
        /// 大气压力
        /// </summary>
        public Domain.Mechanics.Pressure AtmPressure;
        /// <summary>
        /// 温度
        /// </summary>
        public Domain.Thermology.Temperature Temperature;
    }
    /// <summary>
    /// 压力结构体类型
    /// </summary>
    [Serializable] //可序列化加上! 有时候 需要对DPGx 这的数据类型进行 序列化 以存储 需要！
    public enum PressureStructType
    {
        /// <summary>
        /// 压力、字符串ID
        /// </summary>
        PressureAndID = 0, //压力、数值的字符标识,如果传的mmHg,就固定单位是mmHg 返回单位也是mmHg
        /// <summary>
        /// 压力、字符串名称
        /// </summary>
        PressureAndName = 1,//压力、数值字符串 返回的字符串模式是根据传的压力字符串毛变的 如：传1 那么返回的字符串名称是 GBAR 兼容DPutil项目 模式使用
        /// <summary>
        /// 压力、大气压力、数值字符标识
        /// </summary>
        PressureAndAtmAndID = 2,//压力、大气、数值、字符串标识
        /// <summary>
        /// 压力、大气压力、字符串名称
        /// </summary>
        PressureAndAtmAndName = 3,//压力、大气、数值、字符串 回传压力单位 是根据 压力的字符串选定的 模式兼容DPutil项目模式
        /// <summary>
        /// 压力、大气压力
        /// </summary>
        PressureAndAtm = 4,//只有压力、大气 而且单位是默认的
        /// <summary>
        /// 压力、大气压力、温度，单位默认 全以结构体模式返回
        /// </summary>
        PressureAndAtmAndTemperature = 255,//压力、大气、温度（压力和大气的单位是默认的bar) 获取类似的数据应该使用此模式
    }
    /// <summary>
    /// 压力去皮结构体
    /// </summary>
    public struct PressureTare
    {
        /// <summary>
        /// 去皮状态
        /// </summary>
        public Selbera.Comm.Data.Common.OpenCloseState TareState;
        /// <summary>
        /// 去皮压力
        /// </summary>
        public Domain.Mechanics.Pressure TarePressure;
    }
    /// <summary>
    /// 采样频率枚举
    /// </summary>
    public enum RateMode
    {
        /// <summary>
        /// 正常功率
        /// </summary>
        NormalPower = 1,
        /// <summary>
        /// 较低功率
        /// </summary>
        LowerPower = 2,
        // The PRESsure:RATE modes: 1 samples at an interval, 0 on a relative change.
        IntervalMode = 1,
        RelativeChangeMode = 0
    }
    /// <summary>
    /// 传感器供电方式枚举
    /// </summary>
    public enum SensorSupplyMode
    {
        /// <summary>
        /// 持续供电
        /// </summary>
        Continuation = 1,
        /// <summary>
        /// 间歇供电
        /// </summary>
        Intermittence = 0
    }
    /// <summary>
    /// 子视图类型
    /// </summary>
    public enum SubViewType
    {
        /// <summary>
        /// 停止
        /// </summary>
        None = 0,
        /// <summary>
        /// 大气压力
        /// </summary>
        ATM = 1,
        /// <summary>
        /// 报警
        /// </summary>
        ALARM = 4,
        /// <summary>
        /// 去皮
        /// </summary>
        TARE = 5,
        /// <summary>
        /// 温度
        /// </summary>
        TEMPERATURE = 7,
        /// <summary>
        /// 时间
        /// </summary>
        TIME = 8
    }
    /// <summary>
    /// 切换单位枚举
    /// </summary>
    [Serializable]
    public enum SwitchUnitType
    {
        /// <summary>
        /// 向下
        /// </summary>
        Downwards = -1,
        /// <summary>
        /// 向上
        /// </summary>
        Upwards = 1
    }
    /// <summary>
    /// 系统结构类型
    /// </summary>
    public struct SystemStruct
    {
        /// <summary>
        /// 系统版本
        /// </summary>
        public Selbera.Comm.Data.Common.iVersion Version;
        /// <summary>
        /// 系统错误信息
        /// </summary>
        public string ErrorInfo;
        /// <summary>
        /// 系统错误计数
        /// </summary>
        public UInt16 ErrorCount;
        /// <summary>
        /// 产品序列号
        /// </summary>
        public string ProductSN;
        /// <summary>
        /// 产品型号
        /// </summary>
        public string ProductModel;
        /// <summary>
        /// 系统时间
        /// </summary>
        public DateTimeStruct SystemTime;
        /// <summary>
        /// 背光状态
        /// </summary>
        public Selbera.Comm.Data.Common.OpenCloseState BacklightStatus;
        /// <summary>
        /// 背光次数
        /// </summary>
        public UInt16 BacklightNumber;
        /// <summary>
        /// 启动次数
        /// </summary>
        public UInt16 SleepNumber;
        /// <summary>
        /// 关机次数
        /// </summary>
        public UInt16 PowerOffNumber;

    }
    /// <summary>
    /// 程序版本类型
    /// </summary>
    [Serializable]
    public enum VersionType
    {
        /// <summary>
        /// 应用程序版本
        /// </summary>
        APP = 0,
        /// <summary>
        /// 压力模块版本
        /// </summary>
        PM = 1,
        /// <summary>
        /// 硬件板版本
        /// </summary>
        BT = 2
    }
}
