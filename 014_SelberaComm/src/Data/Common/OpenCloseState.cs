using System;
using System.ComponentModel;


namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// Each Description holds display text. Close is 0, so default(OpenCloseState) is Close, not
    /// UnKnown.
    /// </summary>
    [Serializable]
    public enum OpenCloseState
    {
        [Description("未知")]
        UnKnown = -1,

        [Description("关闭")]
        Close = 0,

        [Description("开启")]
        Open = 1,

        // The names the DPCEX drivers use for the members above.
        UNKNOWN = UnKnown, NoData = UnKnown, CLOSE = Close, OPEN = Open, 打开 = Open,
        // Spellings the drivers use for the same states.
        OpenState = Open,
        CloseState = Close,
        Closed = Close,
        unknown = UnKnown,
        InVaild = UnKnown,
    }
}
