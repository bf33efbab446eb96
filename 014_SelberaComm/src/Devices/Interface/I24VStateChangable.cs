/*
 * Switches the 24 V supply, either to any Power24VState or straight on or off.
 */
using Selbera.Comm.Core.Interface;
using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：24V电源状态修改接口
    /// </summary>
    public interface I24VStateChangable
    {
        iResponse Set24VState(Power24VState state);
        iResponse Open24V();
        iResponse Close24V();
    }
}
