using ProtoBuf;
using Selbera.Domain.Pneumatic;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// 添加类和序列化属性
    /// 权限：需要分公司或者产品经理审批
    /// 删除类或改变类和序列化 删除属性，需要公司或者公司 总经理以上的权限
    /// </summary>
    [ProtoContract]
    public enum TestOutputType
    {
        /// <summary>
        /// 显示压力
        /// </summary>
        PressureGuage = 0,
        /// <summary>
        /// 压力变送器
        /// </summary>
        [ProtoEnum(Name = "PressureTransmitter_V")]
        PressureTransmitterV = 1,
        /// <summary>
        /// 模拟量
        /// </summary>
        [ProtoEnum(Name = "PressureTransmitter_mA")]
        PressureTransmittermA = 2,
        /// <summary>
        /// HART
        /// </summary>
        [ProtoEnum(Name = "PressureTransmitter_HART")]
        PressureTransmitterHART = 3,
        /// <summary>
        /// 压力开关
        /// </summary>
        PressureSwitch = 4
    }
}
