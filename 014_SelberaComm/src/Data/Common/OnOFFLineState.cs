using System;
using System.ComponentModel;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Each Description holds display text, and the stored values are -1, 0 and 1.
    /// </summary>
    [Serializable]
    public enum OnOFFLineState
    {
        [Description("未知")]
        UnKnown = -1,
        [Description("离线")]
        Offline = 0,
        [Description("在线")]
        Online = 1,

        // Spellings the drivers use for the same states; a module not selected is offline.
        On = Online,
        ON = Online,
        Off = Offline,
        OFF = Offline,
        NoSelected = Offline,
        unknown = UnKnown,
        Unknow = UnKnown,
    }
}
