/*
 * Holds a user calibration: a date plus a list of points, each pairing a reference pressure with
 * an actual pressure under an index.
 */
namespace Selbera.Comm.Devices.PGC2
{
    public class UserCalibrationData
    {

        public System.DateTime CalDate { get; set; }



        public System.Collections.Generic.List<UserCalibrationPoint> CalDatas { get; set; }
    }

    public class UserCalibrationPoint
    {

        public int Index { get; set; }



        public Domain.Mechanics.Pressure ReferencePressure { get; set; }



        public Domain.Mechanics.Pressure ActualPressure { get; set; }

    }
}
