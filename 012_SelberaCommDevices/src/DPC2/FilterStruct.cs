/*
 * Groups filter settings into a value type: on/off state, filter mode, an averaging coefficient
 * and two sample counts.
 */
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices.DPC2
{
    public struct FilterStruct
    {
        public OpenCloseState FilterStatus;             //滤波器状态
        public FilterMode FilterMode;                   //滤波方式
        /// <summary>
        /// Unlike the integer counts below, the coefficient is fractional.
        /// </summary>
        public double FirstFilterCoefficient;           //设置算术平均滤波器系数 //一级相关参数
        public int SampleQuantity;                      //设置平均值滤波器采样个数//一级相关参数
        public int ExtremumQuantity;                    //取舍值滤波器采样突值数目
    }
}
