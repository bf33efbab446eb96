using System;

namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    ///  操作窗口 
    /// </summary>
    /// <remarks>
    /// 与控制窗口同
    ///         0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06,0x07
    ///    --- , PV, AO,   % ,  SV,  TV,  FV, 4~20mA
    /// </remarks>
    [Serializable]
	public enum HartProcessItem : int
	{
		/// <summary>
		/// Codes match the table in the remarks above, so keep the two in step.
		/// </summary>
		UnKnown = 0x00,

		PV = 0x01,

		AO = 0x02,

		Percent = 0x03,

		SV = 0x04,

		TV = 0x05,

		FV = 0x06,

		LoopCurrent = 0x07
    }

}
