/*
 * Open or closed state, with unknown as -1; each member's Description holds its display text.
 */
using System;
using System.ComponentModel;


namespace Selbera.Comm.Data.Common
{
    [Serializable]
    public enum OpenCloseState
    {
        [Description("未知")]
        UnKnown = -1,

        [Description("关闭")]
        Close = 0,

        [Description("开启")]
        Open = 1,
    }
}
