using Selbera.Comm.Devices.DPG2.Data.Enums;

namespace Selbera.Comm.Devices.DPG2.Data.Structs
{
    /// <summary>
    /// 小数字滤波器结构
    /// </summary>
    public struct FilterStruct
    {
        #region General
        /// <summary>
        /// 小数字滤波器类型
        /// </summary>
        public FilterType FilterType;
        /// <summary>
        /// 一阶小数字滤波器系数
        /// </summary>
        public double FirstFilterCoefficient;
        /// <summary>
        /// 平均值小数字滤波器采样数
        /// </summary>
        public int SampleQuantity;
        /// <summary>
        /// 大点不变小数字滤波器对数极限值（作用：判断当前传过来的采样数据相对于上次处理后的滤波值，相差太大）
        /// </summary>
        public int LogarithmExtremum;
        #endregion
    }
}
