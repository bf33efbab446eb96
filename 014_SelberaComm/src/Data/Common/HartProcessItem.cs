using System;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Values are implicit, PV 0 through All 4, matching the trailing comments.
    /// </summary>
    [Serializable]
    public enum HartProcessItem
    {
        PV,         //0_工程量值
        Percent,    //1_百分比
        AO,         //2_模拟量
        CA,         //3_测量电流
        All,        //4_所有
        // The device's loop current as HART reports it (with the percent of range), and the loop
        // current the calibrator measures.
        CURRRENT = AO,
        LoopCurrent = CA,
    }
}
