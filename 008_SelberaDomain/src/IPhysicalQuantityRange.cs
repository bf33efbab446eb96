using System;


namespace Selbera.Domain
{
    /// <summary>
    /// 表示物理量的范围数据
    /// </summary>
    public interface IPhysicalQuantityRange
    {
        /// <summary>
        /// 上限值
        /// </summary>
        double UpperValue { get; set; }

        /// <summary>
        /// 下限值
        /// </summary>
        double LowerValue { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        Unit Unit { get; set; }

        /// <summary>
        /// 是否是空
        /// </summary>
        /// <returns></returns>
        Boolean IsEmpty();

        /// <summary>
        /// 范围, 等于上限值减去下限值
        /// </summary>
        /// <returns></returns>
        double GetSpan();

        /// <summary>
        /// 返回当前 IPhysicalQuantityRange 是否表示Double类型的范围
        /// </summary>
        /// <returns></returns>
        Boolean IsDoubleRange();
    }
}
