/*
 * Declares the plain value types the DPCEX device code passes around: per-channel configuration,
 * measurement and source settings, file layouts for data-logger, leak-test, relief-valve and
 * snapshot records, and the enums that label channels, sensors, pressure modules and task options.
 * None of these types holds behaviour; every struct here is a set of public fields and every enum
 * a fixed set of numbers. ChannelConfig gathers the per-channel config structs, and each record
 * struct nests an info block, a header list, data lists and an Image. Many enums are marked
 * Serializable or ProtoContract, so their numeric values are part of stored or transmitted data
 * and have to stay stable.
 */
using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// Has the same three fields as InnerPConfig, ExtAPConfig, ExtBPConfig and ExtDPConfig, but as
    /// separate types one cannot be assigned to another without copying field by field; each fills
    /// its own slot in ChannelConfig.
    /// </summary>
    public struct AtmPConfig
    {
        public Selbera.Comm.Data.Common.OpenCloseState State;
        public PressureStructType PressureStructType;
        public Selbera.Domain.Mechanics.Pressure Pressure;
    }

    /// <summary>
    /// Members take implicit values 0 to 3, so default(BatteryChargingType) is Normal, not UnKnow;
    /// the Description attribute holds the display text for each member.
    /// </summary>
    public enum BatteryChargingType
    {
        /// <summary>
        /// 电量正常
        /// </summary>
        [System.ComponentModel.Description("电量正常")]
        Normal,

        /// <summary>
        /// 电量低
        /// </summary>
        [System.ComponentModel.Description("电量低")]
        Lower,

        /// <summary>
        /// 充电中
        /// </summary>
        [System.ComponentModel.Description("充电中")]
        Charging,

        /// <summary>
        /// 未知
        /// </summary>
        [System.ComponentModel.Description("未知")]
        UnKnow
    }

    /// <summary>
    /// The explicit values 0 to 2 coincide in number with the first three BatteryChargingType
    /// members, but there is no unknown member here, so a raw 3 cast to BatteryState names no
    /// member.
    /// </summary>
    public enum BatteryState
    {
        Normal = 0,
        LowPower = 1,
        Charging = 2,
    }

    /// <summary>
    /// UnKnow is the last value, 2, so the default is DryBattery (0) and an unset field reads as a
    /// dry battery rather than as unknown.
    /// </summary>
    public enum BatteryType
    {
        DryBattery = 0,
        LithiumBattery = 1,
        UnKnow = 2,
    }

    /// <summary>
    /// The two members carry large fixed codes instead of 0 and 1, so default(CalculateMethod) is
    /// 0, which names neither member; the field has to be set explicitly, and any stored value must
    /// match one of the codes exactly.
    /// </summary>
    [System.Serializable]
    public enum CalculateMethod
    {
        FACTORY = 0xE89,
        USER = 0x1E240,
    }



    /// <summary>
    /// A_B is 0, so a freshly created DiffPressureParam uses A_B until it is set otherwise.
    /// </summary>
    [System.Serializable]
    public enum CalculateMode
    {
        A_B = 0,
        B_A = 1,
    }

    /// <summary>
    /// PointCount is a separate field and nothing here ties it to the lengths of ListPoints and
    /// ListStands. Both lists are null in default(CalibrationDataStruct), and copying the struct
    /// copies only the list references, so the copies share the same lists. Year, Month and Day are
    /// plain ints with no date checks.
    /// </summary>
    public struct CalibrationDataStruct
    {
        public int PointCount;
        public System.Collections.Generic.List<double> ListPoints;
        public System.Collections.Generic.List<double> ListStands;

        public double StandValue;
        public double IndicatorValue;

        public int Year;
        public int Month;
        public int Day;
    }

    /// <summary>
    /// Values restart at 0 for several groups, so distinct names share numbers: _30V_M, _25mA_S,
    /// _75mV_M and _400_CH1 are all 0. A number cast to this enum cannot show which group it came
    /// from, and ToString on a shared value may return any of the names that carry it, so the group
    /// has to come from context.
    /// </summary>
    public enum CalibrationItem
    {
        _30V_M = 0,
        _300mV_M = 1,
        _30mA_M = 2,
        _Hz_M = 3,
        _25mA_S = 0,
        _10V_S = 1,
        _Hz_S = 2,
        _75mV_M = 0,
        _RTD_400_M = 1,
        _RTD_4000_M = 2,
        _75mV_S = 3,
        _RTD_400_S = 4,
        _RTD_4000_S = 5,
        _TC = 6,
        _400_CH1 = 0,
        _400_CH2 = 1,
    }

    /// <summary>
    /// PGC and PTR are aliases with the same values as PGCEX (4) and PTREX (5); comparisons treat
    /// each pair as one value, and a switch cannot list both names of a pair as separate case
    /// labels.
    /// </summary>
    public enum CategoryEnum : int
    {
        Calibrator = 0,
        DataLogger = 1,
        Documentor = 2,
        DPCEX_A = 3, PGCEX = 4, PTREX = 5, PGC = PGCEX, PTR = PTREX,
    }






    /// <summary>
    /// Every config field except ConfigItems is a nested struct and is copied along with the whole;
    /// ConfigItems is a list reference, null until assigned and shared between copies.
    /// </summary>
    [System.Serializable]
    public struct ChannelConfig
    {
        public InnerPConfig InnerPConfig;
        public ExtAPConfig ExtAPConfig;
        public ExtBPConfig ExtBPConfig;
        public ExtDPConfig ExtDPConfig;
        public AtmPConfig AtmPConfig;
        public ElectricityConfig ElectricityConfig;
        public TCConfig TCConfig;
        public RTDConfig RTDConfig;
        public System.Collections.Generic.List<ConfigItems> ConfigItems;
    }

    /// <summary>
    /// Members take implicit values from 0 in declaration order, so inserting or reordering one
    /// renumbers every later member and changes how serialized values read back. CH_EMPTY is 23 and
    /// ChannelIDMAX is 24, equal to the count of members before it, which makes it usable as a loop
    /// bound or array size.
    /// </summary>
    [System.Serializable]
    public enum ChannelID
    {
        CH_EPMA_M,
        CH_EPMB_M,
        CH_IPM_M,
        CH_EM_V,
        CH_EM_mV,
        CH_EM_mA,
        CH_EM_HZ,
        CH_EM_Pulse,
        CH_EM_SW,
        CH_ES_mAL,
        CH_ES_mAH,
        CH_ES_V,
        CH_ES_HZ,
        CH_ES_Pulse,
        CH_TM_M_TC,
        CH_TM_M_RTD,
        CH_TM_S_TC,
        CH_TM_S_RTD,
        CH_DPM_M,
        CH_HART_M,
        CH_DRTD_CH1,
        CH_DRTD_CH2,
        CH_ATM_M,
        CH_EMPTY,
        ChannelIDMAX
    }

    /// <summary>
    /// The range is two doubles plus a unit; nothing here checks that RangeDown is below
    /// RangeUpper.
    /// </summary>
    [System.Serializable]
    public struct ChannelRange
    {
        public double RangeDown;
        public double RangeUpper;
        public Selbera.Domain.Unit RangeUnit;
    }

    /// <summary>
    /// Holds both a single ChannelValue and a ChannelValues list; the list is a reference, null by
    /// default and shared between copies, while the range, filter, scale, TC and RTD settings are
    /// nested structs copied by value.
    /// </summary>
    [System.Serializable]
    public struct ChannelStruct
    {
        public ChannelType ChannelType;
        public Selbera.Comm.Data.Common.ValueAndUnit ChannelValue;

        public System.Collections.Generic.List<Selbera.Comm.Data.Common.ValueAndUnit> ChannelValues;
        public ChannelRange ChannelRange;
        public Selbera.Comm.Data.Common.SwitchActionValue SwitchActionValue;
        public FilterStruct FilterStruct;
        public ScaleStruct ScaleStruct;
        public TCConfigStruct TCConfigStruct;
        public RTDConfigStruct RTDConfigStruct;
    }

    /// <summary>
    /// Implicit values run from Unknown = 0 to CJC = 17 in declaration order, so the default is
    /// Unknown; adding a member anywhere but the end renumbers the members after it.
    /// </summary>
    [System.Serializable]
    public enum ChannelType
    {
        Unknown,

        V,

        mV,

        mA,

        Hz,

        Pulse,

        /// <summary>
        /// 开关
        /// </summary>
        Switch,

        HART,

        TC,

        RTD,

        EPMA,

        EPMB,

        DPM,

        IPM,

        ATM,
        DRTD_CH1,
        DRTD_CH2,

        /// <summary>
        /// 冷端温度
        /// </summary>
        CJC,
    }

    /// <summary>
    /// The binary protobuf form carries the number (Auto 0, Fixed 1, Rtd 2), and ProtoEnum makes
    /// the schema name of Rtd "RTD"; renaming the C# member keeps stored data readable, changing a
    /// number does not.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum ColdType
    {
        Auto = 0,

        Fixed = 1,

        [ProtoBuf.ProtoEnum(Name = @"RTD")]
        Rtd = 2,
    }

    /// <summary>
    /// Every field, including those of the nested Range and Scale, is text: limits such as Lrv and
    /// Urv and the scale bounds stay strings and need parsing before any arithmetic.
    /// </summary>
    public struct ConfigItems
    {
        public string ChannelID;
        public string ChannelName;
        public string ChannelColor;
        public Range Range;
        public Scale Scale;
    }

    /// <summary>
    /// ChnnelDatas holds the samples as doubles and ChannelTime is kept as a string; the list is
    /// null in a default instance.
    /// </summary>
    [System.Serializable]
    public struct DataLoggerFileData
    {
        public ChannelType ChannelType;
        public string ChannelTime;
        public System.Collections.Generic.List<double> ChnnelDatas;
    }

    [System.Serializable]
    public struct DataLoggerFileInfo
    {
        public RecordConfig RecordConfig;
        public UserConfig UserConfig;
        public ChannelConfig ChannelConfig;
    }

    [System.Serializable]
    public struct DataLoggerHeader
    {
        public System.Collections.Generic.List<string> DataHeaders;
    }

    /// <summary>
    /// The lists and the Image are references, so copies of this struct share them, and disposing
    /// the Image through one copy affects every copy.
    /// </summary>
    [System.Serializable]
    public struct DataLoggerStruct
    {
        public DataLoggerFileInfo DataLoggerFileInfo;
        public DataLoggerHeader DataLoggerHeader;
        public System.Collections.Generic.List<DataLoggerFileData> DataLoggerFileData;

        public System.Drawing.Image DataLoggerImage;
    }


    /// <summary>
    /// Every value is explicit, so reordering the members does not renumber them.
    /// </summary>
    public enum DataManagerType
    {
        LeakTest = 0,
        SnapShot = 1,
        DataLogger = 2,
        METHanedetector = 3,
        SPHYgmomanoter = 4,
        SafetyValveTest = 5,
        ATT = 6,
        QUICKtest = 7,
    }

    /// <summary>
    /// Six separate ints with no range checks; default(DateTimeStruct) is all zeros, and passing
    /// those to new DateTime(Year, Month, Day, ...) throws ArgumentOutOfRangeException.
    /// </summary>
    public struct DateTimeStruct
    {
        public int Year;
        public int Month;
        public int Day;

        public int Hour;
        public int Minute;
        public int Second;
    }

    /// <summary>
    /// Explicit values 0 to 4 keep each screen's number fixed regardless of member order.
    /// </summary>
    public enum DeivceScreens
    {
        /// <summary>
        /// 坏点测试（可间接检测到是否有漏点panelID）
        /// </summary>
        BadpointsTestScreen = 0,

        /// <summary>
        /// 触摸屏测试
        /// </summary>
        ScreenTouchTestScreen = 1,

        /// <summary>
        /// 按键测试
        /// </summary>
        PressKeyTestScreen = 2,

        /// <summary>
        /// 蜂鸣器测试
        /// </summary>
        BuzzerTestScreen = 3,

        /// <summary>
        /// AD/DA校准
        /// </summary>
        CalibratorScreen = 4,
    }

    /// <summary>
    /// A default instance has a zero-width range (RangeDown and RangeUpper both 0), zero Resolution
    /// and CalculateMode A_B.
    /// </summary>
    public struct DiffPressureParam
    {
        public Selbera.Comm.Data.Common.OpenCloseState OpenCloseState;
        public double Resolution;
        public double RangeDown;
        public double RangeUpper;
        public Selbera.Domain.Unit RangeUnit;
        public CalculateMode CalculateMode;
    }


    //开关状态值结构体类型
    public struct ElectricityConfig
    {
        /// <summary>
        /// The only field: unlike the pressure configs there is no type or value here, just State.
        /// </summary>
        public Selbera.Comm.Data.Common.OpenCloseState State;
    }



    /// <summary>
    /// Output is 0 and therefore the value TError.CalType holds until set.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum ErrorCalType
    {
        Output = 0,

        Input = 1,
    }

    /// <summary>
    /// Value is 0 and therefore the value TError.DivideType holds until set.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum ErrorDivideType
    {
        Value = 0,
        Percent = 1,
    }

    /// <summary>
    /// Compound is 10, leaving a gap after Absolute = 2, so a stored value from 3 to 9 names no
    /// member.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum ErrorType
    {
        RelativeOfSpan = 0,
        RelativeOfReading = 1,
        Absolute = 2,
        Compound = 10,
    }


    public struct ExtAPConfig
    {
        public Selbera.Comm.Data.Common.OpenCloseState State;
        public PressureStructType PressureStructType;
        public Selbera.Domain.Mechanics.Pressure Pressure;
    }

    public struct ExtBPConfig
    {
        public Selbera.Comm.Data.Common.OpenCloseState State;
        public PressureStructType PressureStructType;
        public Selbera.Domain.Mechanics.Pressure Pressure;
    }

    public struct ExtDPConfig
    {
        public Selbera.Comm.Data.Common.OpenCloseState State;
        public PressureStructType PressureStructType;
        public Selbera.Domain.Mechanics.Pressure Pressure;
    }

    public enum FileType
    {
        Data = 0,
        Image = 1,
    }

    /// <summary>
    /// FIRST_ORDER is 0, so a default FilterStruct or PressureModelParam selects it.
    /// </summary>
    [System.Serializable]
    public enum FilterMode
    {
        FIRST_ORDER = 0,
        AVERAGE = 1,
    }

    /// <summary>
    /// FirstFilterCoefficient and SampleQuantity are both present whichever FilterMode is set;
    /// nothing here checks their ranges, and a default instance has a zero coefficient and zero
    /// samples.
    /// </summary>
    public struct FilterStruct
    {
        public Selbera.Comm.Data.Common.OpenCloseState FilterStatus;
        public FilterMode FilterMode;
        public double FirstFilterCoefficient;
        public int SampleQuantity;
    }

    /// <summary>
    /// UNKNOWNGaugeType = 0 is what an unset field of this type holds; the ProtoEnum names give the
    /// other members upper-case schema names.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum GaugeType
    {
        UNKNOWNGaugeType = 0,

        [global::ProtoBuf.ProtoEnum(Name = @"PRESSURE")]
        Pressure = 1,

        [global::ProtoBuf.ProtoEnum(Name = @"TEMPERATURE")]
        Temperature = 2,

        [global::ProtoBuf.ProtoEnum(Name = @"ELECTRIC")]
        Electric = 3,

        [global::ProtoBuf.ProtoEnum(Name = @"INDICATION_VALUE")]
        IndicationValue = 4,
    }

    /// <summary>
    /// Values jump (1, 10, 20, 30, 40), so a cast from any other number names no member;
    /// Temperature and Value carry no EnumDescription, unlike the rest.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum IOType
    {
        [EnumDescription("DPCEX_Task_IOType_None")]
        None = 0,

        [EnumDescription("DPCEX_Task_IOType_Electricity")]
        Electrical = 1,

        [EnumDescription("DPCEX_Task_IOType_Pressure")]
        Pressure = 10,

        Temperature = 20,
        Value = 30,

        [EnumDescription("DPCEX_Task_IOType_VirtualModule")]
        VirtualModule = 40,
    }
    public struct InnerPConfig
    {
        public Selbera.Comm.Data.Common.OpenCloseState State;
        public PressureStructType PressureStructType;
        public Selbera.Domain.Mechanics.Pressure Pressure;
    }

    /// <summary>
    /// The categories run without gaps from 1 to 19, with All = 20 and Max = 21 placed above them;
    /// Unkown = 0 is the default.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum InstrumentCategory
    {
        Unkown = 0,

        PressureDialGauge = 1,

        PressureDigitalGauge = 2,

        PressureTransmitter = 3,

        PressureSwitch = 4,

        IPConverter = 5,

        PressureSensor = 6,

        LoopIndicators = 7,

        LoopSignalSource = 8,

        SignalTransmitters = 9,

        LimitSwitchesAlarms = 10,

        TempIndicatorsRecorders = 11,

        TempTransmitters = 12,

        TempNoSensor = 13,

        TempSwitches = 14,

        DeltaPressureFlowmeters = 15,

        InstantaneousFlowmeters = 16,

        VolumeTotalizers = 17,

        TachometersVortexMeters = 18,

        TempTransmittersWithSensor = 19,

        All = 20,

        [global::ProtoBuf.ProtoEnum(Name = @"MAX")]
        Max = 21,
    }

    /// <summary>
    /// Same fields as DataLoggerFileData but a separate type; ChnnelDatas is null until assigned.
    /// </summary>
    [System.Serializable]
    public struct LeakTestData
    {
        public ChannelType ChannelType;
        public string ChannelTime;
        public System.Collections.Generic.List<double> ChnnelDatas;
    }

    /// <summary>
    /// Every field is a string, including counts, decimals, pressures, temperatures, times, leak
    /// values and axis limits, so the struct keeps text exactly as given and any numeric use needs
    /// parsing; a default instance has every field null.
    /// </summary>
    [System.Serializable]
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

    [System.Serializable]
    public struct LeakTestHeader
    {
        public System.Collections.Generic.List<string> LeakHeaders;
    }

    /// <summary>
    /// Same shape as DataLoggerStruct; the header list, data list and Image are references, null by
    /// default and shared by copies.
    /// </summary>
    [System.Serializable]
    public struct LeakTestStruct
    {
        public LeakTestFileInfo LeakTestFileInfo;
        public LeakTestHeader LeakTestHeader;
        public System.Collections.Generic.List<LeakTestData> LeakTestDatas;
        public System.Drawing.Image LeakTestImage;
    }

    [System.Serializable]
    public enum LoaderVersionType
    {
        EM = 0,
        ES = 1,
        TMS = 2,
        DTM = 3
    }
    /// <summary>
    /// RoundTrip is 0 and so the default; the ProtoEnum names set the schema names ROUND_TRIP and
    /// ONE_WAY.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum LoopMode
    {
        [global::ProtoBuf.ProtoEnum(Name = @"ROUND_TRIP")]
        RoundTrip = 0,

        [global::ProtoBuf.ProtoEnum(Name = @"ONE_WAY")]
        OneWay = 1,
    }




    /// <summary>
    /// After UnKnown = 0 the members number on implicitly (RTD 1, TC 2, PRESSURE 3, HART 4 and so
    /// on), so declaration order is the stored value; RTDMeasureResult.MeasureItem uses this enum.
    /// </summary>
    [System.Serializable]
    public enum MeasureItem
    {
        UnKnown = 0,
        RTD,
        TC,
        PRESSURE,
        HART,
        PULSE,
        SW,
        HZ,
        MA,
        _75MV,
        _30V,
        _2WR4H,
        _3WR4H,
        _4WR4H,
        _2WR4K,
        _3WR4K,
        _4WR4K,
    }

    /// <summary>
    /// Holds every kind of reading at once (several pressures, temperatures, TC and RTD results and
    /// an electricity quantity); nothing here marks which fields were actually filled for a given
    /// ChannelType.
    /// </summary>
    [System.Serializable]
    public struct MeasureStruct
    {
        public ChannelType ChannelType;
        public System.Collections.Generic.List<Selbera.Comm.Data.Common.ValueAndUnit> ChannelValues;
        public ChannelRange ChannelRange;
        public Selbera.Domain.Mechanics.Pressure PressureValueI;
        public Selbera.Domain.Mechanics.Pressure PressureValueA;
        public Selbera.Domain.Mechanics.Pressure PressureValueB;
        public Selbera.Domain.Mechanics.Pressure DifferencePressure;
        public Selbera.Domain.Mechanics.Pressure AtmosphereValue;
        public Selbera.Domain.Thermology.Temperature AtmTemperature;
        public Selbera.Domain.Thermology.Temperature TemperatureRTD1;
        public Selbera.Domain.Thermology.Temperature TemperatureRTD2;
        public Selbera.Domain.Thermology.Temperature DifferenceTemperature;
        public TCMeasureResult TCMeasureResult;
        public RTDMeasureResult RTDMeasureResult;
        public Selbera.Domain.PhysicalQuantity Electricity;
    }

    /// <summary>
    /// Leakage is nullable, so a node can carry Hours, Pressure, Atm and Temp while Leakage stays
    /// null rather than 0; readers need to check HasValue.
    /// </summary>
    [System.Serializable]
    public struct NodeDataInfo
    {
        public Double Hours;
        public Double Pressure;
        public Double Atm;
        public Double Temp;
        public Nullable<Double> Leakage;
    }

    [System.Serializable]
    public enum OhmRanges
    {
        Range400 = 0,
        Range4000 = 1,
    }


    /// <summary>
    /// The max, min and blasting-point values and times are strings; only Datas holds numbers, as
    /// float rather than the double used by the other data lists here.
    /// </summary>
    [System.Serializable]
    public struct PSVTestData
    {
        public string MaxTime;
        public string MinTime;
        public string MaxP;
        public string MinP;
        public string BlastingPoint;
        public string BlastingPointTime;
        public List<float> Datas;
    }

    [System.Serializable]
    public struct PSVTestFileInfo
    {
        public string RecordFileName;
        public string OperatorName;
        public string Remarks;
        public string Date;
        public string Time;
        public string testTimeSeconds;
        public string pressureUnit;
        public string maxPressureValue;
        public string ModuleSN;
    }

    /// <summary>
    /// PSVTestHeader is a plain string list rather than a header struct, and LeakTestDatas is a
    /// single PSVTestData rather than a list.
    /// </summary>
    [System.Serializable]
    public struct PSVTestStruct
    {
        public PSVTestFileInfo PSVTestFileInfo;
        public System.Collections.Generic.List<string> PSVTestHeader;
        public PSVTestData LeakTestDatas;
        public System.Drawing.Image LeakTestImage;
    }




    /// <summary>
    /// UnKnown is 0, so a result that has not been set reads as neither Fail nor Pass.
    /// </summary>
    public enum PassState
    {
        UnKnown = 0,
        Fail = 1,
        Pass = 2,
    }



    /// <summary>
    /// Stores booleans IsPeel and IsStable beside numeric fields and checks nothing itself; a
    /// default instance has module type IPM, FilterMode FIRST_ORDER, false flags and all numbers
    /// zero.
    /// </summary>
    public struct PressureModelParam
    {
        public PressureModelType PressureModelType;
        public Selbera.Comm.Data.Common.OpenCloseState OpenCloseState;
        public Selbera.Domain.Unit PressureUnit;
        public Selbera.Comm.Data.Common.PressureType PressureType;
        public double Resolution;
        public double Frequency;
        public bool IsPeel;
        public double PeelValue;
        public int StableType;
        public bool IsStable;
        public double StableValue;
        public double StableTime;
        public FilterMode FilterMode;
        public double FirstFilterCoefficient;
        public double WindowSize;
    }

    /// <summary>
    /// PM620, PM600 and 压差模块 are aliases of ExtA (1), ExtB (2) and 差压 (3); each alias compares
    /// equal to its target, and ToString on such a value may return either name.
    /// </summary>
    [System.Serializable]
    public enum PressureModelType
    {
        IPM = 0,
        ExtA = 1,
        ExtB = 2,
        差压 = 3,
        ATM = 4,
        PM620 = ExtA, PM600 = ExtB, 压差模块 = 差压,
    }

    public struct PressureStruct
    {
        public Selbera.Domain.Mechanics.Pressure Pressure;
        public Selbera.Comm.Data.Common.PressureType PressureType;
    }

    /// <summary>
    /// The first five members take implicit values 0 to 4 and PressureAndAtmAndTemperature jumps to
    /// 0xFF, so a raw value from 5 to 254 names no member.
    /// </summary>
    [System.Serializable]
    public enum PressureStructType
    {
        PressureAndID,
        PressureAndName,
        PressureAndAtmAndID,
        PressureAndAtmAndName,
        PressureAndAtm,
        PressureAndAtmAndTemperature = 0xFF,
    }

    /// <summary>
    /// NUpNDown is 0 and NUp is 1 by declaration order, so swapping the two lines swaps their
    /// stored values.
    /// </summary>
    public enum ProcessMode
    {
        [EnumDescription("DPCEX_ProcessMode_RoundTrip")]
        NUpNDown,

        [EnumDescription("DPCEX_ProcessMode_OneWay")]
        NUp,
    }

    /// <summary>
    /// UnKnown is -1, so UnPulse is 0 and OnPulse 1; default(PulseStatus), and so the status of a
    /// fresh PulseStruct, reads as UnPulse, not UnKnown.
    /// </summary>
    [System.Serializable]
    public enum PulseStatus
    {
        UnKnown = -1,
        UnPulse,
        OnPulse
    }
    /// <summary>
    /// Amplitude and Frequency are typed quantities, while PulseValue is a bare double.
    /// </summary>
    public struct PulseStruct
    {
        public PulseStatus PulseStatus;
        public Selbera.Comm.Data.Common.PulseEdge PulseEdge;
        public Selbera.Domain.Electricity.Voltage Amplitude;
        public Selbera.Domain.Electricity.Frequency Frequency;
        public double PulseValue;
    }
    [global::ProtoBuf.ProtoContract()]
    public enum QuickTestTransformMethod
    {
        Linear = 0,
        Squareroot = 1,
    }

    /// <summary>
    /// Pairs an on/off State with an RTDConfigStruct of the same type that ChannelStruct also holds
    /// directly.
    /// </summary>
    public struct RTDConfig
    {
        public Selbera.Comm.Data.Common.OpenCloseState State;
        public RTDConfigStruct RTDConfigStruct;
    }

    /// <summary>
    /// A default instance selects sensor type ohm (0) and Range400 (0) with zero DecimalDigits.
    /// </summary>
    public struct RTDConfigStruct
    {
        public RTDSensorTypes RTDSensorTypes;
        public Selbera.Comm.Data.Common.OhmWires OhmWires;
        public OhmRanges OhmRanges;
        public Selbera.Domain.Unit RTDUnit;
        public int DecimalDigits;
    }

    public struct RTDMeasureResult
    {
        /// <summary>
        /// 记录当前测量的的传感器类型
        /// </summary>
        public MeasureItem MeasureItem;

        /// <summary>
        /// 原始测量出来的温度
        /// </summary>
        public Selbera.Domain.Thermology.Temperature TempValueAndUnit;
        /// <summary>
        /// Resistance is kept twice, as OhmValueAndUnit and OhmOriginalValueAndUnit, each with its
        /// own unit; nothing here relates the two.
        /// </summary>
        public Selbera.Comm.Data.Common.ValueAndUnit OhmValueAndUnit;
        public Selbera.Comm.Data.Common.ValueAndUnit OhmOriginalValueAndUnit;
    }

    /// <summary>
    /// ohm = 0 is the default; the sensor members carry explicit numbers 1 to 18, so a new sensor
    /// needs a new number to keep stored values meaning the same.
    /// </summary>
    [System.Serializable]
    public enum RTDSensorTypes
    {
        ohm = 0,
        Pt100_385 = 1,
        Pt10_385 = 2,
        Pt50_385 = 3,
        Pt200_385 = 4,
        Pt400_385 = 5,
        Pt500_385 = 6,
        Pt1000_385 = 7,
        Pt25_385 = 8,
        Pt100_3916 = 9,
        Pt100_3926 = 10,
        Pt100_391 = 11,
        Cu100_428 = 12,
        Cu50_428 = 13,
        Cu10_427 = 14,
        Ni100_617 = 15,
        Ni100_618 = 16,
        Ni120_672 = 17,
        Ni1000 = 18,
    }

    /// <summary>
    /// Limits, digits, decimals and unit id are all kept as strings.
    /// </summary>
    public struct Range
    {
        public string Lrv;
        public string Urv;
        public string Digits;
        public string Decimals;
        public string UnitId;
    }

    [System.Serializable]
    public enum RangeType
    {
        OriginalRange = 0,
        DisplayedRange = 1,
    }

    public enum ReadoutFormatType
    {
        Value = 0,
        Scale = 1,
    }

    /// <summary>
    /// Interval, total time and record count are strings, and nothing here checks that
    /// TotalRecordNum agrees with TotalTime and DataRecordInterval.
    /// </summary>
    [System.Serializable]
    public struct RecordConfig
    {
        public string DataRecordInterval;
        public string TotalTime;
        public string TotalRecordNum;
    }

    //电阻供电模式
    public enum ResistancePowerSupplyMode
    {
        /// <summary>设备内置电源，仪表内置电阻</summary> 
        [System.ComponentModel.Description("内部电源,内部电阻")]
        IPIR = 1,

        /// <summary>外部电源供电，外置电阻</summary> 
        [System.ComponentModel.Description("外部供电,外置电阻")]
        EPER = 0,
        /// <summary>未知模式</summary> 
        [System.ComponentModel.Description("未知")]
        Unknow = 4
    }
    /// <summary>
    /// Even ScaleEnable and XferFuncType are text; ScaleStruct holds fields of the same kinds as
    /// typed values.
    /// </summary>
    public struct Scale
    {
        public string ScaleEnable;
        public string XferFuncType;
        public string InputLrv;
        public string InputUrv;
        public string OutputDecimals;
        public string OutputLrv;
        public string OutputUnitName;
        public string OutputUrv;
    }

    /// <summary>
    /// A default instance has all four bounds zero, a zero-width span on both input and output
    /// sides, and zero DecimalDigits.
    /// </summary>
    public struct ScaleStruct
    {
        public Selbera.Comm.Data.Common.OpenCloseState ScaleStatus;
        public Selbera.Comm.Common.TransferFunction TransferFunction;
        public Double InputDown;
        public Double InputUpper;
        public Double OutputDown;
        public Double OutputUpper;
        public String OutputUnit;
        public int DecimalDigits;
    }

    //压力释放斜坡初始参数设置
    public struct SlopeParamStruct
    {
        /// <summary>
        /// SlopeDown and SlopeUpper share SlopeUnit; the four time fields carry no unit of their
        /// own.
        /// </summary>
        public double SlopeDown;
        public double SlopeUpper;
        public Selbera.Domain.Unit SlopeUnit;
        public double TimeUpper;
        public double TimeDown;
        public double TimeKeepDown;
        public double TimeKeepUpper;
        public int RepeaCount;
    }


    /// <summary>
    /// STOP is 0, so an unset status reads as STOP.
    /// </summary>
    [System.Serializable]
    public enum SlopeStatus
    {
        STOP = 0,
        PAUSE = 1,
        CONTINUE = 2,
    }

    /// <summary>
    /// Width and Height are strings, not ints.
    /// </summary>
    [System.Serializable]
    public struct SnapShotFileInfo
    {
        public string Guid;
        public string Name;
        public string Time;

        public string Width;
        public string Height;
    }

    /// <summary>
    /// SnapShotImage is a reference, so copies of the struct share one Image.
    /// </summary>
    [System.Serializable]
    public struct SnapShotStruct
    {
        public SnapShotFileInfo SnapShotFileInfo;
        public System.Drawing.Image SnapShotImage;
    }

    /// <summary>
    /// Numbering differs from MeasureItem after PRESSURE: here PULSE is 4 and HZ 5, there HART is 4
    /// and PULSE 5, so values cannot be cast from one enum to the other.
    /// </summary>
    [System.Serializable]
    public enum SourceItem
    {
        UnKnown = 0,
        RTD,
        TC,
        PRESSURE,
        PULSE,
        HZ,
        MA,
        MA24V,
        _75MV,
        _12V,
        R4H,
        R4K
    }

    /// <summary>
    /// Three output value/unit pairs; nothing here says how many are used for a given ChannelType,
    /// and unused pairs keep zero defaults.
    /// </summary>
    public struct SourceStruct
    {
        public ChannelType ChannelType;
        public SourceValueType ValueType;
        public double OutputValue1;
        public Selbera.Domain.Unit OutputUnit1;
        public double OutputValue2;
        public Selbera.Domain.Unit OutputUnit2;
        public double OutputValue3;
        public Selbera.Domain.Unit OutputUnit3;
    }

    public enum SourceValueType
    {
        TargetValue = 0,
        OrgValue = 1,
    }

    [global::ProtoBuf.ProtoContract()]
    public enum SubType
    {
        UNKNOWNSubType = 0,

        [global::ProtoBuf.ProtoEnum(Name = @"DIAL")]
        Dial = 1,

        [global::ProtoBuf.ProtoEnum(Name = @"DIGITAL")]
        Digital = 2,

        [global::ProtoBuf.ProtoEnum(Name = @"TRANSMITTER")]
        Transmitter = 3,

        [global::ProtoBuf.ProtoEnum(Name = @"SWITCH")]
        Switch = 4,

        [global::ProtoBuf.ProtoEnum(Name = @"FLOW")]
        Flow = 5,
    }
    /// <summary>
    /// Unknown is 2, after Off and On, so the default is Off, not Unknown.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum SwitchStatus
    {
        Off = 0,

        On = 1,

        Unknown = 2,
    }
    /// <summary>
    /// NC is 0 and the default; Unknown (2) carries no EnumDescription.
    /// </summary>
    [global::ProtoBuf.ProtoContract()]
    public enum SwitchType
    {
        [EnumDescription("DPCEX_SwitchType_NC")]
        NC = 0,

        [EnumDescription("DPCEX_SwitchType_NO")]
        NO = 1,

        Unknown = 2,
    }


    /// <summary>
    /// ErrorInfo is one string beside a separate ErrorCount, and nothing ties the count to the
    /// text; SystemTime is a DateTimeStruct, so its all-zero default is not a valid date.
    /// </summary>
    public struct SystemStruct
    {
        public Selbera.Comm.Data.Common.iVersion Version;
        public string ErrorInfo;
        public int ErrorCount;
        public string ProductSN;
        public string ProductModel;
        public DateTimeStruct SystemTime;
        public Selbera.Comm.Data.Common.OpenCloseState BacklightStatus;
        public int BacklightNumber;
        public int SleepNumber;
        public int PowerOffNumber;
    }


    /// <summary>
    /// Same pattern as RTDConfig: a State plus a TCConfigStruct of the same type that ChannelStruct
    /// also holds directly.
    /// </summary>
    public struct TCConfig
    {
        public Selbera.Comm.Data.Common.OpenCloseState State;
        public TCConfigStruct TCConfigStruct;
    }

    /// <summary>
    /// CJCValue is a bare double beside CJCType; a default instance has zero CJCValue and zero
    /// DecimalDigits.
    /// </summary>
    public struct TCConfigStruct
    {
        public TCSensorTypes TCSensorTypes;
        public Selbera.Domain.Unit TCUint;
        public int DecimalDigits;
        public Selbera.Comm.Data.Common.CJCType CJCType;
        public double CJCValue;
    }
}
