/*
 * Declares shared enumerations and one small value struct that describe a device's connection,
 * pressure modules, firmware features, electrical calibration items, model, pressure control mode,
 * cold-end compensation and power source. Most are plain numbered codes. Several give their zero
 * member a specific meaning, so a field left at its default reads as that member rather than as
 * unknown.
 */
using System;
using Selbera.Comm.Data.Common;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX
{
    #region 枚举类型
    /// <summary>
    /// 连接状态
    /// </summary>
    public enum ConnectState
    {
        NotOnline = 0,
        Online = 1
    }

    /// <summary>
    /// 压力模块类型
    /// </summary>
    [Serializable]
    public enum PressureModel
    {
        /// <summary>
        /// The same module names carry different numbers here and in OnLinePressureModelType
        /// (InterHighPressure is 2 here but 1 there). Casting the integer between the two enums
        /// therefore selects a different module, and only a match by name keeps the same module.
        /// </summary>
        AllPressure = 0,            //全压力模块
        ControllerModule = 1,       // 控制器压力
        InterHighPressure = 2,      // 内部高压
        InterLowPressure = 3,       // 内部低压
        ExternalAPressure = 4,      // 外部a压力
        ExternalBPressure = 5,      // 外部b压力
        PositivePressure = 6,       // 正压压力
        NegativePressure = 7,       // 负压压力
        AtmosPressure = 8           // 大气压力

    }

    /// <summary>
    /// 在线压力模块类型
    /// </summary>
    public enum OnLinePressureModelType
    {
        AllPressure = 0,            //全压力模块
        InterHighPressure = 1,      // 内部高压
        InterLowPressure = 2,       // 内部低压
        ExternalAPressure = 3,      // 外部a压力
        ExternalBPressure = 4,      // 外部b压力
        PositivePressure = 5
    }

    /// <summary>
    /// 功能选项(仪器固件联动用)
    /// </summary>
    [Serializable]
    public enum FunctionType
    {
        ALL = 0,
        HART = 1,
        TASK = 2,
        DATALogging = 3,
        WLAN = 4,
        BLE = 5
    }

    /// <summary>
    /// 任务状态(常态)
    /// </summary>
    [Serializable]
    public enum TaskState
    {
        /// <summary>
        /// TRUE is 0, so an unset TaskState field reads as TRUE, and casting to int gives the
        /// opposite of the usual false-is-zero numbering.
        /// </summary>
        TRUE = 0,
        FALSE = 1
    }

    /// <summary>
    /// 电测量项枚举（验证用）
    /// </summary>
    [Serializable]
    public enum ElectricalCalItem_Measure
    {
        #region Ma
        _M_30mA = 0,
        #endregion

        #region 电压
        _M_75mV = 1,
        _M_30V = 2,
        #endregion

        #region 电阻
        _M_400OHMTwoLines = 3,
        _M_400OHMThreeLines = 4,
        _M_400OHMFourLines = 5,
        _M_4000OHMTwoLines = 6,
        _M_4000OHMThreeLines = 7,
        _M_4000OHMFourLines = 8,
        #endregion

        #region TC
        _M_CoolEnd = 9,
        #endregion

        #region Hz
        _M_Hz = 10
        #endregion
    }

    /// <summary>
    /// 信号源项目
    /// </summary>
    [Serializable]
    public enum ElectricalCalItem_Source
    {
        #region Ma
        _S_22mA = 0,
        #endregion

        #region 电压
        _S_75mV = 1,
        _S_12V = 2,
        #endregion

        #region 输出电阻
        _S_400OHM = 3,
        _S_4000OHM = 4,
        #endregion

        #region Hz
        _S_Hz = 5,
        #endregion

        #region 对称
        _OHM_Symmetry = 6
        #endregion   
    }

    /// <summary>
    /// 仪器型号
    /// </summary>
    [Serializable]
    public enum DeviceModel
    {
        PRESSURE_CAL = 0,//无过程功能
        PRESSURE_DOC = 1,
        PROCESS_CAL = 2,
        /// <summary>
        /// UnKnown is the last value rather than zero, so a default-initialised DeviceModel holds
        /// PRESSURE_CAL, not UnKnown.
        /// </summary>
        UnKnown = 3
    }

    /// <summary>
    /// 仪器所测量值压力控制模式
    /// </summary>
    [Serializable]
    public enum DevicePressureControlMode
    {
        /// <summary>
        /// UnKnown is -1, so a default-initialised field holds VENT (0). An unknown mode exists
        /// only where UnKnown is assigned explicitly.
        /// </summary>
        UnKnown = -1,
        VENT = 0,
        MEASURE = 1,
        CONTROL = 2,
        EXHAUST = 3
    }
    /// <summary>
    /// 通道冷端补偿模式
    /// </summary>
    [Serializable]
    public enum CoolEndCompensate
    {
        Auto = 0,
        Fix = 1
    }
    #endregion

    /// <summary>
    /// 通道多个值的结构体
    /// </summary>
    [Serializable]
    public struct ChannelValue
    {
        /// <summary>
        /// 第一个值
        /// </summary>
        public ValueAndUnit FirstValueAndUnit;

        /// <summary>
        /// 第二个值
        /// </summary>
        public ValueAndUnit SecondValueAndUnit;

        /// <summary>
        /// 第三个值
        /// </summary>
        public ValueAndUnit ThirdValueAndUnit;
    }

    public enum PowerType
    {
        Adapter = 0,
        Battery = 1
    }
}
