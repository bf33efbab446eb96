using System;
using System.Text;
using Selbera.Comm.Devices;

namespace Selbera.Comm.Commander
{
    /// <summary>
    /// A SCPI command sent by ASync_SCPI_ECHO_BaseDevice without waiting: it waits in the device's
    /// queue until a reply echoing its header ("HEADER,OK,value") sets Result.
    /// </summary>
    public class AsyncSCPIEchoCommand : iCommand
    {
        public AsyncSCPIEchoCommand(string command, char[] cmdPostfixs, Encoding encoding)
            : base(encoding.GetBytes(command + new string(cmdPostfixs)), encoding)
        {
            // The header is the command up to its first space: "SOURce:VOLTage 2.5" gives
            // "SOURce:VOLTage", "MEASure:PRESsure?" itself.
            CommandHeader = command.Trim().Split(' ')[0];
        }

        public string CommandHeader { get; private set; }

        /// <summary>
        /// A write is answered with "OK"; a query with its value.
        /// </summary>
        public bool IsWriteCommand { get; set; }

        /// <summary>
        /// Null until the reply arrives.
        /// </summary>
        public string Result { get; set; }

        /// <summary>
        /// Set instead of Result when the reply is "HEADER,ERROR,code".
        /// </summary>
        public iErrorCode ErrorCode { get; set; }
    }
}
