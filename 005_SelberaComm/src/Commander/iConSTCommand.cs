using System.Linq;
using System.Text;

namespace Selbera.Comm.Commander
{
    public class iConSTCommand : iTextCommand
    {
        /// <summary>
        /// Builds prefix + address padded to three digits + ":" + mark letter + ":" + command, then
        /// the values joined by ":" if there are any. Example: address 5, mark R, command "X",
        /// values "1","2" gives "005:R:X:1:2".
        /// </summary>
        public iConSTCommand(string cmdPrefix, int address, ConST.RWMark mark, string command, char[] cmdPostfixs, Encoding encoding, params string[] values)
            : base(cmdPrefix + address.ToString().PadLeft(3, '0') + ":" + "RWT"[(int)mark] + ":" + command + (values.Length > 0 ? ":" + string.Join(":", values) : ""), cmdPostfixs, encoding)
        {

        }

        public iConSTCommand(int address, ConST.RWMark mark, string command, char[] cmdPostfixs, Encoding encoding, params string[] values)
            : this(string.Empty, address, mark, command, cmdPostfixs, encoding, values)
        {

        }

        /// <summary>
        /// The char address goes in as is, with no padding.
        /// </summary>
        public iConSTCommand(string cmdPrefix, char address, ConST.RWMark mark, string command, char[] cmdPostfixs, Encoding encoding, params string[] values)
            : base(cmdPrefix + address + ":" + "RWT"[(int)mark] + ":" + command + (values.Length > 0 ? ":" + string.Join(":", values) : ""), cmdPostfixs, encoding)
        {

        }

        public iConSTCommand(char address, ConST.RWMark mark, string command, char[] cmdPostfixs, Encoding encoding, params string[] values)
            : this(string.Empty, address, mark, command, cmdPostfixs, encoding, values)
        {

        }
    }
}
