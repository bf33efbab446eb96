/*
 * Gives ready-made CRC-8 calculators, each built on first access through Lazy<T> and reused after
 * that. Arguments run name, width, polynomial, init, xorout, refin, refout.
 */
using System;

namespace Bots.TestBench.Device.PelveLin.CRC
{
    /// <summary>
    /// Common list of standard CRC8 algorithm.
    /// </summary>
    public static class CRC8
    {
        /// <summary>Name:"CRC-8"; Width:8;Poly:0x07;Init:0x00;Refin:false;
        ///     Refout:false; Xorout:0x00;Alias:"CRC-8/SMBUS";</summary>
        public static CRCAlgorithm DEFAULT { get { return s_lazyDefault.Value; } }

        /// <summary> Name:"CRC-8/ITU"; Width:8;Poly:0x07;Init:0x00;Refin:false;
        ///     Refout:false;Xorout:0x55;Alias:"CRC-8/ATM,CRC-8-ATM";</summary>
        public static CRCAlgorithm ITU { get { return s_lazyITU.Value; } }

        /// <summary> Name:"CRC-8/ROHC";Width:8;Poly:0x07;Init:0xFF;Refin:true; Refout:true;Xorout:0x00;Alias:"";</summary>
        public static CRCAlgorithm ROHC { get { return s_lazyROHC.Value; } }

        /// <summary> Name:"CRC-8/MAXIM";Width:8;Poly:0x31;Init:0x00;Refin:true; Refout:true;Xorout:0x00;Alias:"CRC-8/Dallas-1-Wire";</summary>
        public static CRCAlgorithm MAXIM { get { return s_lazyMAXIM.Value; } }

        /// <summary>
        /// At width 8 the table build shifts each byte by 0, and CheckSum's unreflected path
        /// indexes the table with crc &gt;&gt; 0, that is the whole register.
        /// </summary>
        private static readonly Lazy<CRCAlgorithm> s_lazyDefault = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-8", 8, 0x7, 0x00, 0x0, 0, 0)));
        /// <summary>
        /// Same as the default except that the result is XORed with 0x55.
        /// </summary>
        private static readonly Lazy<CRCAlgorithm> s_lazyITU = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-8/ITU", 8, 0x07, 0x00, 0x55, 0, 0)));
        /// <summary>
        /// Reflected and starting from 0xFF, so it uses the right-shifting loop.
        /// </summary>
        private static readonly Lazy<CRCAlgorithm> s_lazyROHC = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-8/ROHC", 8, 0x07, 0xFF, 0x00, 1, 1)));
        /// <summary>
        /// Reflected with polynomial 0x31: the table is built from reflected bytes and then
        /// reflected back across all 8 bits.
        /// </summary>
        private static readonly Lazy<CRCAlgorithm> s_lazyMAXIM = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-8/MAXIM", 8, 0x31, 0x00, 0x00, 1, 1)));

    }
}
