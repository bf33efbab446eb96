/*
 * Defines two exception types for unit and calculation errors, each keeping the text it was given
 * both as Message and as ExceptionDescription.
 */
using System;

namespace Selbera.Exceptions.Domain
{
    /// <summary>
    /// 物理量计算（比较、运算、换算）错误异常类
    /// </summary>
    [Serializable]
    public class CalculateException : System.Exception
    {
        public CalculateException(string description)
            : base(description)
        {
            // ExceptionDescription can only be set here, so it always equals the description given
            // to the constructor.
            this.ExceptionDescription = description;
        }

        public string ExceptionDescription
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// 单位错误异常类
    /// </summary>
    [Serializable]
    public class UnitException : System.Exception
    {
        public UnitException(string description)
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
}
