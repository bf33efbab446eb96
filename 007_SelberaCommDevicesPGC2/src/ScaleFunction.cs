namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// 刻度变换函数类型
    /// </summary>
    public enum ScaleFunction : int
    {
        /// <summary>
        /// 线性输出
        /// </summary>
        Linear = 0,

        /// <summary>
        /// 平方根输出
        /// </summary>
        SquareRoot = 1,

        /// <summary>
        /// 平方输出
        /// </summary>
        Square = 2
    }

}
