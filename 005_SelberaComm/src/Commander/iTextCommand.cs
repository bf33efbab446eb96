/*
 * Text command: encodes the string with Encoding.Default unless another encoding is given, then
 * optionally appends postfix bytes to the encoded data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Selbera.Comm.Commander
{
    [Serializable]
    public class iTextCommand : iCommand
    {
        #region Text Command Construct
        /// <summary>
        /// The Encoding property stays at its default, matching the encoding used here.
        /// </summary>
        public iTextCommand(string command)
            : base(Encoding.Default.GetBytes(command))
        {

        }

        public iTextCommand(string command, char[] cmdPostfixs)
            : base(Encoding.Default.GetBytes(command))
        {
            SetCmdPostfixs(cmdPostfixs);
        }

        public iTextCommand(string command, Encoding encoding)
            : base(encoding.GetBytes(command), encoding)
        {

        }

        public iTextCommand(string command, char[] cmdPostfixs, Encoding encoding)
            : base(encoding.GetBytes(command), encoding)
        {
            SetCmdPostfixs(cmdPostfixs);
        }
        #endregion

        protected void SetCmdPostfixs(char[] list)
        {
            // A null or empty list leaves Data unchanged.
            if (list == null || list.Length == 0) return;

            List<byte> lstTmp = new List<byte>(Data);
            // Each char is cast to a byte, keeping only its low 8 bits, so '\n' becomes 0x0A; the
            // command's Encoding is not applied.
            for (int i = 0; i < list.Length; i++)
                lstTmp.Add((byte)list[i]);

            Data = lstTmp.ToArray();
        }

        protected void SetCmdPostfixs(byte[] list)
        {
            if (list == null || list.Length == 0) return;

            // These bytes are appended raw, without any conversion.
            List<byte> lstTmp = new List<byte>(Data);
            lstTmp.AddRange(list);

            Data = lstTmp.ToArray();
        }
    }
}
