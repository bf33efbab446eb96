using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Values are explicit from -1 to 4. Close is 0, so default(Power24VState) is Close.
    /// </summary>
    [Serializable]
    public enum Power24VState
    {
        /// <summary>
        /// 未知
        /// </summary>
        UnKnown = -1,
        /// <summary>
        /// 关闭
        /// </summary>
        Close = 0,
        /// <summary>
        /// 打开
        /// </summary>
        Open = 1,
        /// <summary>
        /// 回路
        /// </summary>
        Circuit = 2,
        /// <summary>
        /// 保护
        /// </summary>
        Protected = 3,
        /// <summary>
        /// 总线模式
        /// </summary>
        Bus = 4,

        // Spellings the drivers use: the 24 V supply switched on or off.
        Open24V = Open,
        Close24V = Close,
        Pressed = Open,
        Released = Close,
    }
}
