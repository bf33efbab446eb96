using System;
namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// Explicit numbers; Mechanical is 0 and so the default.
    /// </summary>
    [Serializable]
    /// <summary>
    /// 开关类型
    /// </summary>
    public enum SwitchGear
    {
        /// <summary>
        /// 机械
        /// </summary>
        Mechanical = 0,
        /// <summary>
        /// NPN
        /// </summary>
        NPN = 1,
        /// <summary>
        /// PNP
        /// </summary>
        PNP = 2
    }
    /// <summary>
    /// 测量项
    /// </summary>
    [Serializable]
    public enum MeasureItem
    {
        /// <summary>
        /// UnKnown is 0, so a default MeasureStruct names no measure item.
        /// </summary>
        UnKnown = 0,
        I = 1,
        V = 2,
        T = 3,
        S = 3,
        H = 4,
    }
    /// <summary>
    /// Keeps the original value next to each corrected form, so callers can choose or compare them.
    /// </summary>
    [Serializable]
    public struct MeasureStruct
    {
        /// <summary>
        /// 表示该通道是否是校准通道
        /// </summary>
        public bool IsCal;

        /// <summary>
        /// 测量项
        /// </summary>
        public MeasureItem MeasureItem;

        /// <summary>
        /// 用原始值计算得到的值
        /// 这个值是用原始值计算得到的
        /// 电流 电压 压力 的值
        /// </summary>
        public double MeasureValue;

        /// <summary>
        /// 用原始值计算得到的值的单位
        /// </summary>
        public Domain.Unit MeasureUnit;

        /// <summary>
        /// 单点修正值 原始值+单点修正值
        /// </summary>
        public double SingleCorrect;

        /// <summary>
        /// 多点修正值 原始值+多点修正值
        /// </summary>
        public double MultipleCorrect;

        /// <summary>
        /// 线性修正值 原始值
        /// </summary>
        public double LinearCorrect;

        /// <summary>
        /// 原始值
        /// </summary>
        public double OriginalValue;

        /// <summary>
        /// Mechanical by default, since it is the zero value.
        /// </summary>
        public SwitchGear SwitchGear;
    }
}
