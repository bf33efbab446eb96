/*
 * Represents a digital signal as a double: 1 means on, 0 off and -1 undefined. Both constructors
 * set Unit to unknown. IsEmpty tests only for -1. ToString prints "---" for every value other than
 * 1 and 0. A default(Switch) holds 0, so it reads as OFF and not empty.
 */
using System;
using Selbera.Domain.Mechanics;
using Selbera.Exceptions.Domain;
using Selbera.Exceptions;

namespace Selbera.Domain.Electricity
{
    /// <summary>
    /// 数字量，用于对接数字量输入输出。
    /// </summary>
    [Serializable]
    public struct Switch : IPhysicalQuantity
    {
        /// <summary>
        /// 声明存储开关状态的私有变量
        /// </summary>
        private double _value;

        /// <summary>
        /// 合闸为1，分闸为0，未定义为-1
        /// </summary>
        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// 数值单位
        /// </summary>
        public Unit Unit
        {
            get;
            set;
        }
        /// <summary>
        /// 初始化为空开关
        /// </summary>
        public static Switch Empty
        {
            get
            {
                // Uses the double constructor with -1, the exact value IsEmpty tests for.
                return new Switch(-1);
            }
        }
        /// <summary>
        /// 初始化开关
        /// </summary>
        /// <param name="isOn">是否合闸，空给出无定义开关</param>
        public Switch(bool? isOn)
            : this()
        {
            // A null argument becomes -1, so Switch(null) and Empty are indistinguishable.
            if (!isOn.HasValue) this._value = -1;
            else if (isOn.Value) this._value = 1;
            else this._value = 0;
            this.Unit = Domain.Unit.unknown;
        }

        public Switch(double value)
            : this()
        {
            // No range check: a value such as 0.5 is neither on, off nor empty.
            _value = value;
            this.Unit = Domain.Unit.unknown;
        }
        /// <summary>
        /// 是否未定义合闸或分闸
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // Exact comparison, so only a stored -1 counts as empty.
            return _value == -1;
        }

        public override string ToString()
        {
            if (Value == 1) return "ON";
            else if (Value == 0) return "OFF";
            // Reached for -1 and for any other value that is not exactly 1 or 0.
            return "---";
        }
    }
}
