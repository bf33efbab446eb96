using System;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// A device call that failed (the reply the parser could not take).
    /// </summary>
    [Serializable]
    public class iException : Exception
    {
        public iException(iErrorCode errorCode, string message)
            : base(message)
        {
        }
    }
}
