/*
 * Plain holder for calibration data that pairs a set-point value with an upper hysteresis limit.
 * The parameterless constructor leaves both values at 0.
 */
namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// 用于存储标定工作期间的数据信息
    /// </summary>
    public class CalData
    {       
        #region - Constructor
        /// <summary>
        /// 默认的构造函数
        /// </summary>
        public CalData()
        {
        }
        /// <summary>
        /// 使用设定点的值和迟滞上限构造对象
        /// </summary>
        /// <param name="setPoint">值信息</param>
        /// <param name="max">迟滞上限</param>
        public CalData(double setPoint, double max)
        {
            // Writes the backing fields directly. Both values can be changed later through their
            // properties, which do no range checks.
            this._Point5Value = setPoint;
            this._MaxHysterisisError = max;
        }
        #endregion

        #region - Propert
        /// <summary>
        /// 迟滞（滞后）上限
        /// </summary>
        public double MaxHysterisisError { get { return _MaxHysterisisError; } set { _MaxHysterisisError = value; } }
        /// <summary>
        /// 设定点的值
        /// </summary>
        public double Point5Value { get { return _Point5Value; } set { _Point5Value = value; } }
        #endregion
        #region - Member
        private double _MaxHysterisisError;
        private double _Point5Value;
        #endregion
    }//class
}
