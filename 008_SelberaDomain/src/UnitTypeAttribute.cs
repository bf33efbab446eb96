/*
 * Attribute that marks a property or parameter with the Type of the unit class its unit belongs
 * to.
 */
using System;

namespace Selbera.Domain
{
    /// <summary>
    /// 标明单位所属的单位类（如 PressureUnit）
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public class UnitTypeAttribute : Attribute
    {
        public UnitTypeAttribute(Type unitType)
        {
            UnitType = unitType;
        }

        public Type UnitType { get; private set; }
    }
}
