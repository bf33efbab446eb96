namespace Selbera.Comm.Devices.ModBus
{
    /// <summary>
    /// 数据格式
    /// </summary>
    public enum DataFormat
    {
        /// <summary>
        /// 倒序
        /// </summary>
        ABCD,

        /// <summary>
        /// 翻转
        /// </summary>
        BADC,

        /// <summary>
        /// 正序
        /// </summary>
        CDAB,

        /// <summary>
        /// Fct11 的形式
        /// </summary>
        DCBA,
    }

    /// <summary>
    /// ModBus 类型
    /// </summary>
    public enum ModBusType
    {
        /// <summary>
        /// Modbus RTU 格式
        /// </summary>
        ModbusRTU,

        /// <summary>
        /// Modbus Ascii 格式
        /// </summary>
        ModbusAscii,

        /// <summary>
        /// Modbus TCP 格式
        /// </summary>
        ModbusTcp,
    }
}
