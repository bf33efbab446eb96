/*
 * Declares two small enums and two calibration data holders whose members carry no behaviour.
 */
using System.Collections.Generic;



namespace Selbera.Comm.Devices.PGC2
{

    public enum CompanyName
    {
        Unknow = 0,

        ConST = 1,

        Telveria = 2
    }



    public enum  ATMCalibrationType
    {
        TwoPoint = 0,

        Excursion = 1
    }
}

namespace Selbera.Comm.Devices.PGC2.Data.Structs
{
    public class PTJZ
    {


        public PTJZ()
        {
            // Created here so TJZ is not null right after construction; the setter can still
            // replace it with null.
            TJZ = new List<float>();
        }
        /// <summary>
        /// 采集点
        /// </summary>
        public List<float> TJZ { get; set; }
    }

    public struct PTJS
    {
        public int PJS { get; set; }

        public int TJS { get; set; }
    }
}
