using System;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The calibration data (AD, range setting, linearity, temperature compensation) of a DPG2
    /// CTPI module: read and restored with the DPS-EX module's commands, on the module's link.
    /// </summary>
    [Serializable]
    public class DPG2CTPITradCalBase : DPSEXTradCalBase
    {
        public DPG2CTPITradCalBase(ICommClient commInstance)
            : base(commInstance)
        {
        }
    }
}
