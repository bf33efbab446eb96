namespace Bots.TestBench.Device.PelveLin.CRC
{
    /// <summary>
    /// Class to hold CRC calculation/initialization information.
    /// </summary>
    public class CRCAlgorithmParameter
    {
        #region Private Fields

        /// <summary>
        /// These values are set only by the constructor and are not validated here. CRCAlgorithm
        /// checks that the width is within 8-32.
        /// </summary>
        private string _Name;
        private readonly int _Width;
        private readonly ulong _Polynom;
        private readonly ulong _Init;
        private readonly ulong _Xorout;
        /// <summary>
        /// The reflect flags are ints, and CRCAlgorithm treats any nonzero value as true.
        /// </summary>
        private readonly int _Refin;
        private readonly int _Refout;

        private readonly ulong _CrcMask;
        private readonly ulong _CrcHighbit;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// 算法名称.
        /// </summary>
        public string Name { get { return _Name; } }

        /// <summary>
        /// 除数的比特长度（去掉最高比特1）.
        /// </summary>
        public int Width { get { return _Width; } }

        /// <summary>
        /// 生成多项式简写.
        /// </summary>
        public ulong Polynom { get { return _Polynom; } }

        /// <summary>
        /// 初始值.
        /// </summary>
        public ulong Init { get { return _Init; } }

        // Common Parameters

        /// <summary>
        /// 结果异或值.
        /// </summary>
        public ulong Xorout { get { return _Xorout; } }

        /// <summary>
        /// 输入数据是否反转.
        /// </summary>
        public int ReflectIn { get { return _Refin; } }

        /// <summary>
        /// 运算结果是否要反射.
        /// </summary>
        public int ReflectOut { get { return _Refout; } }

        /// <summary>
        /// 按位与运算拿到计算结构.
        /// </summary>
        public ulong CrcMask { get { return _CrcMask; } }

        /// <summary>
        /// 按位与验证最高位.
        /// </summary>
        public ulong CrcHighbit { get { return _CrcHighbit; } }

        #endregion Public Properties

        #region Contructor

        /// <summary>
        /// Init paramter.
        /// </summary>
        /// <param name="name">Algorithm name.</param>
        /// <param name="width">Bit-width of algorithm.</param>
        /// <param name="polynom">Polynomial with implicit +1 generator.</param>
        /// <param name="init">Initial value.</param>
        /// <param name="refin">Input value processing.</param>
        /// <param name="refout">Output value processing.</param>
        /// <param name="xorout">Value to be added.</param>
        public CRCAlgorithmParameter(string name, int width, ulong polynom, ulong init, ulong xorout, int refin, int refout)
        {
            _Name = name;
            _Width = width;
            _Polynom = polynom;
            _Init = init;
            _Refin = refin;
            _Refout = refout;
            _Xorout = xorout;
            // Equals (1 << width) - 1, but no shift exceeds width-1. For width 16: (0x8000 - 1) <<
            // 1 | 1 = 0xFFFF. For width 8 it is 0xFF.
            _CrcMask = (((1ul << (width - 1)) - 1ul) << 1) | 1ul;
            // Top register bit, 0x8000 for width 16. The table build tests it before each left
            // shift to decide whether to XOR in the polynomial.
            _CrcHighbit = 1ul << (width - 1);
        }

        #endregion Contructor

        #region Override Methods
        
        /// <summary>
        /// Name of calcuation algorithm.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion
    }
}
