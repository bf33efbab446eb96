using System;
using System.Collections.Generic;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices.DPG2
{
    /// <summary>
    /// 用户自校准的数据
    /// </summary>
    public class UserCalibrationData
    {
        /// <summary>
        /// 标定日期
        /// </summary>
        public DateTime CalDate { get; set; }
        /// <summary>
        /// 校准点
        /// </summary>
        public List<UserCalibrationPoint> CalDatas { get; set;}
    }

    /// <summary>
    /// 单个校准点 用于用户自校准
    /// </summary>
    public class UserCalibrationPoint
    {
        /// <summary>
        /// 索引
        /// </summary>
        public Int32 Index { get; set; }
        /// <summary>
        /// 参考压力
        /// </summary>
        public Pressure ReferencePressure { get; set; }
        /// <summary>
        /// 测量压力
        /// </summary>
        public Pressure ActualPressure { get; set; }
    }
}
