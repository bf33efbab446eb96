/*
 * Resistance wiring, where each value is the wire count; tree equals W3.
 */
using System;


namespace Selbera.Comm.Data.Common
{
    [Serializable]
    public enum OhmWires
    {
        W2 = 2,
        W3 = 3,
        W4 = 4,
        tree = W3
    }
}
