/*
 * Holds one shared collection of accuracy units. It is loaded from the AccuracyUnit XML resource
 * the first time Units is read, and later calls reuse it; the private constructor keeps other code
 * from building another copy.
 */
using System;

namespace Selbera.Domain.Mathematics
{
    /// <summary>
    /// 単位コレクションクラス
    /// </summary>
    [Serializable]
    public class AccuracyUnitCollection : DomainUnitCollectionBase
    {
        /// <summary>
        /// シングルトンオブジェクト
        /// </summary>
        private static AccuracyUnitCollection _Units;

        private AccuracyUnitCollection()
        {
            this.LoadXml(global::Selbera.Domain.Properties.Resources.AccuracyUnit);
        }

        /// <summary>
        /// 入出力の単位コレクション
        /// </summary>
        public static AccuracyUnitCollection Units
        {
            get
            {
                if (_Units == null)
                {
                    _Units = new AccuracyUnitCollection();
                }
                return _Units;
            }
        }
    }
    
}
