/*
 * Block kinds numbered from zero in declaration order, so TB1 is 3.
 */
using System;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>FF Block Type</summary>
    public enum FFBlockType
    {
        RB,
        FB,
        TB,
        TB1,
        TB2,
        FB1,
        FB2,
    }
}
