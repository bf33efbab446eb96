using System;

namespace Selbera.Comm.HartProtocal.Common
{
    /// <summary>
    /// A HART unit code and its name, which is the unit's text in Selbera.Domain. A value in this
    /// unit times Scale plus Offset gives the value in the base unit of its kind (Pa, K); each kind
    /// is a subclass, and units of different kinds do not convert.
    /// </summary>
    public class HUnit
    {
        public ushort Code { get; }

        public string Name { get; }

        private readonly double _scale;
        private readonly double _offset;

        protected HUnit(ushort code, string name, double scale, double offset)
        {
            Code = code;
            Name = name;
            _scale = scale;
            _offset = offset;
        }

        public static HUnit GetUnitByCode(ushort code, HUnit[] units)
        {
            return units == null ? null : Array.Find(units, u => u.Code == code);
        }

        public static HUnit GetUnitByName(string name, HUnit[] units)
        {
            return units == null ? null : Array.Find(units, u => u.Name == name);
        }

        /// <summary>
        /// NaN when destUnit is null or of another kind.
        /// </summary>
        public double Convert(double source, HUnit destUnit)
        {
            if (destUnit == null || destUnit.GetType() != GetType())
                return double.NaN;
            return (source * _scale + _offset - destUnit._offset) / destUnit._scale;
        }
    }
}
