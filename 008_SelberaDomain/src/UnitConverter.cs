/*
 * Converts numbers between units whose equivalences reduce to the same base reference, using each
 * unit's scale K and offset B against that base, and reports whether two units can be bridged.
 * Identical units skip the arithmetic, and units with different base references give NaN, or zero
 * in the decimal overload.
 */
using System;

namespace Selbera.Domain
{
    /// <summary>
    /// 单位转换器
    /// </summary>
    [Serializable]
    public class UnitConverter
    {
        /// <summary>
        /// 单位转换
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="currentUnit">值的当前单位</param>
        /// <param name="targetUnit">要转换到的目标单位</param>
        /// <returns>带有目标单位的值（如果数据有误，或不是同基类单位，或不是同省份（指普通单位与Span起始时间单位、Span时间范围单位之间）同基类单位，返回double.NaN）</returns>
        public static double Transfer(double value, Unit currentUnit, Unit targetUnit)
        {
            if (currentUnit == targetUnit) return value;

            var Equivalence_C = currentUnit.Equivalence.EquivalentToBase();
            var Equivalence_T = targetUnit.Equivalence.EquivalentToBase();
            // The current offset and scale are removed and the target's are applied; e.g. from
            // K=1, B=0 to K=1.8, B=32, the value 100 becomes 100 * 1.8 + 32 = 212. The work is
            // done in decimal, so a NaN, infinite or out-of-range double throws OverflowException
            // at the cast.
            if (Equivalence_C.ReferenceID == Equivalence_T.ReferenceID) return (double)(((decimal)value - Equivalence_C.B) * Equivalence_T.K / Equivalence_C.K + Equivalence_T.B);

            return double.NaN;
        }

        /// <summary>
        /// 单位转换
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="currentUnit">值的当前单位</param>
        /// <param name="targetUnit">要转换到的目标单位</param>
        /// <returns>带有目标单位的值（如果数据有误，或不是同基类单位，返回double.NaN）</returns>
        public static double Transfer_Span(double value, Unit currentUnit, Unit targetUnit)
        {
            if (currentUnit == targetUnit) return value;

            var Equivalence_C = currentUnit.Equivalence.EquivalentToBase();
            var Equivalence_T = targetUnit.Equivalence.EquivalentToBase();
            // Span conversion only scales and ignores both offsets; e.g. from K=1 to K=60, the
            // value 2 becomes 120.
            if (Equivalence_C.ReferenceID == Equivalence_T.ReferenceID) return (double)((decimal)value * Equivalence_T.K / Equivalence_C.K);

            return double.NaN;
        }

        /// <summary>
        /// 单位转换
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="currentUnit">值的当前单位</param>
        /// <param name="targetUnit">要转换到的目标单位</param>
        /// <returns>带有目标单位的值（如果数据有误，或不是同基类单位，或不是同省份（指普通单位与Span起始时间单位、Span时间范围单位之间）同基类单位，返回decimal.Zero）</returns>
        public static decimal Transfer(decimal value, Unit currentUnit, Unit targetUnit)
        {
            if (currentUnit == targetUnit) return value;

            var Equivalence_C = currentUnit.Equivalence.EquivalentToBase();
            var Equivalence_T = targetUnit.Equivalence.EquivalentToBase();
            if (Equivalence_C.ReferenceID == Equivalence_T.ReferenceID) return (value - Equivalence_C.B) * Equivalence_T.K / Equivalence_C.K + Equivalence_T.B;

            // decimal has no NaN, so failure is reported as decimal.Zero.
            return decimal.Zero;
        }

        /// <summary>
        /// 检查是否存在桥单位
        /// </summary>
        /// <param name="currentUnit">当前单位</param>
        /// <param name="targetUnit">目标单位</param>
        /// <returns>返回一个值，该值指示是否存在桥单位</returns>
        public static bool HasBridge(Unit currentUnit, Unit targetUnit)
        {
            if (currentUnit == targetUnit) return true;
            // This compares GetBaseID of the two equivalences, while Transfer tests the
            // ReferenceID returned by EquivalentToBase, which is a separate call.
            return currentUnit.Equivalence.GetBaseID() == targetUnit.Equivalence.GetBaseID();
        }
    }
}
