/*
 * Defines the protobuf-net message contracts that device data is encoded into and decoded from:
 * three live-data snapshot classes, the channel and value types they nest, and the records of a
 * quick test and of a process calibration run. The types hold no logic. A snapshot is a tree: a
 * top-level class points to LiveDataBase and to channel objects, each channel wraps BaseChannel
 * directly or through ElectricChannel, and readings end in TVar. The wire format rests only on the
 * ProtoMember numbers and member types, so a member must keep its number while stored or sent data
 * must stay readable. Every class implements IExtensible so that fields it does not declare are
 * kept across a decode and re-encode.
 */
using ProtoBuf;
using System.ComponentModel;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// 电源信息协议结构
    /// </summary>
    [ProtoContract]
    public class PowerInfoData : IExtensible
    {
        /// <summary>
        /// Holds any fields read from the wire whose numbers this class does not declare.
        /// protobuf-net writes them back on re-serialization, so a message laid out with extra
        /// fields survives a round trip through this class. It stays null until such a field
        /// arrives.
        /// </summary>
        private IExtension __pbn__extensionData;
        /// <summary>
        /// The explicit interface implementation keeps this plumbing off the public surface.
        /// Extensible.GetExtensionObject allocates the store on demand only when createIfMissing is
        /// true; otherwise it returns the current one, which may be null.
        /// </summary>
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// 充电状态
        /// </summary>
        [ProtoMember(1, Name = @"m_bIsCharging")]
        public bool mbIsCharging { get; set; }

        /// <summary>
        /// 剩余电量(%)
        /// </summary>
        [ProtoMember(2, Name = @"m_nPowerPercentage")]
        public uint mnPowerPercentage { get; set; }
    }

    #region LiveData
    /// <summary>
    /// 校验仪通道数据
    /// </summary>
    [ProtoContract(Name = @"LiveData_Calibrator")]
    public class LiveDataCalibrator : IExtensible
    {
        /// <summary>
        /// Each contract class carries its own unknown-field store, so unknown fields are kept per
        /// nested message rather than once for the whole snapshot.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Field 1 in all three live-data classes carries the common header with version, model,
        /// device ID and power. It is null after decoding when the sender omits it, so read it with
        /// a null check.
        /// </summary>
        [ProtoMember(1, Name = @"base")]
        public LiveDataBase Base { get; set; }

        /// <summary>
        /// Message-typed members have no initializer, so any channel that is not sent comes back
        /// null. Walking down to a reading, as in Electric.baseInfo.mcsPv.Value, needs a check at
        /// each level.
        /// </summary>
        [ProtoMember(2, Name = @"Electric")]
        public ElectricChannel Electric { get; set; }

        /// <summary>
        /// A switch reading sits behind two wrappers, Switch.baseEInfo.baseInfo, and the per-switch
        /// entries are in Switch.swDatas.
        /// </summary>
        [ProtoMember(3, Name = @"Switch")]
        public SwitchChannel Switch { get; set; }

        /// <summary>
        /// HartChannel uses ElectricChannel as its base, so its primary value is at
        /// Hart.baseEInfo.baseInfo.mcsPv, while the remaining fields sit on HartChannel itself.
        /// </summary>
        [ProtoMember(4, Name = @"Hart")]
        public HartChannel Hart { get; set; }

        /// <summary>
        /// The five pressure slots in this class share one PressureChannel type, and only the field
        /// number tells them apart.
        /// </summary>
        [ProtoMember(5, Name = @"PressureInternal")]
        public PressureChannel PressureInternal { get; set; }

        /// <summary>
        /// PressureExternalA is number 6 here but 8 in LiveDataDocumentor and LiveDataDataLogger.
        /// Numbers are per class, so a payload must be decoded with the live-data class it was
        /// encoded from, or readings land in the wrong slots.
        /// </summary>
        [ProtoMember(6, Name = @"PressureExternalA")]
        public PressureChannel PressureExternalA { get; set; }

        [ProtoMember(7, Name = @"PressureExternalB")]
        public PressureChannel PressureExternalB { get; set; }

        /// <summary>
        /// Name gives the schema name with an underscore while the property drops it. Renaming the
        /// C# property changes nothing on the wire; changing the number 8 would.
        /// </summary>
        [ProtoMember(8, Name = @"Pressure_Diff")]
        public PressureChannel PressureDiff { get; set; }

        /// <summary>
        /// Field 9 is the highest number in this class. A new channel needs an unused number, so
        /// that older readers put it into their extension store instead of misreading it.
        /// </summary>
        [ProtoMember(9, Name = @"Atmosphere")]
        public PressureChannel Atmosphere { get; set; }
    }

    /// <summary>
    /// 记录仪通道数据
    /// </summary>
    [ProtoContract(Name = @"LiveData_Documentor")]
    public class LiveDataDocumentor : IExtensible
    {
        /// <summary>
        /// Unknown fields decoded into a LiveDataDocumentor are kept here and written out again
        /// with the declared ones.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Fields 1 to 4 use the same numbers and types as in LiveDataCalibrator and
        /// LiveDataDataLogger. The header and the electric, switch and HART channels therefore
        /// decode the same way whichever of the three classes is used.
        /// </summary>
        [ProtoMember(1, Name = @"base")]
        public LiveDataBase Base { get; set; }

        [ProtoMember(2, Name = @"Electric")]
        public ElectricChannel Electric { get; set; }

        [ProtoMember(3, Name = @"Switch")]
        public SwitchChannel Switch { get; set; }

        [ProtoMember(4, Name = @"Hart")]
        public HartChannel Hart { get; set; }

        /// <summary>
        /// A second ElectricChannel at number 5. Nothing in the type distinguishes it from
        /// Electric, so the field number alone says which reading is which.
        /// </summary>
        [ProtoMember(5, Name = @"ElectricS")]
        public ElectricChannel ElectricS { get; set; }

        /// <summary>
        /// Both temperature channels use TempChannel, which adds a sensor type string and a
        /// cold-junction setting to BaseChannel.
        /// </summary>
        [ProtoMember(6, Name = @"TC_Temperature")]
        public TempChannel TCTemperature { get; set; }

        [ProtoMember(7, Name = @"RTD_Temperature")]
        public TempChannel RTDTemperature { get; set; }

        /// <summary>
        /// The pressure slots here start at 8 because numbers 5 to 7 go to ElectricS and the two
        /// temperatures, and this class has no PressureInternal.
        /// </summary>
        [ProtoMember(8, Name = @"PressureExternalA")]
        public PressureChannel PressureExternalA { get; set; }

        [ProtoMember(9, Name = @"PressureExternalB")]
        public PressureChannel PressureExternalB { get; set; }

        [ProtoMember(10, Name = @"Pressure_Diff")]
        public PressureChannel PressureDiff { get; set; }

        [ProtoMember(11, Name = @"Atmosphere")]
        public PressureChannel Atmosphere { get; set; }
    }

    /// <summary>
    /// 数据采集仪通道数据
    /// </summary>
    [ProtoContract(Name = @"LiveData_DataLogger")]
    public class LiveDataDataLogger : IExtensible
    {
        /// <summary>
        /// Extension store for LiveDataDataLogger; fields it does not declare are held here rather
        /// than dropped.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Shares numbers 1 to 4 with the other live-data classes. From number 5 on, the meanings
        /// differ from both of them.
        /// </summary>
        [ProtoMember(1, Name = @"base")]
        public LiveDataBase Base { get; set; }

        [ProtoMember(2, Name = @"Electric")]
        public ElectricChannel Electric { get; set; }

        [ProtoMember(3, Name = @"Switch")]
        public SwitchChannel Switch { get; set; }

        [ProtoMember(4, Name = @"Hart")]
        public HartChannel Hart { get; set; }

        /// <summary>
        /// RTD1 and RTD2 are both TempChannel at numbers 5 and 6, which LiveDataDocumentor uses for
        /// ElectricS and TC_Temperature.
        /// </summary>
        [ProtoMember(5, Name = @"RTD1_Temperature")]
        public TempChannel RTD1Temperature { get; set; }

        [ProtoMember(6, Name = @"RTD2_Temperature")]
        public TempChannel RTD2Temperature { get; set; }

        /// <summary>
        /// PressureInternal is number 7 here but 5 in LiveDataCalibrator, so the internal sensor
        /// has no shared field number across the live-data classes.
        /// </summary>
        [ProtoMember(7, Name = @"PressureInternal")]
        public PressureChannel PressureInternal { get; set; }

        [ProtoMember(8, Name = @"PressureExternalA")]
        public PressureChannel PressureExternalA { get; set; }

        [ProtoMember(9, Name = @"PressureExternalB")]
        public PressureChannel PressureExternalB { get; set; }

        [ProtoMember(10, Name = @"Pressure_Diff")]
        public PressureChannel PressureDiff { get; set; }

        [ProtoMember(11, Name = @"Atmosphere")]
        public PressureChannel Atmosphere { get; set; }

        /// <summary>
        /// This is the only plain scalar at the top level of any live-data class. A bool is encoded
        /// as a varint of 0 or 1, and protobuf-net by default omits false, so an absent field 12
        /// decodes as false.
        /// </summary>
        [ProtoMember(12, Name = @"m_bIsRecording")]
        public bool mbIsRecording { get; set; }
    }
    #endregion

    #region LiveData Struct
    /// <summary>
    /// 实时数据基类
    /// </summary>
    [ProtoContract]
    public class LiveDataBase : IExtensible
    {
        /// <summary>
        /// Extension store for the header message. Header fields this class does not declare land
        /// here.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// 数据版本
        /// </summary>
        [ProtoMember(1, Name = @"m_nVersion")]
        public uint mnVersion { get; set; }

        /// <summary>
        /// 设备型号
        /// </summary>
        [ProtoMember(2, Name = @"m_strModel")]
        [DefaultValue("")]
        public string mstrModel { get; set; } = "";

        /// <summary>
        /// 设备ID
        /// </summary>
        [ProtoMember(3, Name = @"m_strDeviceID")]
        [DefaultValue("")]
        public string mstrDeviceID { get; set; } = "";

        /// <summary>
        /// 电源数据
        /// </summary>
        [ProtoMember(4, Name = @"m_csPowerData")]
        public PowerInfoData mcsPowerData { get; set; }
    }

    /// <summary>
    /// 开关值结构
    /// </summary>
    [ProtoContract]
    public class SwitchValue : IExtensible
    {
        /// <summary>
        /// Extension store for one switch entry; SwitchChannel keeps a list of these entries.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// 开关状态
        /// </summary>
        [ProtoMember(1, Name = @"status")]
        public SwitchStatus Status { get; set; }

        /// <summary>
        /// 开关值
        /// </summary>
        [ProtoMember(2, Name = @"value")]
        public TVar Value { get; set; }
    }

    /// <summary>
    /// 实时数据通道基类
    /// </summary>
    [ProtoContract]
    public class BaseChannel : IExtensible
    {
        /// <summary>
        /// BaseChannel is where every channel's reading ends: mcsPv is the primary value, and
        /// Value2 and Value3 each travel as a flag plus a separate TVar. A reader should check both
        /// the flag and the TVar for null, since the TVar members have no initializer.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// 通道ID
        /// </summary>
        [ProtoMember(1, Name = @"m_emChannelID")]
        public ChannelID memChannelID { get; set; }

        /// <summary>
        /// 是否在线
        /// </summary>
        [ProtoMember(2, Name = @"m_bIsOnline")]
        public bool mbIsOnline { get; set; }

        /// <summary>
        /// 是否显示
        /// </summary>
        [ProtoMember(3, Name = @"m_bIsVisible")]
        public bool mbIsVisible { get; set; }

        /// <summary>
        /// 范围文本
        /// </summary>
        [ProtoMember(4, Name = @"m_strRangeText")]
        [DefaultValue("")]
        public string mstrRangeText { get; set; } = "";

        /// <summary>
        /// Pv值数据结构
        /// </summary>
        [ProtoMember(5, Name = @"m_csPv")]
        public TVar mcsPv { get; set; }

        /// <summary>
        /// 是否超出量程
        /// </summary>
        [ProtoMember(6, Name = @"m_bIsOverRange")]
        public bool mbIsOverRange { get; set; }

        /// <summary>
        /// 是否作为输出
        /// </summary>
        [ProtoMember(7, Name = @"m_bIsSource")]
        public bool mbIsSource { get; set; }

        /// <summary>
        /// 是否存在Value2数据
        /// </summary>
        [ProtoMember(8, Name = @"m_bIsHasValue2")]
        public bool mbIsHasValue2 { get; set; }

        /// <summary>
        /// 是否存在Value3数据
        /// </summary>
        [ProtoMember(9, Name = @"m_bIsHasValue3")]
        public bool mbIsHasValue3 { get; set; }

        /// <summary>
        /// Value2数据结构
        /// </summary>
        [ProtoMember(10, Name = @"m_csValue2Var")]
        public TVar mcsValue2Var { get; set; }

        /// <summary>
        /// Value3数据结构
        /// </summary>
        [ProtoMember(11, Name = @"m_csValue3Var")]
        public TVar mcsValue3Var { get; set; }
    }

    /// <summary>
    /// 电信号通道
    /// </summary>
    [ProtoContract(Name = @"Electric_Channel")]
    public class ElectricChannel : IExtensible
    {
        /// <summary>
        /// ElectricChannel only wraps a BaseChannel. HartChannel and SwitchChannel wrap it in turn,
        /// which gives readers of those channels two levels to step through.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// No Name is given, so the schema name follows the property. Number 1 also holds the base
        /// in TempChannel and PressureChannel.
        /// </summary>
        [ProtoMember(1)]
        public BaseChannel baseInfo { get; set; }
    }

    /// <summary>
    /// 温度信号通道
    /// </summary>
    [ProtoContract(Name = @"Temp_Channel")]
    public class TempChannel : IExtensible
    {
        /// <summary>
        /// Extension store for a temperature channel.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// The temperature reading is in baseInfo.mcsPv. sensorType below defaults to "" through
        /// both its initializer and DefaultValue; protobuf-net does not write a value equal to
        /// DefaultValue, so an empty sensorType is never sent and an absent one still reads back as
        /// "" rather than null.
        /// </summary>
        [ProtoMember(1)]
        public BaseChannel baseInfo { get; set; }

        /// <summary>
        /// 传感器类型
        /// </summary>
        [ProtoMember(2)]
        [DefaultValue("")]
        public string sensorType { get; set; } = "";

        /// <summary>
        /// 冷端补偿类型
        /// </summary>
        [ProtoMember(3)]
        public ColdType CJCType { get; set; }
    }

    /// <summary>
    /// HART信号通道
    /// </summary>
    [ProtoContract(Name = @"Hart_Channel")]
    public class HartChannel : IExtensible
    {
        /// <summary>
        /// In HartChannel, loopCurrent is a double and goes on the wire as 8 fixed bytes. Its
        /// display precision is sent separately in loopCurrentDecimals rather than derived from the
        /// value.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Unlike TempChannel and PressureChannel, the member at number 1 here is an
        /// ElectricChannel, not a BaseChannel, so the channel classes cannot be decoded as one
        /// another.
        /// </summary>
        [ProtoMember(1)]
        public ElectricChannel baseEInfo { get; set; }

        /// <summary>
        /// 是否连接
        /// </summary>
        [ProtoMember(2)]
        public bool isConnected { get; set; }

        /// <summary>
        /// 设备类型
        /// </summary>
        [ProtoMember(3)]
        [DefaultValue("")]
        public string devType { get; set; } = "";

        /// <summary>
        /// PV单位名
        /// </summary>
        [ProtoMember(4)]
        [DefaultValue("")]
        public string pVUnitName { get; set; } = "";

        /// <summary>
        /// 环路电源是否启用
        /// </summary>
        [ProtoMember(5)]
        public bool isLoopPowerEnabled { get; set; }

        /// <summary>
        /// 环路电流
        /// </summary>
        [ProtoMember(6)]
        public double loopCurrent { get; set; }

        /// <summary>
        /// 环路电流小数点位数
        /// </summary>
        [ProtoMember(7, Name = @"loopCurrent_Decimals")]
        public uint loopCurrentDecimals { get; set; }
    }

    /// <summary>
    /// 压力信号通道
    /// </summary>
    [ProtoContract(Name = @"Pressure_Channel")]
    public class PressureChannel : IExtensible
    {
        /// <summary>
        /// Extension store for a pressure channel.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// The pressure reading is in baseInfo.mcsPv. pType at number 2 and the stability flag at
        /// number 3 exist only on this channel type.
        /// </summary>
        [ProtoMember(1)]
        public BaseChannel baseInfo { get; set; }

        /// <summary>
        /// pType has no summary; it uses the same PressureType type that ModuleInfo carries for a
        /// pressure module.
        /// </summary>
        [ProtoMember(2)]
        public PressureType pType { get; set; }

        /// <summary>
        /// 是否稳定
        /// </summary>
        [ProtoMember(3, Name = @"m_bIsStabled")]
        public bool mbIsStabled { get; set; }
    }

    /// <summary>
    /// 开关量信号通道
    /// </summary>
    [ProtoContract(Name = @"Switch_Channel")]
    public class SwitchChannel : IExtensible
    {
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Wraps ElectricChannel like HartChannel does. swDatas is get-only and initialized, so it
        /// is never null. protobuf-net appends decoded entries to it, so decoding into an object
        /// that already holds entries adds to them rather than replacing them.
        /// </summary>
        [ProtoMember(1)]
        public ElectricChannel baseEInfo { get; set; }

        /// <summary>
        /// 当前开关状态
        /// </summary>
        [ProtoMember(2, Name = @"current_Status")]
        public SwitchStatus currentStatus { get; set; }

        /// <summary>
        /// 开关值列表
        /// </summary>
        [ProtoMember(3, Name = @"sw_Datas")]
        public List<SwitchValue> swDatas { get; } = new List<SwitchValue>();
    }
    #endregion

    #region LiveData共用结构
    /// <summary>
    /// 数值对象
    /// </summary>
    [ProtoContract]
    public class TVar : IExtensible
    {
        /// <summary>
        /// TVar is the leaf of every reading: a double value plus unit ID, unit name, decimals and
        /// digits. Value takes 8 fixed bytes and each uint takes a varint; for example, Decimals 3
        /// needs one byte after its tag.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// 值
        /// </summary>
        [ProtoMember(1)]
        public double Value { get; set; }

        /// <summary>
        /// 单位ID
        /// </summary>
        [ProtoMember(2)]
        public uint UintID { get; set; }

        /// <summary>
        /// 单位名称
        /// </summary>
        [ProtoMember(3)]
        [DefaultValue("")]
        public string UnitName { get; set; } = "";

        /// <summary>
        /// 小数点位数
        /// </summary>
        [ProtoMember(4)]
        public uint Decimals { get; set; }

        /// <summary>
        /// 位数
        /// </summary>
        [ProtoMember(5)]
        public uint Digits { get; set; }
    }
    #endregion

    #region QuickTest

    /// <summary>
    /// 快速测试设置
    /// </summary>
    [ProtoContract]
    public class QuickTestSetting : IExtensible
    {
        /// <summary>
        /// QuickTestSetting holds the parameters of a quick test. InputRange and OutputRange are
        /// TRange messages that stay null when absent. SetPointUnit is a signed int, so a negative
        /// value takes ten bytes as a varint, while PressType is unsigned.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// 测试类型
        /// </summary>
        [ProtoMember(1)]
        public InstrumentCategory TestType { get; set; }

        /// <summary>
        /// 输出类型
        /// </summary>
        [ProtoMember(2)]
        public TestOutputType OutputType { get; set; }

        /// <summary>
        /// 输入模块SN
        /// </summary>
        [ProtoMember(3)]
        [DefaultValue("")]
        public string InputModuleSN { get; set; } = "";

        /// <summary>
        /// 输入量程
        /// </summary>
        [ProtoMember(4)]
        public TRange InputRange { get; set; }

        /// <summary>
        /// 输出量程
        /// </summary>
        [ProtoMember(5)]
        public TRange OutputRange { get; set; }

        /// <summary>
        /// 转换方法
        /// </summary>
        [ProtoMember(6)]
        public QuickTestTransformMethod TransformMethod { get; set; }

        /// <summary>
        /// 设置精度
        /// </summary>
        [ProtoMember(7)]
        public double Accuracy { get; set; }

        /// <summary>
        /// 报警类型
        /// </summary>
        [ProtoMember(8)]
        public bool ActionType { get; set; }

        /// <summary>
        /// 设定值
        /// </summary>
        [ProtoMember(9)]
        public double SetPoint { get; set; }

        /// <summary>
        /// 设定值单位
        /// </summary>
        [ProtoMember(10)]
        public int SetPointUnit { get; set; }

        /// <summary>
        /// 当前压力类型
        /// </summary>
        [ProtoMember(11)]
        public uint PressType { get; set; }

    }

    /// <summary>
    /// 快速测试保存信息
    /// </summary>
    [ProtoContract]
    public class QuickTestSaveInfo : IExtensible
    {
        /// <summary>
        /// Extension store for save metadata. Date and Time are plain strings, and this class
        /// applies no format to them.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// 名称
        /// </summary>
        [ProtoMember(1)]
        [DefaultValue("")]
        public string Name { get; set; } = "";

        /// <summary>
        /// 操作员
        /// </summary>
        [ProtoMember(2)]
        [DefaultValue("")]
        public string Operator { get; set; } = "";

        /// <summary>
        /// 日期
        /// </summary>
        [ProtoMember(3)]
        [DefaultValue("")]
        public string Date { get; set; } = "";

        /// <summary>
        /// 时间
        /// </summary>
        [ProtoMember(4)]
        [DefaultValue("")]
        public string Time { get; set; } = "";

        /// <summary>
        /// 备注信息
        /// </summary>
        [ProtoMember(5)]
        [DefaultValue("")]
        public string Note { get; set; } = "";

    }

    /// <summary>
    /// 快速测试数据项
    /// </summary>
    [ProtoContract]
    public class QuickTestDataItem : IExtensible
    {
        /// <summary>
        /// Each item is one input/output pair of doubles. When both are written, an item takes 18
        /// bytes: a one-byte tag plus eight bytes, twice.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// 输入值
        /// </summary>
        [ProtoMember(1)]
        public double Input { get; set; }

        /// <summary>
        /// 输出值
        /// </summary>
        [ProtoMember(2)]
        public double Output { get; set; }

    }

    /// <summary>
    /// 快速测试数据
    /// </summary>
    [ProtoContract]
    public class QuickTestData : IExtensible
    {
        /// <summary>
        /// Declaration order does not set wire order. DataLists is declared before Setting, but
        /// protobuf-net writes fields in number order: SaveInfo (1), Setting (2), then DataList
        /// (3). DataLists starts empty and is get-only, and decoded items are appended to it.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// 信息
        /// </summary>
        [ProtoMember(1)]
        public QuickTestSaveInfo SaveInfo { get; set; }

        /// <summary>
        /// 数据列表
        /// </summary>
        [ProtoMember(3, Name = @"DataList")]
        public List<QuickTestDataItem> DataLists { get; } = new List<QuickTestDataItem>();

        /// <summary>
        /// 设置
        /// </summary>
        [ProtoMember(2)]
        public QuickTestSetting Setting { get; set; }

    }
    #endregion

    #region ProcessCalibration

    /// <summary>
    /// 过程校准数据
    /// </summary>
    [ProtoContract()]
    public class RunInfo : IExtensible
    {
        /// <summary>
        /// Lists is an array with no initializer, so it is null when no points are sent. IsPacked
        /// writes all points as one length-prefixed block of 4-byte floats. For example, five
        /// points give one tag byte, one length byte of 20, then 20 bytes.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// 循环次数
        /// </summary>
        [ProtoMember(1)]
        public uint calibrationNum { get; set; }

        /// <summary>
        /// 当前为第几次循环
        /// </summary>
        [ProtoMember(2)]
        public uint loopNum { get; set; }

        /// <summary>
        /// 扫描时间
        /// </summary>
        [ProtoMember(3, Name = @"time")]
        public uint Time { get; set; }

        /// <summary>
        /// 压力开始读取时间长度
        /// </summary>
        [ProtoMember(4)]
        public uint slopeTime { get; set; }

        /// <summary>
        /// 过程校准模式
        /// </summary>
        [ProtoMember(5, Name = @"mode")]
        public LoopMode Mode { get; set; }

        /// <summary>
        /// 校准点
        /// </summary>
        [ProtoMember(6, Name = @"list", IsPacked = true)]
        public float[] Lists { get; set; }

    }

    /// <summary>
    /// 过程校准测试点数据
    /// </summary>
    [ProtoContract]
    public class TPoint : IExtensible
    {
        /// <summary>
        /// A test point stores single-precision input and output, unlike the doubles in
        /// QuickTestDataItem, so values keep only about seven significant digits. isSkiped is left
        /// off the wire when false.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// 输入
        /// </summary>
        [ProtoMember(1, Name = @"input")]
        public float Input { get; set; }

        /// <summary>
        /// 输出
        /// </summary>
        [ProtoMember(2, Name = @"output")]
        public float Output { get; set; }

        /// <summary>
        /// 跳过
        /// </summary>
        [ProtoMember(3)]
        public bool isSkiped { get; set; }
    }

    /// <summary>
    /// 过程校准测试点集
    /// </summary>
    [ProtoContract]
    public class TProcessPoints : IExtensible
    {
        /// <summary>
        /// Up and down points are two separate repeated fields, so the two lists need not have the
        /// same length. Both start empty and are never null.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// UP
        /// </summary>
        [ProtoMember(1, Name = @"up")]
        public List<TPoint> Ups { get; } = new List<TPoint>();

        /// <summary>
        /// DOWN
        /// </summary>
        [ProtoMember(2, Name = @"down")]
        public List<TPoint> Downs { get; } = new List<TPoint>();

    }

    /// <summary>
    /// 用户输入数据
    /// </summary>
    [ProtoContract]
    public class UserMsg : IExtensible
    {
        /// <summary>
        /// UserMsg carries the name, date and time strings with the same "" defaults as
        /// QuickTestSaveInfo, plus temperature and humidity as floats.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// 用户名
        /// </summary>
        [ProtoMember(1, Name = @"name")]
        [DefaultValue("")]
        public string Name { get; set; } = "";

        /// <summary>
        /// 日期
        /// </summary>
        [ProtoMember(2, Name = @"date")]
        [DefaultValue("")]
        public string Date { get; set; } = "";

        /// <summary>
        /// 时间
        /// </summary>
        [ProtoMember(3, Name = @"time")]
        [DefaultValue("")]
        public string Time { get; set; } = "";

        /// <summary>
        /// 额定温度
        /// </summary>
        [ProtoMember(4, Name = @"temperature")]
        public float Temperature { get; set; }

        /// <summary>
        /// 额定湿度
        /// </summary>
        [ProtoMember(5, Name = @"humidity")]
        public float Humidity { get; set; }

    }

    /// <summary>
    /// 过程校准模块数据
    /// </summary>
    [ProtoContract]
    public class ModuleInfo : IExtensible
    {
        /// <summary>
        /// ModuleInfo describes one pressure module, and Result keeps a list of these. Range is a
        /// TRange message and is null if not sent, while the string members fall back to "".
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// SN
        /// </summary>
        [ProtoMember(1, Name = @"sn")]
        [DefaultValue("")]
        public string Sn { get; set; } = "";

        /// <summary>
        /// 范围
        /// </summary>
        [ProtoMember(2, Name = @"range")]
        public TRange Range { get; set; }

        /// <summary>
        /// 压力类型
        /// </summary>
        [ProtoMember(3)]
        public PressureType pType { get; set; }

        /// <summary>
        /// 生产日期
        /// </summary>
        [ProtoMember(4)]
        [DefaultValue("")]
        public string productionDate { get; set; } = "";

        /// <summary>
        /// 固件版本
        /// </summary>
        [ProtoMember(5)]
        [DefaultValue("")]
        public string firmwareVersion { get; set; } = "";
    }

    /// <summary>
    /// 数据结果集
    /// </summary>
    [ProtoContract]
    public class Result : IExtensible
    {
        /// <summary>
        /// Result is the top-level calibration record. It holds the run setup, the point sets in
        /// Datas, the user entries, the input and output decimals, and the module list. Datas and
        /// pressureModuleInfoes are get-only lists that are never null.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// 设置参数
        /// </summary>
        [ProtoMember(1)]
        public RunInfo runInfo { get; set; }

        /// <summary>
        /// 数据集
        /// </summary>
        [ProtoMember(2, Name = @"data")]
        public List<TProcessPoints> Datas { get; } = new List<TProcessPoints>();

        /// <summary>
        /// 用户输入
        /// </summary>
        [ProtoMember(3)]
        public UserMsg userMsg { get; set; }

        /// <summary>
        /// 输入小数位数
        /// </summary>
        [ProtoMember(4)]
        public uint inputDecimals { get; set; }

        /// <summary>
        /// 输出小数位数
        /// </summary>
        [ProtoMember(5)]
        public uint outputDecimals { get; set; }

        /// <summary>
        /// 压力模块信息列表
        /// </summary>
        [ProtoMember(6, Name = @"pressureModuleInfo")]
        public List<ModuleInfo> pressureModuleInfoes { get; } = new List<ModuleInfo>();
    }

    /// <summary>
    /// 误差
    /// </summary>
    [ProtoContract]
    public class Tolerance : IExtensible
    {
        /// <summary>
        /// Tolerance carries two error specifications side by side, each an ErrorType with its
        /// decimals and value. Count, Decimals and Decimals2 are signed ints, so a negative value
        /// would take ten bytes as a varint.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// 小数位数
        /// </summary>
        [ProtoMember(1)]
        public int Count { get; set; }

        /// <summary>
        /// 错误类型
        /// </summary>
        [ProtoMember(2)]
        public ErrorType ErrorType { get; set; }

        /// <summary>
        /// 小数点位数
        /// </summary>
        [ProtoMember(3)]
        public int Decimals { get; set; }

        /// <summary>
        /// 误差值
        /// </summary>
        [ProtoMember(4, Name = @"value")]
        public double Value { get; set; }

        /// <summary>
        /// 误差类型2
        /// </summary>
        [ProtoMember(5)]
        public ErrorType ErrorType2 { get; set; }

        /// <summary>
        /// 小数位数2
        /// </summary>
        [ProtoMember(6)]
        public int Decimals2 { get; set; }

        /// <summary>
        /// 误差值2
        /// </summary>
        [ProtoMember(7, Name = @"value2")]
        public double Value2 { get; set; }

    }

    /// <summary>
    /// 百分比误差
    /// </summary>
    [ProtoContract]
    public class SegmentError : IExtensible
    {
        /// <summary>
        /// SegmentError pairs a Tolerance with the float bounds FLower and FUpper. Its Tolerance is
        /// null when not sent.
        /// </summary>
        private IExtension __pbn__extensionData;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
            => Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// FLower
        /// </summary>
        [ProtoMember(1)]
        public float FLower { get; set; }

        /// <summary>
        /// FUpper
        /// </summary>
        [ProtoMember(2)]
        public float FUpper { get; set; }

        /// <summary>
        /// Tolerance
        /// </summary>
        [ProtoMember(3)]
        public Tolerance Tolerance { get; set; }

    }

    #endregion
}
