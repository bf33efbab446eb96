/*
 * Holds one linear step from a unit to its reference unit, and folds a chain of such steps into a
 * single step to the base unit by looking up each reference in the global UnitCollection.
 */
using System;

namespace Selbera.Domain
{
    /// <summary>
    /// 单位的等价换算：单位 = 参考单位 × K + B
    /// </summary>
    [Serializable]
    public class EquivalentAlgorithm
    {
        public EquivalentAlgorithm(int referenceID, decimal K, decimal B)
        {
            ReferenceID = referenceID;
            this.K = K;
            this.B = B;
        }

        /// <summary>
        /// 参考单位的编号
        /// </summary>
        public int ReferenceID { get; private set; }

        public decimal K { get; private set; }

        public decimal B { get; private set; }

        /// <summary>
        /// 沿参考单位链（在 UnitCollection 中查找）一直换算到基准单位，基准单位以自身为参考
        /// </summary>
        public EquivalentAlgorithm EquivalentToBase()
        {
            var result = this;
            while (true)
            {
                var reference = UnitCollection.Units[result.ReferenceID];
                var next = reference.Equivalence;
                // The walk stops when the reference is not in the table (empty) or refers to
                // itself.
                if (reference.IsEmpty() || next.ReferenceID == result.ReferenceID) return result;
                // Composes two steps: if unit = ref × K + B and ref = next × K2 + B2, then unit =
                // next × (K2·K) + (B2·K + B); for example K=1000, B=0 and K2=2, B2=5 give K=2000,
                // B=5000.
                result = new EquivalentAlgorithm(next.ReferenceID, next.K * result.K, next.B * result.K + result.B);
            }
        }

        /// <summary>
        /// 基准单位的编号
        /// </summary>
        public int GetBaseID()
        {
            return EquivalentToBase().ReferenceID;
        }
    }
}
