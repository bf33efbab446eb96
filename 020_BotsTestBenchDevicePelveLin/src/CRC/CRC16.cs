/*
 * Gives ready-made CRC-16 calculators, each built from a fixed parameter set on first access
 * through Lazy<T> and reused after that. Building one creates its 256-entry table, so unused
 * presets cost nothing. DEFAULT and CCITT_FALSE read the same Lazy field and so return the same
 * instance.
 */
using System;

namespace Bots.TestBench.Device.PelveLin.CRC
{
    /// <summary>
    /// Common list of standard CRC16 algorithm.
    /// </summary>
    public static class CRC16
    {
        /// <summary> Name:"CRC-16/CCITT";Width:16;Poly:0x1021;Init:0x0000;Refin:true; Refout:true;Xorout:0x0000;Alias:"CRC-16/X-25,CRC-16/CCITT-TRUE, CRC-CCITT"; </summary>
        public static CRCAlgorithm CCITT { get { return s_LazyCCITT.Value; } }

        /// <summary> Name:"CRC-16/CCITT-FALSE";Width:16;Poly:0x1021;Init:0xFFFF;Refin:false; Refout:false;Xorout:0x0000;Alias:"CRC-16/AUTOSAR, CRC-16/IBM-3740"; </summary>
        public static CRCAlgorithm DEFAULT { get { return s_LazyCCITT_FALSE.Value; } }

        /// <summary> Name:"CRC-16/CCITT-FALSE";Width:16;Poly:0x1021;Init:0xFFFF;Refin:false; Refout:false;Xorout:0x0000;Alias:"CRC-16/AUTOSAR, CRC-16/IBM-3740"; </summary>
        public static CRCAlgorithm CCITT_FALSE { get { return s_LazyCCITT_FALSE.Value; } }

        /// <summary> Name:"CRC-16/IBM";Width:16;Poly:0x8005;Init:0x0000;Refin:true; Refout:true;Xorout:0x0000;Alias:"CRC-16, CRC-16/ARC, CRC-16/LHA"; </summary>
        public static CRCAlgorithm IBM { get { return s_LazyIBM.Value; } }

        /// <summary> Name:"CRC-16/MAXIM";Width:16;Poly:0x8005;Init:0x0000;Refin:true; Refout:true;Xorout:0xFFFF;Alias:"CRC-16/MAXIM-DOW"; </summary>
        public static CRCAlgorithm MAXIM { get { return s_LazyMAXIM.Value; } }

        /// <summary> Name:"CRC-16/USB";Width:16;Poly:0x8005;Init:0xFFFF;Refin:true; Refout:true;Xorout:0xFFFF;Alias:""; </summary>
        public static CRCAlgorithm USB { get { return s_LazyUSB.Value; } }

        /// <summary> Name:"CRC-16/MODBUS";Width:16;Poly:0x8005;Init:0xFFFF;Refin:true; Refout:true;Xorout:0x0000;Alias:""; </summary>
        public static CRCAlgorithm MODBUS { get { return s_LazyMODBUS.Value; } }

        /// <summary> Name:"CRC-16/X25";Width:16;Poly:0x1021;Init:0xFFFF;Refin:true; Refout:true;Xorout:0xFFFF;Alias:""; </summary>
        public static CRCAlgorithm X25 { get { return s_LazyX25.Value; } }

        /// <summary> Name:"CRC-16/XMODEM";Width:16;Poly:0x1021;Init:0x0000;Refin:false; Refout:false;Xorout:0x0000;Alias:"CRC-16/ZMODEM, CRC-16/ACORN"; </summary>
        public static CRCAlgorithm XMODEM { get { return s_LazyXMODEM.Value; } }

        /// <summary> Name:"CRC-16/DNP";Width:16;Poly:0x3D65;Init:0x0000;Refin:true; Refout:true;Xorout:0xFFFF;Alias:""; </summary>
        public static CRCAlgorithm DNP { get { return s_LazyDNP.Value; } }

        /// <summary>
        /// Arguments follow the constructor order name, width, polynomial, init, xorout, refin,
        /// refout, so the fifth value is the final XOR and the last two are the reflect flags,
        /// unlike the order in the summaries above.
        /// </summary>
        private static readonly Lazy<CRCAlgorithm> s_LazyCCITT = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-16/CCITT", 16, 0x1021, 0x0000, 0x0000, 1, 1)));
        /// <summary>
        /// Shared by DEFAULT and CCITT_FALSE; with both reflect flags 0, CheckSum takes its
        /// left-shifting path.
        /// </summary>
        private static readonly Lazy<CRCAlgorithm> s_LazyCCITT_FALSE = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-16/CCITT-FALSE", 16, 0x1021, 0xFFFF, 0x0000, 0, 0)));
        private static readonly Lazy<CRCAlgorithm> s_LazyIBM = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-16/IBM", 16, 0x8005, 0x0000, 0x0000, 1, 1)));
        /// <summary>
        /// Differs from IBM only in the final XOR of 0xFFFF, which inverts every bit of the IBM
        /// result.
        /// </summary>
        private static readonly Lazy<CRCAlgorithm> s_LazyMAXIM = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-16/MAXIM", 16, 0x8005, 0x0000, 0xFFFF, 1, 1)));
        /// <summary>
        /// Same as MODBUS below except for the final XOR of 0xFFFF.
        /// </summary>
        private static readonly Lazy<CRCAlgorithm> s_LazyUSB = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-16/USB", 16, 0x8005, 0xFFFF, 0xFFFF, 1, 1)));
        private static readonly Lazy<CRCAlgorithm> s_LazyMODBUS = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-16/MODBUS", 16, 0x8005, 0xFFFF, 0x0000, 1, 1)));
        /// <summary>
        /// Same polynomial and reflection as CCITT, but starts from 0xFFFF and inverts the result.
        /// </summary>
        private static readonly Lazy<CRCAlgorithm> s_LazyX25 = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-16/X25", 16, 0x1021, 0xFFFF, 0xFFFF, 1, 1)));
        /// <summary>
        /// The unreflected twin of CCITT: same polynomial and init, processed most significant bit
        /// first.
        /// </summary>
        private static readonly Lazy<CRCAlgorithm> s_LazyXMODEM = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-16/XMODEM", 16, 0x1021, 0x0000, 0x0000, 0, 0)));
        /// <summary>
        /// Reflected, with the result inverted by the final XOR of 0xFFFF.
        /// </summary>
        private static readonly Lazy<CRCAlgorithm> s_LazyDNP = new Lazy<CRCAlgorithm>(() => new CRCAlgorithm(new CRCAlgorithmParameter("CRC-16/DNP", 16, 0x3D65, 0x0000, 0xFFFF, 1, 1)));

    }
}
