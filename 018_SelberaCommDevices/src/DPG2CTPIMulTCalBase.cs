using System;
using Selbera.Comm.Core;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The calibration data (AD, range setting, multi-temperature coefficients) of a DPG2 CTPI
    /// module of major version 4: read and restored with the DPS-EX module's commands, on the
    /// module's link.
    /// </summary>
    [Serializable]
    public class DPG2CTPIMulTCalBase : DPSEXMulTCalBase
    {
        public DPG2CTPIMulTCalBase(ICommClient commInstance)
            : base(commInstance)
        {
        }
    }
}
