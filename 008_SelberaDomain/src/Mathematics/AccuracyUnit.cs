/*
 * Exposes the accuracy units as static properties and turns names into units by searching
 * AccuracyUnitCollection. The named units are built once through the general Unit.Parse when the
 * class is first used. Parse, TryParse and IsUnit instead look in the collection loaded from
 * resources and fall back to Unit.unknown.
 */
namespace Selbera.Domain.Mathematics
{
    using System;

    [Serializable]
    public static class AccuracyUnit
    {
        #region Field
        private static readonly Unit _unknown;

        /// <summary>
        /// These fields are filled by the general Unit.Parse, not by the collection search in this
        /// class's own Parse.
        /// </summary>
        private static Unit _Percent = Unit.Parse("%");
        private static Unit _ppm = Unit.Parse("ppm");
        private static Unit _ppb = Unit.Parse("ppb");
        private static Unit _ppt = Unit.Parse("ppt");
        private static Unit _None = Unit.Parse(string.Empty);
        #endregion

        #region Constructor

        static AccuracyUnit()
        {
            _unknown = Unit.unknown;
        }

        #endregion

        #region Properties
        public static Unit unknown
        {
            get { return AccuracyUnit._unknown; }
        }

        public static Unit Percent
        {
            get { return _Percent; }
        }

        public static Unit PartsPerMillion
        {
            get { return _ppm; }
        }

        public static Unit PartsPerBillion
        {
            get { return _ppb; }
        }

        public static Unit PartsPerTrillion
        {
            get { return _ppt; }
        }

        public static Unit None
        {
            get { return _None; }
        }
        #endregion

        #region Util

        /// <summary>
		/// 単位を解析し、インスタンス化する。
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static Unit Parse(string name)
		{
            // Scans the collection in its stored order and returns the first unit whose Contains
            // accepts the name. When two units accept the same name the earlier one wins, and no
            // match gives unknown.
            foreach (Unit unit in AccuracyUnitCollection.Units.UnitsArray)
			{
				if (unit.Contains(name))
					return unit;
			}
			return AccuracyUnit._unknown;
		}

		/// <summary>
		/// 単位を解析し、インスタンス化する。
		/// </summary>
		/// <param name="name">単位</param>
		/// <param name="result"></param>
		/// <returns></returns>
		public static bool TryParse(string name, out Unit result)
		{
			result = AccuracyUnit.Parse(name);
            // result is always assigned, and holds unknown when nothing matched, so callers can
            // read it in either case.
            return (result != unknown);
		}

        /// <summary>
        /// String型変数が単位か判定する
        /// </summary>
        /// <param name="unit">判定変数</param>
        /// <returns></returns>
        public static bool IsUnit(String unit)
        {
            return IsUnit(AccuracyUnit.Parse(unit));
        }
        /// <summary>
        /// Unit単位か判定する
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static bool IsUnit(Unit unit)
        {
            // A unit must pass its own IsUnit check and also belong to AccuracyUnitCollection;
            // IsUnit(string) reaches this overload through Parse.
            if (unit.IsUnit())
            {
                if (AccuracyUnitCollection.Units.Contains(unit)) return true;
                return false;
            }
            return false;
        }

        #endregion

    }
}
