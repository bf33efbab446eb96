using System;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// Unkown is 0 and the explicit values start new blocks at 10, 20, 30 and 40. Members in
    /// between follow on implicitly, for example PressureSensor is 6.
    /// </summary>
    public enum InstrumentCategory
    {
        /// <summary>
        /// 0-未知
        /// </summary>
        Unkown,

        /// <summary>
        /// 1-机械表盘压力表
        /// </summary>
        PressureDialGauge = 1,

        /// <summary>
        /// 2-数字压力表
        /// </summary>
        PressureDigitalGauge,

        /// <summary>
        /// 3-压力变送器
        /// </summary>
        PressureTransmitter,

        /// <summary>
        /// 4-压力开关
        /// </summary>
        PressureSwitch,

        /// <summary>
        /// 5-I/P
        /// </summary>
        IPConverter,
        /// <summary>
        /// 6-压力传感器
        /// </summary>
        PressureSensor,

        /// <summary>
        /// 10-回路显示仪
        /// </summary>
        LoopDisplayer = 10,
        /// <summary>
        /// 11- 信号隔离器
        /// </summary>
        SignalIsolator,
        /// <summary>
        /// 12- 回路变送器
        /// </summary>
        LoopTransmitter,
        /// <summary>
        /// 13- 限位开关
        /// </summary>
        LimitSwitch = 13,

        /// <summary>
        /// 20-温度指示仪
        /// </summary>
        TemperatureIndicator = 20,
        /// <summary>
        /// 21-温度变送器
        /// </summary>
        TemperatureTransmitter,
        /// <summary>
        /// 22-温度开关
        /// </summary>
        TemperatureSwitch,
        /// <summary>
        /// 23-温度开关带传感器
        /// </summary>
        TemperatureSwitchWithSensor,
        /// <summary>
        /// 24-温度变送器带传感器
        /// </summary>
        TemperatureTransmitterWithSensor,
        /// <summary>
        /// 25-温度指示仪带传感器
        /// </summary>
        TemperatureIndicatorWithSensor,

        /// <summary>
        /// 30-差压流量计
        /// </summary>
        DPFlowmeter = 30,
        /// <summary>
        /// 31-瞬时流量计
        /// </summary>
        InstantaneousFlowmeter,
        /// <summary>
        /// 32-流量积算仪
        /// </summary>
        FlowIntegrator,
        /// <summary>
        /// 33-涡街流量计
        /// </summary>
        VortexFlowmeter,

        /// <summary>
        /// 40-阀位计
        /// </summary>
        ValveOpeningMeter = 40,

        /// <summary>
        /// 组相关的设备种类
        /// </summary>
        Group = 100
    }

    /// <summary>
    /// 文档中项的接口定义
    /// </summary>
    public interface IDocumentItem
    {
        /// <summary>
        /// This is the item's identity, separate from ItemName and ItemSN.
        /// </summary>
        Guid ItemID { get; }
        string ItemName { get; }
        InstrumentCategory ItemCategory { get; }
        DateTime ItemCreationTime { get; }

        string ItemSN { get; }

        /// <summary>
        /// This counts child tasks and is kept separately from the count of child groups.
        /// </summary>
        int ItemChildTaskCount { get; }
        int ItemChildGroupCount { get; }

    }
}
