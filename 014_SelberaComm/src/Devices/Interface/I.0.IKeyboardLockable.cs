using Selbera.Comm.Data.Common;


namespace Selbera.Comm.Devices.Interface
{
    /// <summary>
    /// 对象接口：键盘锁设置接口
    /// </summary>
    public interface IKeyboardLockable
    {
        /// <summary>
        /// 设置键盘锁状态
        /// </summary>
        /// <param name="state">键盘锁状态</param>
        /// <returns></returns>
        iResponse SetKeyboardState(OpenCloseState state);

        /// <summary>
        /// 锁定键盘
        /// </summary>
        /// <returns></returns>
        iResponse LockKeyboard();

        /// <summary>
        /// 解锁键盘
        /// </summary>
        /// <returns></returns>
        iResponse UnlockKeyboard();
    }
}
