using System;

namespace Selbera.Comm.Devices.DPCEX.Data.Enums
{
    /// <summary>
    /// 添加类和序列化属性
    /// 权限：需要分公司或者产品经理审批
    /// 删除类或改变类和序列化 删除属性，需要公司或者公司 总经理以上的权限
    /// </summary>
    [Serializable]
    public enum FeatureEnum
    {
        /// <summary>
        /// HART
        /// </summary>
        HART = 1,
        /// <summary>
        /// 存储型任务
        /// </summary>
        TASK = 2,
        /// <summary>
        /// DataLogger
        /// </summary>
        DataLogger = 3,
        /// <summary>
        /// 大气压测试
        /// </summary>
        ATM = 4
    }
}
