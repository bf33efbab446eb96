/*
 * Holds one shared collection of time units. It is loaded from the TimeUUnit XML resource the
 * first time Units is read and returned to every later caller; the private constructor keeps other
 * code from building another copy.
 */
namespace Selbera.Domain.TimeU
{
    using System;

    /// <summary>
    /// 時間単位コレクションクラス
    /// </summary>
    [Serializable]
    public class TimeUUnitCollection : DomainUnitCollectionBase
    {
        /// <summary>
        /// シングルトンオブジェクト
        /// </summary>
        private static TimeUUnitCollection _Units;

        private TimeUUnitCollection()
        {
            this.LoadXml(global::Selbera.Domain.Properties.Resources.TimeUUnit);
        }


        /// <summary>
        /// 入出力の単位コレクション
        /// </summary>
        public static TimeUUnitCollection Units
        {
            get
            {
                if (_Units == null)
                {
                    _Units = new TimeUUnitCollection();
                }
                return _Units;
            }
        }
    }
}
