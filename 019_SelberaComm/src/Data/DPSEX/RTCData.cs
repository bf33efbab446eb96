using System;

namespace Selbera.Comm.Data.DPSEX
{
    /// <summary>
    /// The module's clock as the device writes it: the date and the time of day.
    /// </summary>
    [Serializable]
    public class RTCData
    {
        public RTCData(string ytd, string hms)
        {
            YTD = ytd;
            HMS = hms;
        }

        public string YTD { get; set; }
        public string HMS { get; set; }
    }
}
