/*
 * Pressure resolution levels; each member's value equals its word, from One = 1 to Six = 6.
 */
using System;

namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// 压力分辨率
    /// </summary>
    [Serializable]
    public enum PressureResolution : int
    {
        One = 1,

        Two = 2,

        Three = 3,

        Four = 4,

        Five = 5,

        Six = 6
    }
}
