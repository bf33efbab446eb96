using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A device's identity as the device stores it; SN is the part a caller reads and writes.
    /// </summary>
    [Serializable]
    public class DeviceGUID
    {
        public string SN { get; set; } = string.Empty;

        public override string ToString()
        {
            return SN;
        }
    }
}
