/*
 * Defines the protobuf-net message shapes for channel readings. LDBaseChannel is the polymorphic
 * root: its ProtoInclude tags, and those on LDEle_Channel and LDSensor_Channel, let a serialized
 * LDBaseChannel be read back as the right subclass, down to LDTC_Channel, LDHart_Channel, the
 * frequency and pulse channels, LDPressure_Channel and LDSwitch_Channel. Numeric readings travel
 * as LDValue, a value with its unit ID and decimal count. Every ProtoMember and ProtoInclude
 * number is part of the wire format, so changing one stops data written under the old number from
 * being read correctly.
 */
using System;
using ProtoBuf;
using System.Collections.Generic;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.Instrument;
using Selbera.Comm.HartProtocal;
using Selbera.Comm.Devices.DPSEx;

namespace Selbera.Comm.Devices.DPC2.PB
{
    /// <summary>
    /// Scaling settings carried inside an electrical channel. All members are optional, so false
    /// and zero values are left off the wire and read back as defaults.
    /// </summary>
    [ProtoContract]
    public class ScaleConfig
    {
        [ProtoMember(1)]
        public bool Enable { get; set; }

        /// <summary>
        /// The scaled range is carried as text, not as numbers.
        /// </summary>
        [ProtoMember(2)]
        public string ScaledRange { get; set; }

        [ProtoMember(3)]
        public int Decimals { get; set; }

        [ProtoMember(4)]
        public double RawValue { get; set; }

        [ProtoMember(5)]
        public string RawUnitName { get; set; }
    }

    [ProtoContract]
    public class LDValue
    {
        /// <summary>
        /// IsRequired makes protobuf-net write these three even when they hold zero, so a zero
        /// value is sent explicitly.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public double Value { get; set; }

        [ProtoMember(2, IsRequired = true)]
        public int UnitId { get; set; }

        [ProtoMember(3, IsRequired = true)]
        public int Value_Decimal { get; set; }

        /// <summary>
        /// Optional, so a zero here is left off the wire.
        /// </summary>
        [ProtoMember(4)]
        public int Digits { get; set; }
    }

    /// <summary>
    /// 基础通道信息
    /// </summary>
    [ProtoContract]
    [ProtoInclude(3, typeof(LDEle_Channel))]
    [ProtoInclude(4, typeof(LDSwitch_Channel))]
    [ProtoInclude(5, typeof(LDPressure_Channel))]
    public class LDBaseChannel
    {
        /// <summary>
        /// Field numbers in this message are shared with the ProtoInclude tags above. Numbers 1 and
        /// 2 are members and 3 to 5 select the subclass, so a new member needs a number outside 1
        /// to 5.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public FunctionType ChannelType { get; set; }
        [ProtoMember(2)]
        public bool Enable { get; set; }
    }

    /// <summary>
    /// 电气通道数据
    /// </summary>
    [ProtoContract]
    [ProtoInclude(6, typeof(LDSensor_Channel))]
    [ProtoInclude(11, typeof(LDHzMeasure_Channel))]  // 电气测量-频率
    [ProtoInclude(12, typeof(LDHzOutput_Channel))]  // 电气输出-频率
    [ProtoInclude(13, typeof(LDPulseOutput_Channel))]  // 电气输出-脉冲
    public class LDEle_Channel : LDBaseChannel
    {
        /// <summary>
        /// 测量范围量程-字符串
        /// </summary>
        [ProtoMember(1)]
        public string RangeText { get; set; }

        /// <summary>
        /// 工程值
        /// </summary>
        [ProtoMember(2)]
        public LDValue PV { get; set; }

        /// <summary>
        /// 测量是否超出量程
        /// </summary>
        [ProtoMember(3)]
        public int IsOverRange { get; set; }

        /// <summary>
        /// 当前测量值是否稳定
        /// </summary>
        [ProtoMember(4)]
        public bool IsStabled { get; set; }

        /// <summary>
        /// In this class, numbers 6 and 11 to 13 select subclasses, so the members skip 6 and stop
        /// at 10. A new member must take a number not already used, for example one above 13.
        /// </summary>
        [ProtoMember(5, IsRequired = true)]
        public bool IsSource { get; set; }

        /// <summary>
        /// Three optional on/off flags for scaling, filtering and statistics. The scaling details
        /// travel separately in ScaleCfg.
        /// </summary>
        [ProtoMember(7)]
        public bool ScaleEnable { get; set; }

        [ProtoMember(8)]
        public bool FilterEnable { get; set; }

        [ProtoMember(9)]
        public bool StatisticsEnable { get; set; }

        /// <summary>
        /// Optional nested message; when it is absent from the wire the property stays null after
        /// reading.
        /// </summary>
        [ProtoMember(10)]
        public ScaleConfig ScaleCfg { get; set; }
    }

    /// <summary>
    /// 带量程的通道信息
    /// </summary>
    [ProtoContract]
    [ProtoInclude(3, typeof(LDTC_Channel))]
    [ProtoInclude(4, typeof(LDHart_Channel))]
    public class LDSensor_Channel : LDEle_Channel
    {
        /// <summary>
        /// 量程 mA/mv/v 对应工程单位值与单位信息 
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public LDValue SV { get; set; }

        /// <summary>
        /// Numbers 3 and 4 in this class select LDTC_Channel and LDHart_Channel, so its own members
        /// use 1, 2 and 5.
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public bool IsSVVisible { get; set; }

        /// <summary>
        /// 压力刻度区间 LD Device
        /// </summary>
        [ProtoMember(5)]
        public string Graduation { get; set; }
    }

    /// <summary>
    /// TC测量对象
    /// </summary>
    [ProtoContract]
    public class LDTC_Channel : LDSensor_Channel
    {
        /// <summary>
        /// Field numbers restart at 1 in each subclass, because protobuf-net writes every
        /// subclass's fields in a message of their own.
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public CJCType CJCType { get; set; }

        [ProtoMember(2, IsRequired = true)]
        public LDValue CJCValue { get; set; }
    }

    /// <summary>
    /// Hart 测量对象
    /// </summary>
    [ProtoContract]
    public class LDHart_Channel : LDSensor_Channel
    {
        /// <summary>
        /// 通道当前是否已连接
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public bool IsConnected { get; set; }

        /// <summary>
        /// Hart设备类型
        /// </summary>
        [ProtoMember(2)]
        public string DevType { get; set; }

        /// <summary>
        /// Hart设备PV的工程单位名称
        /// </summary>
        [ProtoMember(3)]
        public string PVUnitName { get; set; }

        /// <summary>
        /// HART LD 版本特有 指示是否打开回路供电
        /// </summary>
        [ProtoMember(4)]
        public bool IsLoopPowerEnabled { get; set; }

        /// <summary>
        /// The loop current value, sent beside its own decimal count in LoopCurrent_Decimals.
        /// </summary>
        [ProtoMember(5)]
        public double LoopCurrent { get; set; }

        [ProtoMember(6)]
        public int LoopCurrent_Decimals { get; set; }
    }

    /// <summary>
    /// 压力测量通道信息
    /// </summary>
    [ProtoContract]
    public class LDPressure_Channel : LDBaseChannel
    {
        /// <summary>
        /// 测量范围量程-字符串
        /// </summary>
        [ProtoMember(1)]
        public string RangeText { get; set; }

        /// <summary>
        /// 工程值
        /// </summary>
        [ProtoMember(2)]
        public LDValue PV { get; set; }

        /// <summary>
        /// 测量是否超出量程
        /// </summary>
        [ProtoMember(3)]
        public int IsOverRange { get; set; }

        /// <summary>
        /// 当前测量值是否稳定
        /// </summary>
        [ProtoMember(4)]
        public bool IsStabled { get; set; }

        /// <summary>
        /// This class repeats the range, value, over-range and stable fields of LDEle_Channel under
        /// the same numbers 1 to 4. It derives straight from LDBaseChannel, though, so a type test
        /// for LDEle_Channel does not match pressure channels.
        /// </summary>
        [ProtoMember(5, IsRequired = true)]
        public string PVUintName { get; set; }

        /// <summary>
        /// 压力子类型
        /// </summary>
        [ProtoMember(6)]
        public PressureType PType { get; set; }

        [ProtoMember(7)]
        public bool TareEnable { get; set; }

        [ProtoMember(8)]
        public bool FilterEnable { get; set; }

        [ProtoMember(9)]
        public bool StatisticsEnable { get; set; }
    }

    /// <summary>
    /// 开关量通道的信息
    /// </summary>
    [ProtoContract]
    public class LDSwitch_Channel : LDBaseChannel
    {
        /// <summary>
        /// 当前状态
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public SwitchStatus Current_Status { get; set; }

        /// <summary>
        /// 开关状态值对象
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public List<LDSwitch_Value> SwitchValues { get; set; }
    }

    /// <summary>
    /// 电气测量 频率功能对象
    /// </summary>
    [ProtoContract]
    public class LDHzMeasure_Channel : LDEle_Channel
    {
        [ProtoMember(1)]
        public int isEM2 { get; set; }

        /// <summary>
        /// 占空比信息
        /// </summary>
        [ProtoMember(2)]
        public string DutyCycle { get; set; }
    }

    /// <summary>
    /// 电气输出Pulse
    /// </summary>
    [ProtoContract]
    public class LDPulseOutput_Channel : LDEle_Channel
    {
        [ProtoMember(1)]
        public int isES2 { get; set; }

        /// <summary>
        /// 幅度
        /// </summary>
        [ProtoMember(2)]
        public double Amplitude { get; set; }

        /// <summary>
        /// 频率
        /// </summary>
        [ProtoMember(3)]
        public double Frequency { get; set; }

        /// <summary>
        /// 波形类型
        /// </summary>
        [ProtoMember(4)]
        public ESWaveShape Wave { get; set; }

        /// <summary>
        /// 脉冲沿
        /// </summary>
        [ProtoMember(5)]
        public int IsRisingEdge { get; set; }
    }

    /// <summary>
    /// 电气输出-频率
    /// </summary>
    [ProtoContract]
    public class LDHzOutput_Channel : LDEle_Channel
    {
        [ProtoMember(1)]
        public int isES2 { get; set; }

        /// <summary>
        /// 占空比
        /// </summary>
        [ProtoMember(2)]
        public string DutyCycle { get; set; }

        /// <summary>
        /// Amplitude type and wave shape are enums, which protobuf-net writes as their integer
        /// codes.
        /// </summary>
        [ProtoMember(3)]
        public ESWaveShapeAmplitudeType AmpType { get; set; }

        [ProtoMember(4)]
        public ESWaveShape Wave { get; set; }

        /// <summary>
        /// Here Amplitude is number 5, while LDPulseOutput_Channel keeps its Amplitude at number 2.
        /// The two subclasses are encoded independently, so the numbers do not clash.
        /// </summary>
        [ProtoMember(5)]
        public double Amplitude { get; set; }
    }

    /// <summary>
    /// 用于承载开关量的开关值信息。
    /// </summary>
    [ProtoContract]
    public class LDSwitch_Value
    {
        /// <summary>
        /// 开关状态【开，关】
        /// </summary>
        [ProtoMember(1, IsRequired = true)]
        public SwitchStatus Status { get; set; }

        /// <summary>
        /// 当前状态对应的开关量
        /// </summary>
        [ProtoMember(2, IsRequired = true)]
        public double Value { get; set; }

        /// <summary>
        /// 当前单位 ID
        /// </summary>
        [ProtoMember(3, IsRequired = true)]
        public int UnitId { get; set; }

        /// <summary>
        /// Switch Value的小数点
        /// </summary>
        [ProtoMember(4, IsRequired = true)]
        public int Decimal { get; set; }
    }
}
