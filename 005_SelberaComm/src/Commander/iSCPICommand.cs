/*
 * Joins several SCPI commands into one line with ";:" between them; for example, "A" and "B"
 * become "A;:B". iTextCommand then encodes the line and appends any postfix characters.
 */
using System.Linq;
using System.Text;

namespace Selbera.Comm.Commander
{
    public class iSCPICommand : iTextCommand
    {
        #region SCPI Command Construct
        public iSCPICommand(char[] cmdPostfixs, Encoding encoding, params string[] command)
            : base(string.Join(";:", command), cmdPostfixs, encoding)
        {
        }

        public iSCPICommand(Encoding encoding, params string[] command)
            : base(string.Join(";:", command), encoding)
        {
        }
        #endregion
    }
}
