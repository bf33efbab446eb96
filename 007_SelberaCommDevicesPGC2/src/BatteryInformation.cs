namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// 电池信息
    /// </summary>
    public struct BatteryInformation
    {
        /// <summary>
        /// 电池电量
        /// </summary>
        public double CurrentEnergy { get; set; }

        /// <summary>
        /// 电池总容量
        /// </summary>
        public double TotalEnergy { get; set; }

        /// <summary>
        /// 电压
        /// </summary>
        public Domain.Electricity.Voltage Voltage { get; set; }

        /// <summary>
        /// 电流
        /// </summary>
        public double Current { get; set; }
    }

}
