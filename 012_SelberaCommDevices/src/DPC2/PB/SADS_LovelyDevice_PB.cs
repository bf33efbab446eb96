/*
 * Describes a live-data snapshot message. It carries version and device ID, one LivedataChannel
 * slot per function, an atmosphere reading, power state, the active measure and source functions,
 * loop power, application mode and a lock flag. Each slot pairs an enabled flag with an
 * LDBaseChannel, whose concrete subclass protobuf-net restores from the ProtoInclude tags on that
 * base. No member here is marked required, so a slot left null is simply absent from the message.
 */
using Selbera.Comm.Core;
using Selbera.Comm.Devices.DPSEx;
using System;
using ProtoBuf;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.Instrument;

namespace Selbera.Comm.Devices.DPC2.PB
{
    /// <summary>
    /// 实时数据
    /// </summary>
    [ProtoContract]
    public class Livedata
    {
        [ProtoMember(1)]
        public string Version { get; set; }

        [ProtoMember(2)]
        public string DeviceID { get; set; }

        /// <summary>
        /// 电气测量通道
        /// </summary>
        [ProtoMember(3)]
        public LivedataChannel ElectricM { get; set; }

        /// <summary>
        /// 电气输出通道
        /// </summary>
        [ProtoMember(4)]
        public LivedataChannel ElectricS { get; set; }

        [ProtoMember(5)]
        public LivedataChannel ACM_Ch { get; set; }

        [ProtoMember(6)]
        public LivedataChannel TC_Temperature { get; set; }

        [ProtoMember(7)]
        public LivedataChannel RTD_Temperature { get; set; }

        [ProtoMember(8)]
        public LivedataChannel PressureExternalA { get; set; }

        [ProtoMember(9)]
        public LivedataChannel PressureExternalB { get; set; }

        [ProtoMember(10)]
        public LivedataChannel Pressure_Diff { get; set; }

        [ProtoMember(11)]
        public LDValue Atmosphere { get; set; }

        [ProtoMember(12)]
        public PowerInfoData PowInfo { get; set; }

        [ProtoMember(13)]
        public FunctionType MeasureType { get; set; }

        [ProtoMember(14)]
        public FunctionType SourceType { get; set; }

        [ProtoMember(15)]
        public bool IsLoopPowerEnabled { get; set; }

        [ProtoMember(16)]
        public ManagerMode AppMode { get; set; }

        [ProtoMember(17)]
        public bool Locked { get; set; }
    }

    /// <summary>
    /// 电源信息
    /// </summary>
    [ProtoContract]
    public class PowerInfoData
    {
        [ProtoMember(1)]
        public int Status { get; set; }

        /// <summary>
        /// A single byte, so the value is limited to 0 to 255.
        /// </summary>
        [ProtoMember(2)]
        public byte Value { get; set; }

        [ProtoMember(3)]
        public int IsCharging { get; set; }

        [ProtoMember(4)]
        public int AdapterOnline { get; set; }
    }

    /// <summary>
    /// 实时数据通道
    /// </summary>
    [ProtoContract]
    public class LivedataChannel
    {
        [ProtoMember(1)]
        public bool IsEnabled { get; set; }

        /// <summary>
        /// Declared as the base type, so reading type-specific fields needs a cast to the subclass
        /// that arrived on the wire.
        /// </summary>
        [ProtoMember(2)]
        public LDBaseChannel Data { get; set; }
    }
}
