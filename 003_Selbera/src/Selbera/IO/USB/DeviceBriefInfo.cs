/*
 * Carries a device's vendor id, product id and location as a small value type, built either from
 * the three values or copied from a DeviceProperties.
 */
namespace Selbera.IO.USB
{
    internal struct DeviceBriefInfo
    {
        public int VID;
        public int PID;
        public string DeviceLocation;
        public DeviceBriefInfo(int vid, int pid, string location)
        {
            this.VID = vid;
            this.PID = pid;
            this.DeviceLocation = location;
        }

        public DeviceBriefInfo(DeviceProperties dp)
        {
            this.VID = dp.VID;
            this.PID = dp.PID;
            this.DeviceLocation = dp.DeviceLocation;
        }
    }
}
