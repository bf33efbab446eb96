using Selbera.Domain;

namespace Selbera.Comm.Devices.DPCEX.Data.Enums
{
    /// <summary>
    /// 设备自检过程中出现的屏幕类型
    /// </summary>
    public enum DeivceScreens
    { 
        /// <summary>
        /// 亮屏测试
        /// </summary>
        BadpointsTestScreen=0,
        /// <summary>
        /// 触屏测试
        /// </summary>
        ScreenTouchTestScreen,
        /// <summary>
        /// 按键测试
        /// </summary>
        PressKeyTestScreen,
        /// <summary>
        /// 蜂鸣器测试
        /// </summary>
        BuzzerTestScreen,
        /// <summary>
        /// 数据采集测试屏
        /// </summary>
        CalibratorScreen
    }
}
