using System;

namespace Selbera.Comm.Devices.DPG2.Data.Enums
{
    /// <summary>
    /// dpg3子视图类型枚举
    /// </summary>
    public enum DPG3SubViewType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 大气压力
        /// </summary>
        ATM = 1,
        /// <summary>
        /// 去皮
        /// </summary>
        TARE = 2,
        /// <summary>
        /// 泄露测试
        /// </summary>
        LEAKTEST = 3,
        /// <summary>
        /// 最大值
        /// </summary>
        MAX = 4,
        /// <summary>
        /// 最小值
        /// </summary>
        MIN = 5,
        /// <summary>
        /// 时间
        /// </summary>
        TIME = 6,
        /// <summary>
        /// 温度
        /// </summary>
        TEMPERATURE = 7,
        /// <summary>
        /// 百分比
        /// </summary>
        PERCENT = 8
    }
    /// <summary>
    /// 压力结构类型枚举
    /// </summary>
    [Serializable]
    public enum DPG4PressureStructType
    {
        /// <summary>
        /// 压力和ID
        /// </summary>
        PressureAndID = 0, //压力、数值的字符标识,如果传的mmHg,就固定单位是mmHg 返回单位也是mmHg
        /// <summary>
        /// 压力和名称
        /// </summary>
        PressureAndName = 1,//压力、数值字符串 返回的字符串模式是根据传的压力字符串毛变的 如：传1 那么返回的字符串名称是 GBAR 兼容DPutil项目 模式使用
        /// <summary>
        /// 压力和温度和ID
        /// </summary>
        PressureAndTempAndID = 2//压力 温度 ID
    }
    /// <summary>
    /// 数字滤波器类型枚举
    /// </summary>
    public enum FilterType
    {
        /// <summary>
        /// 无
        /// </summary>
        None = 0,
        /// <summary>
        /// 一阶滤波
        /// </summary>
        FIRST_ORDER = 1,
        /// <summary>
        /// 平均值滤波
        /// </summary>
        AVERAGE = 2,
    }
    /// <summary>
    /// 数据读取模式
    /// </summary>
    public enum ReadDataMode
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unkown = -1,
        /// <summary>
        /// 用户模式
        /// </summary>
        [System.ComponentModel.Description("用户模式")]
        UserModule = 0,
        /// <summary>
        /// 压力模块模式
        /// </summary>
        [System.ComponentModel.Description("压力模块模式")]
        PressureModule = 1
    }
}
