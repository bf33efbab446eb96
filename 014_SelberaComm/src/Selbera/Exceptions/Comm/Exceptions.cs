/*
 * Defines exception types for communication errors, each keeping its text in a read-only
 * ExceptionDescription property beside the base Message. ArgumentCommException derives from
 * ArgumentException and also records the parameter name. TimeoutCommException derives from
 * TimeoutException and keeps the timeout it was given. ConnectCommException, CompareException and
 * MachineException derive from Exception.
 */
using System;

namespace Selbera.Exceptions.Comm
{
    /// <summary>
    /// 参数错误异常类
    /// </summary>
    [Serializable]
    public class ArgumentCommException : System.ArgumentException
    {
        /// <summary>
        /// paramName goes only to the ArgumentException base, while description becomes both the
        /// base message and ExceptionDescription.
        /// </summary>
        public ArgumentCommException(string description, string paramName)
            : base(description, paramName)
        {
            this.ExceptionDescription = description;
        }

        public string ExceptionDescription
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// 连接错误异常类
    /// </summary>
    [Serializable]
    public class ConnectCommException : System.Exception
    {
        /// <summary>
        /// The parameterless form uses "Connect Failed" as both the message and the description.
        /// </summary>
        public ConnectCommException()
            : this("Connect Failed")
        {
        }

        public ConnectCommException(string description)
            : base(description)
        {
            this.ExceptionDescription = description;
        }

        public string ExceptionDescription
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// 连接超时异常类
    /// </summary>
    [Serializable]
    public class TimeoutCommException : System.TimeoutException
    {
        /// <summary>
        /// When only the timeout is given, "Execute Timeout" becomes the description; TimeoutMSec
        /// keeps the int exactly as passed, with no range check.
        /// </summary>
        public TimeoutCommException(int timeoutMSec)
            : this("Execute Timeout", timeoutMSec)
        {
        }

        public TimeoutCommException(string description, int timeoutMSec)
            : base(description)
        {
            this.ExceptionDescription = description;
            this.TimeoutMSec = timeoutMSec;
        }

        public string ExceptionDescription
        {
            get;
            private set;
        }

        public int TimeoutMSec
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// 比较数据错误异常类
    /// </summary>
    [Serializable]
    public class CompareException : System.Exception
    {
        private string _description = null;

        public CompareException(string description)
            : base(description)
        {
            // The null-or-blank check runs after base(description) has already taken the argument,
            // so Message keeps the original text and only ExceptionDescription falls back to
            // "Cannot Compare".
            if (description == null || description.Trim() == string.Empty)
                description = "Cannot Compare";

            _description = description;
        }

        public string ExceptionDescription
        {
            get
            {
                return _description;
            }
        }
    }

    /// <summary>
    /// 异常状态的异常
    /// </summary>
    [Serializable]
    public class MachineException : System.Exception
    {
        private string _description = null;

        public MachineException(string description)
            : base(description)
        {
            // Works in the same order as CompareException: Message keeps the argument as given,
            // and ExceptionDescription falls back to "Abnormal Machine" for null or
            // whitespace-only input.
            if (description == null || description.Trim() == string.Empty)
                description = "Abnormal Machine";

            _description = description;
        }

        public string ExceptionDescription
        {
            get
            {
                return _description;
            }
        }
    }
}
