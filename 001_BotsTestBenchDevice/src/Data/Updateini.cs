namespace Bots.TestBench.Device.Data
{
    /// <summary>
    /// Update.ini of an upgrade package (JSON): whether the package matches the device by
    /// firmware or by hardware.
    /// </summary>
    public class Updateini
    {
        public bool MatchFirmware { get; set; }

        public bool MatchHardware { get; set; }
    }
}
