/*
 * Six coil addresses, One through Six, numbered 0 to 5.
 */
using System;


namespace Selbera.Comm.Data.Common
{
    [Serializable]
    public enum SixAddressCoil
    {
        One,
        Two,
        Three,
        Four,
        Five,
        Six
    }
}
