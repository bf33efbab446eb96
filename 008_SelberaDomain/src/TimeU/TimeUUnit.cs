/*
 * Offers the time units as static properties and maps names or numeric ids to units by searching
 * TimeUUnitCollection. The properties hold units built once by the general Unit.Parse when the
 * class is first used. Parse, TryParse and IsUnit instead search the collection loaded from
 * resources and fall back to Unit.unknown.
 */
namespace Selbera.Domain.TimeU
{
    using System;

	/// <summary>
	/// TimeU用の単位を保持する。
	/// </summary>
    [Serializable()]
	public static class TimeUUnit
	{
		#region Field

        private static readonly Unit _unknown;

        /// <summary>
        /// These fields are filled through Unit.Parse, not through the collection search in this
        /// class's own Parse.
        /// </summary>
        private static Unit _H = Unit.Parse("H");
        private static Unit _min = Unit.Parse("min");
        private static Unit _s = Unit.Parse("s");
        private static Unit _ms = Unit.Parse("ms");
        #endregion

		#region Constructor

        static TimeUUnit()
		{
			_unknown = Unit.unknown;
		}

		#endregion

		#region Properties
		public static Unit unknown
		{
			get { return TimeUUnit._unknown; }
		}

		public static Unit Hours
		{
			get { return _H; }
		}

		public static Unit Minutes
		{
			get { return _min; }
		}

		public static Unit Seconds
		{
			get { return _s; }
		}

		public static Unit Milliseconds
		{
			get { return _ms; }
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
            // Returns the first unit, in stored order, whose Contains accepts the name. A later
            // unit that also accepts the name is never reached, and no match gives unknown.
            foreach (Unit unit in TimeUUnitCollection.Units.UnitsArray)
			{
				if (unit.Contains(name))
					return unit;
			}
			return TimeUUnit._unknown;
		}

		/// <summary>
		/// 単位を解析し、インスタンス化する。
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
        public static Unit Parse(int id)
        {
            // Runs the same first-match search, keyed by numeric id through Unit.Contains(int).
            foreach (Unit unit in TimeUUnitCollection.Units.UnitsArray)
            {
                if (unit.Contains(id))
                    return unit;
            }
            return TimeUUnit._unknown;
        }
        /// <summary>
		/// 単位を解析し、インスタンス化する。
		/// </summary>
		/// <param name="name">単位</param>
		/// <param name="result"></param>
		/// <returns></returns>
		public static bool TryParse(string name, out Unit result)
		{
			result = TimeUUnit.Parse(name);
            // result is always set, and holds unknown when nothing matched.
            return (result != unknown);
		}
        /// <summary>
        /// 単位を解析し、インスタンス化する。
        /// </summary>
        /// <param name="id">単位ID</param>
        /// <param name="result"></param>
        /// <returns></returns>
        public static bool TryParse(int id, out Unit result)
        {
            result = TimeUUnit.Parse(id);
            return (result != unknown);
        }


        /// <summary>
        /// String型変数が単位か判定する
        /// </summary>
        /// <param name="unit">判定変数</param>
        /// <returns></returns>
        public static bool IsUnit(String unit)
        {
            return IsUnit(TimeUUnit.Parse(unit));
        }

        /// <summary>
        /// Int型変数が単位か判定する
        /// </summary>
        /// <param name="id">判定変数</param>
        /// <returns></returns>
        public static bool IsUnit(int id)
        {
            return IsUnit(TimeUUnit.Parse(id));
        }
        
        /// <summary>
        /// Unit単位か判定する
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public static bool IsUnit(Unit unit)
        {
            // The unit's own IsUnit check and membership in TimeUUnitCollection must both pass;
            // IsUnit(string) and IsUnit(int) reduce to this check after Parse.
            if (unit.IsUnit())
            {
                if (TimeUUnitCollection.Units.Contains(unit)) return true;
                return false;
            }
            return false;
        }

		#endregion

	}
}
