using System.Collections.Generic;
using Selbera.Comm.HartProtocal.Common;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// HartError is the base class that indicate a error occurred between Xmas and Hart device.
    /// HartError has two sub classes to indicate different error reasons:
    /// HartCommunicationError to indicate a communication error reported by Hart device.
    /// HartCommandError to indicate a command error reported by Hart device.
    /// </summary>
    public class HartError
    {
        /// <summary>
        /// The error code indicated the error reason.
        /// </summary>
        private HartErrorCode _errorCode;
        /// <summary>
        /// The error code indicated the error reason.
        /// </summary>
        public HartErrorCode ErrorCode
        {
            get { return _errorCode; }
        }

        /// <summary>
        /// The detail of error raised by Hart device.
        /// </summary>
        private string _message = null;
        /// <summary>
        /// The detail of error raised by Hart device.
        /// </summary>
        public string Message
        {
            get { return _message; }
            // Message stays writable even on the shared NoError and DatalinkNotReadyError
            // instances. Setting it there changes it for every holder.
            set { _message = value; }
        }

        /// <summary>
        /// Show the error just a warning.
        /// </summary>
        public virtual bool IsWarning { get { return false; } }

        /// <summary>
        /// The command that has error.
        /// </summary>
        private byte _command = 0xFF;
        /// <summary>
        /// The command that has error.
        /// </summary>
        public byte Command
        {
            get { return _command; }
        }

        /// <summary>
        /// The constructor to init .
        /// </summary>
        /// <param name="errCode"></param>
        /// <param name="msg"></param>
        /// <param name="command"></param>
        internal HartError(HartErrorCode errCode, string msg, byte command)
        {
            this._errorCode = errCode;
            this._message = msg;
            this._command = command;
        }

        /// <summary>
        /// The factory messages start with the command number in decimal. For example, command 3
        /// gives "3 No Response.".
        /// </summary>
        internal static HartError NoResponseError(byte command)
        {
            return new HartError(HartErrorCode.NoResponse, string.Format("{0:d} No Response.", command), command);
        }

        internal static HartError FrameParseError(byte command)
        {
            return new HartError(HartErrorCode.FrameParse, string.Format("{0:d} Frame parse error.", command), command);
        }

        internal static HartError FrameLengthError(byte command)
        {
            return new HartError(HartErrorCode.FrameLength, string.Format("{0:d} Frame length error.", command), command);
        }

        internal static HartError NotRequestCommandError(byte command)
        {
            return new HartError(HartErrorCode.NotRequestCommand,
                    string.Format("{0:d} Response command is not the request command.", command), command);
        }

        internal static HartError UnexpectedDeviceError(byte command)
        {
            return new HartError(HartErrorCode.UnexpectedDevice,
                    string.Format("{0:d} The Frame device type is the unexpected device.", command), command);
        }

        internal static HartError NoBurstFrameError()
        {
            // A missing burst frame has no command, so it uses 0xFF, the same value as the field
            // default.
            return new HartError(HartErrorCode.NoBurst, "No Burst frame.", 0xFF);
        }

        internal static HartError CommandParseError(byte command)
        {
            return new HartError(HartErrorCode.CommandParse, string.Format("{0:d} Command response error.", command), command);
        }

        /// <summary>
        /// If there is no error, it is true
        /// </summary>
        public bool IsNoError
        {
            // Only HartErrorCode.None counts as no error. Warnings do not.
            get { if (ErrorCode == HartErrorCode.None) return true; return false; }
        }

        /// <summary>
        /// Null is treated as success, so callers can pass an error that was never set.
        /// </summary>
        public static bool IsNullOrNoError(HartError error)
        {
            if (error == null)
                return true;

            if (error.IsNoError)
                return true;

            return false;
        }

        /// <summary>
        /// The result is an empty key and an empty value when there is no error. Otherwise the key
        /// format depends on the subtype.
        /// </summary>
        public static KeyValuePair<string, string> GetErrorMessage(HartError error)
        {
            if (IsNullOrNoError(error))
                return new KeyValuePair<string, string>(string.Empty, string.Empty);

            // Communication errors use the enum name in the key, for example
            // "Error_Communication".
            if (error is HartCommunicationError)
            {
                HartCommunicationError hce = (HartCommunicationError)error;
                return new KeyValuePair<string, string>(string.Format("Error_{0}", error.ErrorCode.ToString(), hce.CommunicatoinCode), error.Message);
            }
            else if (error is HartCommandError)
            {
                // Command errors combine the numeric error code with the response-code key, and
                // take their text from the response-code table instead of Message.
                HartCommandError hce = (HartCommandError)error;
                KeyValuePair<string, string> ret = HCommandResponseCodes.GetCommandResponseCodeMessage(hce.Command, hce.ResCode);
                return new KeyValuePair<string, string>(string.Format("Error_{0}_{1}", (int)error.ErrorCode, ret.Key), ret.Value);
            }
            else
            {
                // Any other error uses its numeric code and its own Message.
                return new KeyValuePair<string, string>(string.Format("Error_{0}", (int)error.ErrorCode), error.Message);
            }
        }

        /// <summary>
        /// HartError.NoError means no error between Xmas and Hart device.
        /// </summary>
        public static readonly HartError NoError = new HartError(HartErrorCode.None, null, 0xFF);

        /// <summary>
        /// HartError.DatalinkNotReadyError means the Xmas is not connected to the physical layer, like COM Port.
        /// </summary>
        public static readonly HartError DatalinkNotReadyError = new HartError(HartErrorCode.DatalinkNotReady, "No Data link.", 0xFF);
    }


    /// <summary>
    /// HartCommunicationError is a kind of HartError, which is generated by Hart protocal response,
    /// and indicate a communication error occurd on Hart device side.
    /// </summary>
    public class HartCommunicationError : HartError
    {
        /// <summary>
        /// The communication error code defined by Hart protocal.
        /// </summary>
        private byte _communciationCode;
        /// <summary>
        /// The communication error code defined by Hart protocal.
        /// </summary>
        public byte CommunicatoinCode
        {
            get { return _communciationCode; }
        }

        /// <summary>
        /// The message is fixed text. The device's own detail is held only in CommunicatoinCode.
        /// </summary>
        public HartCommunicationError(byte command, byte communicationCode)
            : base(HartErrorCode.Communication, "Hart device report the communication error.", command)
        {
            this._communciationCode = communicationCode;
        }
    }


    /// <summary>
    /// HartCommandError is a kind of HartError, indicating that Hart device has reported
    /// a error so that the comand can not be execuated.
    /// </summary>
    public class HartCommandError : HartError
    {
        /// <summary>
        /// The reponse code reported by Hart device.
        /// </summary>
        private byte _resCode;
        /// <summary>
        /// The reponse code reported by Hart device.
        /// </summary>
        public byte ResCode
        {
            get { return _resCode; }
        }

        /// <summary>
        /// The response code maybe only a warning message.
        /// </summary>
        public override bool IsWarning
        {
            get
            {
                // Only the single and multiple warning types count as warnings. Every other type,
                // including an unrecognised one, is a real error.
                HCommandRCType rctype = HCommandResponseCodes.GetCommandRCType(ResCode);
                if (rctype == HCommandRCType.SingleWarning || rctype == HCommandRCType.MultipleWarning)
                    return true;

                return false;
            }
        }

        public HartCommandError(byte command, byte rescode)
            : base(HartErrorCode.Command, "Command response error.", command)
        {
            this._resCode = rescode;
        }
    }
}
