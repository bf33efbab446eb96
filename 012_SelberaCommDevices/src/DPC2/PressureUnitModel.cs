using System;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// Unknow is -1 so that it stays apart from the valid models, which start at 0.
    /// </summary>
    public enum DeviceModel
    {
        Unknow = -1,
        P15D = 0,
        P15E = 1,
        P15F = 2,
        P15G = 3,
        P15H = 4
    }

    /// <summary>
    /// Members follow on from 0 in order, so inserting or reordering shifts every later ID.
    /// ChannelIDMAX is pinned at 0xff.
    /// </summary>
    [Serializable]
    public enum ChannelID
    {
        /// <summary>
        /// 模块A，压力，主
        /// </summary>
        CH_EPMA_M = 0x00,
        /// <summary>
        /// 模块B，压力，主
        /// </summary>
        CH_EPMB_M,

        /// <summary>
        /// 压力，内部参考，主
        /// </summary>
        CH_IPM_M,

        /// <summary>
        /// 电压，主
        /// </summary>
        CH_EM_V,
        /// <summary>
        /// 电压，毫伏主
        /// </summary>
        CH_EM_mV,
        /// <summary>
        /// 电流，主
        /// </summary>
        CH_EM_mA,
        /// <summary>
        /// 频率，主
        /// </summary>
        CH_EM_HZ,
        /// <summary>
        /// 脉冲，主
        /// </summary>
        CH_EM_Pulse,
        /// <summary>
        /// 开关量，主
        /// </summary>
        CH_EM_SW,

        /// <summary>
        /// 电流，低，电源
        /// </summary>
        CH_ES_mAL,
        /// <summary>
        /// 电流，高，电源
        /// </summary>
        CH_ES_mAH,
        /// <summary>
        /// 电压，电源
        /// </summary>
        CH_ES_V,
        /// <summary>
        /// 电压-频率
        /// </summary>
        CH_ES_HZ,
        /// <summary>
        /// 电压-脉冲
        /// </summary>
        CH_ES_Pulse,

        /// <summary>
        /// 温度，热电偶，主
        /// </summary>
        CH_TM_M_TC,
        /// <summary>
        /// 温度，热电阻，主
        /// </summary>
        CH_TM_M_RTD,
        /// <summary>
        /// 温度，热电偶，辅助
        /// </summary>
        CH_TM_S_TC,
        /// <summary>
        /// 温度，热电阻，辅助
        /// </summary>
        CH_TM_S_RTD,

        /// <summary>
        /// 压力，差压，模块
        /// </summary>
        CH_DPM_M,

        /// <summary>
        /// HART通讯，主
        /// </summary>
        CH_HART_M,

        /// <summary>
        /// 热模块 RTD 测量
        /// </summary>
        CH_DRTD_CH1,
        /// <summary>
        /// This takes the next value after CH_DRTD_CH1.
        /// </summary>
        CH_DRTD_CH2,

        /// <summary>
        /// 热模块 TC测量
        /// </summary>
        CH_DTM_CH1_TC,
        /// <summary>
        /// The summary above covers only CH_DTM_CH1_TC, but this member and the two after it
        /// continue the same numbering.
        /// </summary>
        CH_DTM_CH1_RTD,
        CH_DTM_CH2_TC,
        CH_DTM_CH2_RTD,

        /// <summary>
        /// 热模块 ATM测量
        /// </summary>
        CH_ATM_M,

        /// <summary>
        /// This stands apart from the sequence so that the upper bound stays at 255 however many
        /// channels are added.
        /// </summary>
        ChannelIDMAX = 0xff
    }
    /// <summary>
    /// 量测的类型
    /// </summary>
    public enum MeasureChannelType
    {
        /// <summary>
        /// This is 0, which is the default value of an uninitialized MeasureChannelType.
        /// </summary>
        Unknown,

        EM_V,
        EM_mV,
        EM_mA,
        EM_Switch,
        EM_Pulse,
        EM_Hz,

        /// <summary>
        /// 温度测量的电偶
        /// </summary>
        TM_TC,
        /// <summary>
        /// The members are positional, so adding TC1 and TC2 after TM_TC moved every later member
        /// up by two.
        /// </summary>
        TM_TC1,
        TM_TC2,
        /// <summary>
        /// 温度测量的电阻
        /// </summary>
        TM_RTD,

        /// <summary>
        /// 测量-Hart
        /// </summary>
        EM_HART,
        /// <summary>
        /// PA测量
        /// </summary>
        PA,
        /// <summary>
        /// FF测量
        /// </summary>
        FF,

        /// <summary>
        /// The position of this member determines its numeric value, which is why it sits between
        /// FF and PM_ExtA.
        /// </summary>
        ACDC_Volt,

        /// <summary>
        /// 外部压力模块 A 通道
        /// </summary>
        PM_ExtA,
        /// <summary>
        /// 外部压力模块 B 通道
        /// </summary>
        PM_ExtB,
        /// <summary>
        /// 差压测量
        /// </summary>
        PM_Diff,
        /// <summary>
        /// 内置压力测量
        /// </summary>
        PM_ATM,

        /// <summary>
        /// CC模块-通道A
        /// </summary>
        Ext_CC_A,
        /// <summary>
        /// CC模块-通道B
        /// </summary>
        Ext_CC_B
    }

    /// <summary>
    /// 外部模块端口
    /// </summary>
    public enum ExtModulePort
    {
        /// <summary>
        /// This is 0, so a default-initialized port reads as unknown.
        /// </summary>
        UnKonwn,
        Ext_CC_A,
        Ext_CC_B,
        Ext_CO_A,
        Ext_CO_B
    }

    /// <summary>
    /// Inner is 0 and is therefore the default for an unset CJCType.
    /// </summary>
    public enum CJCType
    {
        Inner,
        Fixed,
        Ext,
        TCAdapter
    }

    /// <summary>
    /// RELATIVETOSPAN is 0, which makes it the default error basis.
    /// </summary>
    public enum ErrorType
    {
        /// <summary>
        /// 比列范围误差
        /// </summary>
        RELATIVETOSPAN,

        /// <summary>
        /// 比列读数误差
        /// </summary>
        RELATIVETOREADING,

        /// <summary>
        /// 绝对误差
        /// </summary>
        ABSOLUTE
    }

    /// <summary>
    /// Disable is 0, so a default value means this control is off.
    /// </summary>
    public enum ExtRefIntCtrlType
    {
        Disable,

        IPML,
        IPMH,

        /// <summary>
        /// 混合
        /// </summary>
        Complex
    }

    /// <summary>
    /// Output is 0 and Input is 1.
    /// </summary>
    public enum ErrorCalType
    {
        /// <summary>
        /// 输出
        /// </summary>
        Output,
        /// <summary>
        /// 输入
        /// </summary>
        Input
    }

    /// <summary>
    /// Value is 0 and Percent is 1.
    /// </summary>
    public enum ErrorDivideType
    {
        /// <summary>
        /// 测量值
        /// </summary>
        Value,
        /// <summary>
        /// 百分比
        /// </summary>
        Percent
    }
}
