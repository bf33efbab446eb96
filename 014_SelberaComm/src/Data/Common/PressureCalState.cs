using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A calibration's state as a module reports it: which steps are done, whether it is
    /// calibrated and timed, and its mode.
    /// </summary>
    [Serializable]
    public class PressureCalState
    {
        public PressureCalState()
        {
        }

        public PressureCalState(bool isReady, bool isLowerDone, bool isMiddleDone, bool isUpperDone, bool isCalibrated, bool isTimed, int mode)
        {
            IsReady = isReady;
            IsLowerDone = isLowerDone;
            IsMiddleDone = isMiddleDone;
            IsUpperDone = isUpperDone;
            IsCalibrated = isCalibrated;
            IsTimed = isTimed;
            Mode = mode;
        }

        public bool IsReady { get; set; }
        public bool IsLowerDone { get; set; }
        public bool IsMiddleDone { get; set; }
        public bool IsUpperDone { get; set; }
        public bool IsCalibrated { get; set; }
        public bool IsTimed { get; set; }
        public int Mode { get; set; }
    }
}
