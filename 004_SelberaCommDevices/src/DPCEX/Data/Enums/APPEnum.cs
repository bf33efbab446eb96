using System;

namespace Selbera.Comm.Devices.DPCEX.Data.Enums
{
    /// <summary>
    /// 添加类和序列化属性
    /// 权限：需要分公司或者产品经理审批
    /// 删除类或改变类和序列化 删除属性，需要公司或者公司 总经理以上的权限
    /// </summary>
    [Serializable]
    public enum APPEnum
    {
        /// <summary>
        /// 通常应用程序
        /// </summary>
        ALL = 000,
        /// <summary>
        /// 老化程序
        /// </summary>
        Aging = 001,
        /// <summary>
        /// 自动测试程序，终结产品
        /// </summary>
        ATT = 002
    }
}
