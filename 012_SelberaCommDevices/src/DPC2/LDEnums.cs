using System;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// 比较方式
    /// </summary>
    public enum MathCompare
    {
        /// <summary>
        /// 相等
        /// </summary>
        Equal = 0,

        /// <summary>
        /// 大于 
        /// </summary>
        Greater,

        /// <summary>
        /// 小于
        /// </summary>
        Less,

        /// <summary>
        /// 大于等于 
        /// </summary>
        GreaterOrEqual = 11,

        /// <summary>
        /// 小于等于
        /// </summary>
        LessOrEqual
    }

    /// <summary>
    /// 滤波模式
    /// </summary>
    [Serializable]
    public enum FilterMode
    {
        /// <summary>
        /// 一阶滤波
        /// </summary>
        FIRST_ORDER,

        /// <summary>
        /// 算术平均滤波
        /// </summary>
        AVERAGE,
    }

    /// <summary>
    /// 滤波配置
    /// </summary>
    public struct FilterConfig
    {
        /// <summary>
        /// Enable and FilterStatus are separate flags; this struct does not tie one to the other.
        /// </summary>
        public bool Enable;
        public OpenCloseState FilterStatus;
        public FilterMode FilterMode;
        /// <summary>
        /// 一阶滤波系数
        /// </summary>
        public double FirstFilterCoefficient;
        /// <summary>
        /// This is the sample count used by the averaging filter.
        /// </summary>
        public int SampleQuantity;
        /// <summary>
        /// This is the number of extreme samples, which is separate from SampleQuantity.
        /// </summary>
        public int ExtremumQuantity;
    }

    /// <summary>
    /// HART 过程变量项
    /// </summary>
    [Serializable]
    public enum HartProcessItem
    {
        /// <summary>
        /// UnKnown is 0, so a default value means no item is selected.
        /// </summary>
        UnKnown,
        PV,
        AO,
        Percent,
        SV,
        TV,
        FV,
        LoopCurrent,
        // The items GetHARTProcessValue reads: percent of range and current from the device,
        // the loop current from the calibrator.
        PV_PercentRange,
        PV_Current,
        Loop_Current,
    }

    /// <summary>
    /// FF操作方法用的参数
    /// </summary>
    [Serializable]
    public enum FFProcessItem
    {
        /// <summary>
        /// UnKnown is 0, the default value.
        /// </summary>
        UnKnown,
        PRIMARY_VALUE,
        PV,
        OUT,
        /// <summary>FIELD_VAL</summary>
        FIELD_VAL,
    }

    /// <summary>
    /// FOUNDATION™ Fieldbus Connection Type
    /// </summary>
    public enum FieldBusConnectType
    {
        /// <summary>
        /// The values start at 1, so a default value of 0 is not a named connection type.
        /// </summary>
        SinglePoint = 1,
        MultiPoint = 2
    }
}
