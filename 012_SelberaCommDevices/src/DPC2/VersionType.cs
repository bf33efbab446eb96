using System;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// No explicit values are given, so members number from 0 in the order listed. Inserting a
    /// member shifts every value after it.
    /// </summary>
    [Serializable]
    public enum VersionType
    {
        //应用程序
        APPLication,
        //BT固件
        BT_FIRMware,
        //EM固件
        EM_FIRMware,
        //EM硬件
        EM_HARDware,
        //ES固件
        ES_FIRMware,
        //ES硬件
        ES_HARDware,
        //TMS固件
        TMS_FIRMware,
        //TMS硬件
        TMS_HARDware,
        //ACM固件
        ACM_FIRMware,
        //ACM硬件
        ACM_HARDware,
        //DTM固件
        DTM_FIRMware,
        //DTM硬件
        DTM_HARDware,
        //OS固件
        OS_FIRMware,
        //OS硬件
        OS_HARDware,
        // The names the test bench asks the host for: application, boards and system package.
        Host,
        ES,
        EM,
        TMS,
        TMSHardWare,
        ACM,
        ACMHardWare,
        DTM,
        SYS,
    }
}
