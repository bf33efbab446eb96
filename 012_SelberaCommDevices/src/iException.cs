using System;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// A device call that failed, with its error code.
    /// </summary>
    [Serializable]
    public class iException : Exception
    {
        public iException(iErrorCode errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public iErrorCode ErrorCode { get; private set; }
    }
}
