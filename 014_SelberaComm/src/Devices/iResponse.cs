using System;
using System.Collections.Generic;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Outcome of a device call: every exchange it made (Content) and, when it failed, why
    /// (ErrorCode). As with iResult, IsCorrect is true only from the constructors that take no
    /// error code.
    /// </summary>
    [Serializable]
    public class iResponse
    {
        public iResponse(List<iResult> content)
            : this(content, iErrorCode.Empty, true)
        {
        }

        public iResponse(List<iResult> content, iErrorCode errorCode)
            : this(content, errorCode, false)
        {
        }

        /// <summary>
        /// A response whose outcome the caller states (DPC2's task upload refuses an instrument
        /// category it cannot send this way, with nothing sent).
        /// </summary>
        public iResponse(List<iResult> content, bool isCorrect, iErrorCode errorCode)
            : this(content, errorCode, isCorrect)
        {
        }

        protected iResponse(List<iResult> content, iErrorCode errorCode, bool isCorrect)
        {
            Content = content ?? new List<iResult>();
            ErrorCode = errorCode ?? iErrorCode.Empty;
            IsCorrect = isCorrect;
        }

        public bool IsCorrect { get; private set; }

        public iErrorCode ErrorCode { get; private set; }

        public List<iResult> Content { get; private set; }
    }

    /// <summary>
    /// A response that also carries the value read (Result). On failure Result is the value given,
    /// or default.
    /// </summary>
    [Serializable]
    public class iResponse<T> : iResponse
    {
        /// <summary>
        /// Nothing exchanged and nothing read.
        /// </summary>
        public iResponse()
            : this(new List<iResult>(), default(T))
        {
        }

        public iResponse(List<iResult> content, T result)
            : base(content, iErrorCode.Empty, true)
        {
            Result = result;
        }

        public iResponse(List<iResult> content, iErrorCode errorCode)
            : this(content, errorCode, default(T))
        {
        }

        public iResponse(List<iResult> content, iErrorCode errorCode, T result)
            : base(content, errorCode, false)
        {
            Result = result;
        }

        public T Result { get; private set; }

        public static implicit operator iResponse<T>(iError error)
        {
            return new iResponse<T>(error.Content, error.ErrorCode);
        }
    }
}
