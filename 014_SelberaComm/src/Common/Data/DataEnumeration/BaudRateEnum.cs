using System;


namespace Selbera.Comm.Common.Data.DataEnumeration
{
    /// <summary>
    /// Each value equals its bit rate, so the integer cast can serve directly as a baud rate.
    /// </summary>
    [Serializable]
    public enum BaudRateEnum
    {
        /// <summary>
        /// 2400
        /// </summary>
        _2400 = 2400,
        /// <summary>
        /// 4800
        /// </summary>
        _4800 = 4800,
        /// <summary>
        /// 9600
        /// </summary>
        _9600 = 9600,
        /// <summary>
        /// 19200
        /// </summary>
        _19200 = 19200,
        /// <summary>
        /// 38400
        /// </summary>
        _38400 = 38400,
        /// <summary>
        /// 115200
        /// </summary>
        _115200 = 115200,
    }
}
