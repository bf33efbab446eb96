using System;


namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// 模块
    /// </summary>
    [Serializable]
	public enum CommandModule
	{
		/// <summary>
		/// Module codes. A zero value matches neither member.
		/// </summary>
		InnerModule = 0x81,

		AtmModule = 0x82
    }

    /// <summary>
    /// 命令类型
    /// </summary>
    [Serializable]
	public enum CommandParam
	{
		/// <summary>
		/// Explicit codes; OTYPE is 0 and so the default.
		/// </summary>
		OTYPE = 0x00,

		MRMD = 0x01
    }

    /// <summary>
    /// 命令数据类型
    /// </summary>
    [Serializable]
	public enum CommandType
	{
        /// <summary>
        /// R is 0, so commands read by default.
        /// </summary>
        R = 0,

        W = 1
    }
}
