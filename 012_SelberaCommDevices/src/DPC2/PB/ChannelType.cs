namespace Selbera.Comm.Devices.DPC2.PB
{
    /// <summary>
    /// Values are implicit: None=0 through Hart=6.
    /// </summary>
    public enum ChannelType
    {
        //电量
        None,
        RTD,//电阻（四线制输入）
        TC,//热电偶
        mA,//直流电流
        V,//直流电压
        //开关
        Switch,
        //HART
        Hart
    }
}
