using System;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPCEX
{
    #region Measure

    #region 枚举类型
    /// <summary>
    /// 测量通道(给枚举加上了顺序索引，便于按该顺序操作)
    /// </summary>
    public enum MeasureType
    {
        /// <summary>
        /// The values give the order channels are handled in, so inserting a member or renumbering
        /// changes that order.
        /// </summary>
        EM_V = 0,
        EM_mV = 1,
        EM_mA = 2,
        EM_Hz = 3,
        EM_Pulse = 4,
        EM_SW = 5,
        RTD_CH1 = 6,
        DRTD_CH2 = 7,
        DPM = 8,
        EPMA = 9,
        EPMB = 10,
        IPM = 11,
        ATM = 12
    }

    /// <summary>
    /// 实际测量通道
    /// </summary>
    public enum GearType
    {
        /// <summary>
        /// Only V is numbered; the rest count up from it. This list is separate from MeasureType,
        /// so the same name, such as DPM, has different values in the two enums.
        /// </summary>
        V = 0,
        mV,
        mA,
        Hz,
        Pulse,
        Switch,
        HART,
        TC,
        RTD,
        EPMA,
        EPMB,
        DPM
    }

    #endregion

    /// <summary>
    /// 测量结构体
    /// </summary>
    [Serializable]
    public struct MesasureStruct
    {
        /// <summary>
        /// 测量通道
        /// </summary>
        public MeasureType ChannelType;
        /// <summary>
        /// 测量结果
        /// </summary>
        public ValueAndUnit ChannelValue;
        /// <summary>
        /// ChannelRange is a value type field here, so a default MesasureStruct carries its default
        /// range.
        /// </summary>
        public ChannelRange ChannelRange;
    }
    #endregion
}

namespace Selbera.Comm.Devices.DPCEX.Data.Enums
{
    #region Source

    #region 枚举类型
    /// <summary>
    /// 输入激励代码(输出响应),注意生成记录点时输入激励要跟项目索引对应
    /// </summary>
    public enum CalibrationItem
    {
        #region 0x7030
        /// <summary>
        /// 30V_M
        /// </summary>
        _30V_M = 0,
        /// <summary>
        /// 300mV_M
        /// </summary>
        _300mV_M = 1,
        /// <summary>
        /// 30mA_M
        /// </summary>
        _30mA_M = 2,
        /// <summary>
        /// Hz_M
        /// </summary>
        _Hz_M = 3,
        #endregion

        #region 0x7090
        /// <summary>
        /// 25mA_S
        /// </summary>
        _25mA_S = 0,
        /// <summary>
        /// 10V_S
        /// </summary>
        _10V_S = 1,
        /// <summary>
        /// Hz_S
        /// </summary>
        _Hz_S = 2,
        #endregion

        #region 0x70C0
        /// <summary>
        /// 75mV_M
        /// </summary>
        _75mV_M = 0,
        /// <summary>
        /// 400OHM_M 2线制电阻(BA)
        /// </summary>
        _RTD_400_M = 1,
        /// <summary>
        /// 4000OHM_M 2线制电阻(BA)
        /// </summary>
        _RTD_4000_M = 2,
        #endregion

        #region 0x70D0
        /// <summary>
        /// 75mV_S
        /// </summary>
        _75mV_S = 3,
        /// <summary>
        /// 输出400OHM
        /// </summary>
        _RTD_400_S = 4,
        /// <summary>
        /// 输出4000OHM
        /// </summary>
        _RTD_4000_S = 5,
        #endregion

        #region 0X7300
        /// <summary>
        /// TC
        /// </summary>
        _TC = 6,
        #endregion

    }
    /// <summary>
    /// (W)电阻输出模式
    /// </summary>
    public enum ResistancePowerSupplyMode
    {
        /// <summary>
        /// 器件提供电源
        /// </summary>
        EPER = 0x00,
        /// <summary>
        /// 校准仪器提供电源
        /// </summary>
        IPIR = 0x01,
        /// <summary>
        /// 未知
        /// </summary>
        Unknow = 0x04
    }

    #endregion

    /// <summary>
    /// 值类型
    /// </summary>
    public enum SourceValueType
    {
        /// <summary>
        /// 目标值
        /// </summary>
        TargetValue=0,

        /// <summary>
        /// 原始值
        /// </summary>
        OrgValue=1
    }

    #endregion
}
