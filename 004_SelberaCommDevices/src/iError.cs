using System.Collections.Generic;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The answer of a call this device does not offer: nothing sent, Fault4000 with the text
    /// given. It converts to any iResponse&lt;T&gt;.
    /// </summary>
    public class iError : iResponse
    {
        public iError(string description)
            : base(new List<iResult>(), new iErrorCode(iErrorCode.Fault4000.Code, description))
        {
        }
    }

    /// <summary>
    /// A failed response that carries its error code.
    /// </summary>
    public class iErrorResponse<T> : iResponse<T>
    {
        public iErrorResponse(List<iResult> content, iErrorCode errorCode)
            : base(content, errorCode)
        {
        }
    }
}
