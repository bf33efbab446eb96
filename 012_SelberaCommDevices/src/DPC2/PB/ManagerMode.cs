namespace Selbera.Comm.Devices.DPC2.PB
{
    /// <summary>
    /// Values are implicit from 0 in the order listed, so adding a member in the middle shifts the
    /// saved modes.
    /// </summary>
    public enum ManagerMode
    {
        //首页
        Home,
        //校准模式
        Calibrator,
        //测量模式
        Meter,
        //通道记录
        DataLogger,
        //任务备忘
        Task,
        //通道校准
        ChannelCalibration,
        //HART轮询
        HARTCommunicator,
        //PA轮询
        PACommunicator,
        //FF轮询
        FFCommunicator,
        //模拟变送器
        AnologTransmitter,
        //气密性测量
        AirTightness,
        //控制器
        MutilChannelController,
    }
}
