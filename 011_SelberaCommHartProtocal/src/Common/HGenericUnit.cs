/*
 * Looks up units of one kind T by code or by name, and converts values between two units of that
 * kind. Each lookup reads T's static UnitCollection field through reflection and passes it to
 * HUnit's shared lookups. Both return null when the field is absent, when nothing matches or when
 * anything in the search throws.
 */
namespace Selbera.Comm.HartProtocal.Common
{
    public static class HGenericUnit<T> where T : HUnit, IHUnitConverter
    {
        public static T GetUnitByCode(ushort code)
        {
            var t = typeof(T);
            try
            {
                // GetField finds only a field declared static, public or not. A UnitCollection
                // exposed as a property yields null here, so the method returns null.
                var f = t.GetField("UnitCollection", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
                if (f != null)
                {
                    var x = f.GetValue(null) as T[];
                    // Array covariance lets the T[] be passed as HUnit[] by reference conversion,
                    // with no new array.
                    var y = x as HUnit[];
                    return HUnit.GetUnitByCode(code, y) as T;
                }
            }
            catch (System.Exception)
            {
            }
            // Any exception from reflection or the lookup is swallowed. default(T) is null here
            // because T derives from the class HUnit.
            return default(T);
        }

        public static T GetUnitByName(string name)
        {
            var t = typeof(T);
            try
            {
                var f = t.GetField("UnitCollection", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public);
                if (f != null)
                {
                    var x = f.GetValue(null) as T[];
                    var y = x as HUnit[];
                    return HUnit.GetUnitByName(name, y) as T;
                }
            }
            catch (System.Exception)
            {
            }
            return default(T);
        }

        /// <summary>
        /// A null sourceUnit throws NullReferenceException when Convert is called on it.
        /// </summary>
        public static double Convert(double source, T sourceUnit, T destUnit)
        {
            return ((HUnit)sourceUnit).Convert(source, (HUnit)destUnit);
        }

    }
}
