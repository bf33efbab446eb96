/*
 * Lists sensor codes 0 to 15. pv and the last member alias mV, so all three share value 0.
 */
using System;

namespace Selbera.Comm.Devices.DPCEX
{
    [Serializable]
    public enum TCSensorTypes
    {
        mV = 0,
        A = 1,
        B = 2,
        C = 3,
        D = 4,
        E = 5,
        G = 6,
        J = 7,
        K = 8,
        L = 9,
        LR = 10,
        N = 11,
        R = 12,
        S = 13,
        T = 14,
        U = 15,
        /// <summary>
        /// For value 0, ToString may return any one of the three aliased names.
        /// </summary>
        pv = mV,
        非热电偶类型 = mV
    }
}
