using System;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Domain.Mechanics;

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

        /// <summary>
        /// The CTPI module reads with W and writes with R, the other way round from the DPS-EX.
        /// </summary>
        public override iResult Execute(RWMark mark, string command, params string[] values)
        {
            return base.Execute(mark == RWMark.R ? RWMark.W : RWMark.R, command, values);
        }

        /// <summary>
        /// The CTPI module answers ORAN as "lower:upper:unit:type", which the CTPI driver reads.
        /// </summary>
        public override iResponse<PressureRange> GetPressureRange()
        {
            return new DPG2CTPI(CommInstance) { RetryCount = RetryCount, RetryTimeSpan = RetryTimeSpan }.GetPressureRange();
        }
    }
}
