/*
 * Device run state: 1 is operate, 0 is standby and -1 is unknown.
 */
using System;


namespace Selbera.Comm.Data.Common
{
    [Serializable]
    public enum OperateStandbyState
    {
        Unknown = -1,
        Standby = 0,
        Operate = 1,
    }
}
