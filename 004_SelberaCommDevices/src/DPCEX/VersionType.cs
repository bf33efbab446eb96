using System;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// 添加类和序列化属性
    /// 权限：需要分公司或者产品经理审批
    /// 删除类或改变类和序列化 删除属性，需要公司或者公司 总经理以上的权限
    /// </summary>
    [Serializable]
    public enum VersionType
    {
        /// <summary>
        /// 应用程序
        /// </summary>
        APPLication = 0,
        /// <summary>
        /// 硬件
        /// </summary>
        HARDware,
        /// <summary>
        /// PM固件
        /// </summary>
        ES_FIRMware,
        /// <summary>
        /// PM硬件
        /// </summary>
        ES_HARDware,
        /// <summary>
        /// PC固件
        /// </summary>
        EM_FIRMware,
        /// <summary>
        /// PC硬件
        /// </summary>
        EM_HARDware,
        /// <summary>
        /// Smart跳线板固件
        /// </summary>
        TMS_FIRMware,
        /// <summary>
        /// Smart跳线板硬件
        /// </summary>
        TMS_HARDware,
        /// <summary>
        /// 压力模块固件
        /// </summary>
        EPMA_FIRMware,
        /// <summary>
        /// 压力模块硬件
        /// </summary>
        EPMA_HARDware,
        /// <summary>
        /// 压力模块固件
        /// </summary>
        EPMB_FIRMware,
        /// <summary>
        /// 压力模块硬件
        /// </summary>
        EPMB_HARDware,
        DTM_FIRMware,
        IPM_FIRMware
    }
}
