/*
 * Gives ready-made CRC-32 calculators, each built on first access through Lazy<T> and shared after
 * that. Arguments run name, width, polynomial, init, xorout, refin, refout.
 */
using System;

namespace Bots.TestBench.Device.PelveLin.CRC
{
    /// <summary>
    /// Common list of standard CRC32 algorithm.
    /// </summary>
    public static class CRC32
    {
        /// <summary> Name:"CRC-32/MPEG-2"; Width:32;Poly:0x04c11db7;Init:0xffffffff; Refin:false;Refout:false;Xorout:0x00000000;Alias:""; </summary>
        public static CRCAlgorithm MPEG2 { get { return s_LazyMPEG2.Value; } }

        /// <summary> Name:"CRC-32/KOOPM";Width:32;Poly:0x741b8cd7;Init:0xffffffff;Refin:true;Refout:true;Xorout:0xFFFFFFFF;Alias:"";</summary>
        public static CRCAlgorithm KOOPM { get { return s_LazyKOOPM.Value; } }

        /// <summary>  Name:"CRC-32/C";Width:32;Poly:0x1EDC6F41;Init:0xffffffff;Refin:true;Refout:true;Xorout:0xFFFFFFFF;Alias:""; </summary>
        public static CRCAlgorithm C { get { return s_LazyC.Value; } }


        /// <summary> Name:"CRC-32";Width:32;Poly:0x04C11DB7;Init:0xffffffff;Refin:true;Refout:true;Xorout:0xFFFFFFFF;Alias:""; </summary>
        public static CRCAlgorithm DEFAULT { get { return s_LazyDEFAULT.Value; } }

        /// <summary>
        /// At width 32 the mask computes to 0xFFFFFFFF, so no result bits are dropped.
        /// </summary>
        private static readonly Lazy<CRCAlgorithm> s_LazyDEFAULT = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-32", 32, 0x04C11DB7, 0xFFFFFFFF, 0xFFFFFFFF, 1, 1)));
        /// <summary>
        /// Same reflection, init and final XOR as DEFAULT, with only the polynomial changed.
        /// </summary>
        private static readonly Lazy<CRCAlgorithm> s_LazyC = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-32/C", 32, 0x1EDC6F41, 0xFFFFFFFF, 0xFFFFFFFF, 1, 1)));
        /// <summary>
        /// Same settings as DEFAULT apart from the polynomial.
        /// </summary>
        private static readonly Lazy<CRCAlgorithm> s_LazyKOOPM = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-32/KOOPM", 32, 0x741B8CD7, 0xFFFFFFFF, 0xFFFFFFFF, 1, 1)));
        /// <summary>
        /// The only CRC-32 preset here with reflection off, so it uses the left-shifting table and
        /// loop, and it has no final XOR.
        /// </summary>
        private static readonly Lazy<CRCAlgorithm> s_LazyMPEG2 = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-32/MPEG-2", 32, 0x04C11DB7, 0xFFFFFFFF, 0x00000000, 0, 0)));
    }
}
