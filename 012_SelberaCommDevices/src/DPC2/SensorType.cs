namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// 传感器类型
    /// </summary>
    public enum SensorType
    {
        /// <summary>
        /// 未知
        /// </summary>
        Unkown = 0,
        /// <summary>
        /// NTC
        /// </summary>
        NTCSensor = 1,
        /// <summary>
        /// RTD
        /// </summary>
        RTDCVDSensor = 2,
        /// <summary>
        /// SPRT
        /// </summary>
        SPRTSensor = 3,
        /// <summary>
        /// TC
        /// </summary>
        TC = 4,
        /// <summary>
        /// ITS-SR5
        /// </summary>
        ITS_SR5Sensor = 5,
        /// <summary>
        /// 标准热电偶
        /// </summary>
        StandardTCSensor = 6,
        /// <summary>
        /// PRTSensor
        /// </summary>
        RTDSensor = 10,
        /// <summary>
        /// SH1
        /// </summary>
        NTC_SH1Sensor = 11,
        /// <summary>
        /// SH2
        /// </summary>
        NTC_SH2Sensor = 12,
        /// <summary>
        /// PTC
        /// </summary>
        PTCSensor = 20,
        /// <summary>
        /// 标准箱
        /// </summary>
        TCBStandardSensor = 60,
        /// <summary>
        /// 标准片
        /// </summary>
        TCSStandardSensor = 61,
        /// <summary>
        /// 电流发送器
        /// </summary>
        CurrentTransmitter = 100,
        /// <summary>
        /// 电压发送器
        /// </summary>
        VoltageTransmitter = 101,
        /// <summary>
        /// RS
        /// </summary>
        RS = 102,
        /// <summary>
        /// 压力
        /// </summary>
        Pressure = 110,
        /// <summary>
        /// 湿度
        /// </summary>
        Humidity = 111
    }
}
