/*
 * Pulse edge: rising is 1 and falling is 0; Unknown and Unkown are both -1.
 */
using System;


namespace Selbera.Comm.Data.Common
{
    [Serializable]
    public enum PulseEdge
    {
        Unkown = -1,
        RisingEdge = 1,
        FallingEdge = 0,
        Unknown = Unkown
    }
}
