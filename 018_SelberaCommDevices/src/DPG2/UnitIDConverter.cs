using System;
using System.Collections.Generic;
using Selbera.Domain;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Data.DPG2
{
    /// <summary>
    /// 每一台设备上不同的单位 对应的编码 《211H 和 211D》或其他通信协议中 是不一致的！
    /// 115系列 在 211H协议中，InChH2O 还分 4 度水 和 20度水，其编码就真的不一样！
    /// </summary>
    public static class UnitIDConverter
    {
        /// <summary>
        /// Built on first read and then reused. Several keys share one name, such as inH2O and
        /// inH2O_4C both giving "INH2O", so reversing this map cannot tell the variants apart.
        /// </summary>
        private static Dictionary<Unit, string> _UnitStringDictionary;
        public static Dictionary<Unit, string> UnitStringDictionary
        {
            get
            {
                // Every access after the first returns the same instance, so callers share one
                // dictionary.
                if (_UnitStringDictionary == null)
                {
                    lock (_lock)
                    {
                        _UnitStringDictionary = new Dictionary<Unit, string>();
                        _UnitStringDictionary.Add(PressureUnit.kg_cm2, "KGF");
                        _UnitStringDictionary.Add(PressureUnit.inH2O, "INH2O");
                        // Two temperature variants of a unit map to the same string here. Adding a
                        // distinct key for a variant must not reuse an existing key, or Add
                        // throws.
                        _UnitStringDictionary.Add(PressureUnit.inH2O_4C, "INH2O");
                        _UnitStringDictionary.Add(PressureUnit.mmH2O, "H2O");
                        _UnitStringDictionary.Add(PressureUnit.mmH2O_4C, "H2O");
                        _UnitStringDictionary.Add(PressureUnit.inHg, "INHG");
                        _UnitStringDictionary.Add(PressureUnit.inHg_0C, "INHG");
                        _UnitStringDictionary.Add(PressureUnit.mmHg, "HG");
                        _UnitStringDictionary.Add(PressureUnit.mmHg_0C, "HG");
                        _UnitStringDictionary.Add(PressureUnit.psi, "PSI");
                        _UnitStringDictionary.Add(PressureUnit.mbar, "MBAR");
                        _UnitStringDictionary.Add(PressureUnit.bar, "BAR");
                        _UnitStringDictionary.Add(PressureUnit.Pa, "PA");
                        _UnitStringDictionary.Add(PressureUnit.kPa, "KPA");
                        _UnitStringDictionary.Add(PressureUnit.MPa, "MPA");
                    }
                }
                return _UnitStringDictionary;
            }
        }

        /// <summary>
        /// Unit codes for the 211H protocol. Codes run 1 to 11, and each temperature variant shares
        /// its base unit's code, so a code read back from the device cannot recover the variant.
        /// </summary>
        private static Dictionary<Unit, Int32> _UnitCodeDictionary_211H;
        public static Dictionary<Unit, Int32> UnitCodeDictionary_211H
        {
            get
            {
                if (_UnitCodeDictionary_211H == null)
                {
                    lock (_lock)
                    {
                        _UnitCodeDictionary_211H = new Dictionary<Unit, int>();
                        _UnitCodeDictionary_211H.Add(PressureUnit.kg_cm2, 1);
                        _UnitCodeDictionary_211H.Add(PressureUnit.inH2O, 2);
                        // inH2O_4C shares code 2 with inH2O in this table.
                        _UnitCodeDictionary_211H.Add(PressureUnit.inH2O_4C, 2);
                        _UnitCodeDictionary_211H.Add(PressureUnit.mmH2O, 3);
                        _UnitCodeDictionary_211H.Add(PressureUnit.mmH2O_4C, 3);
                        _UnitCodeDictionary_211H.Add(PressureUnit.inHg, 4);
                        _UnitCodeDictionary_211H.Add(PressureUnit.inHg_0C, 4);
                        _UnitCodeDictionary_211H.Add(PressureUnit.mmHg, 5);
                        _UnitCodeDictionary_211H.Add(PressureUnit.mmHg_0C, 5);
                        _UnitCodeDictionary_211H.Add(PressureUnit.psi, 6);
                        _UnitCodeDictionary_211H.Add(PressureUnit.mbar, 7);
                        _UnitCodeDictionary_211H.Add(PressureUnit.bar, 8);
                        _UnitCodeDictionary_211H.Add(PressureUnit.Pa, 9);
                        _UnitCodeDictionary_211H.Add(PressureUnit.kPa, 10);
                        _UnitCodeDictionary_211H.Add(PressureUnit.MPa, 11);
                    }
                }
                return _UnitCodeDictionary_211H;
            }
        }


        /// <summary>
        /// Unit codes for the 211D protocol. The table currently holds the same values as 211H but
        /// is kept separate so the two protocols can diverge without affecting each other.
        /// </summary>
        private static Dictionary<Unit, Int32> _UnitCodeDictionary_211D;
        public static Dictionary<Unit, Int32> UnitCodeDictionary_211D 
        {
            get 
            {
                if (_UnitCodeDictionary_211D == null)
                {
                    lock (_lock)
                    {
                        _UnitCodeDictionary_211D = new Dictionary<Unit, int>();
                        _UnitCodeDictionary_211D.Add(PressureUnit.kg_cm2, 1);
                        _UnitCodeDictionary_211D.Add(PressureUnit.inH2O, 2);
                        _UnitCodeDictionary_211D.Add(PressureUnit.inH2O_4C, 2);
                        _UnitCodeDictionary_211D.Add(PressureUnit.mmH2O, 3);
                        _UnitCodeDictionary_211D.Add(PressureUnit.mmH2O_4C, 3);
                        _UnitCodeDictionary_211D.Add(PressureUnit.inHg, 4);
                        _UnitCodeDictionary_211D.Add(PressureUnit.inHg_0C, 4);
                        _UnitCodeDictionary_211D.Add(PressureUnit.mmHg, 5);
                        _UnitCodeDictionary_211D.Add(PressureUnit.mmHg_0C, 5);
                        _UnitCodeDictionary_211D.Add(PressureUnit.psi, 6);
                        _UnitCodeDictionary_211D.Add(PressureUnit.mbar, 7);
                        _UnitCodeDictionary_211D.Add(PressureUnit.bar, 8);
                        _UnitCodeDictionary_211D.Add(PressureUnit.Pa, 9);
                        _UnitCodeDictionary_211D.Add(PressureUnit.kPa, 10);
                        _UnitCodeDictionary_211D.Add(PressureUnit.MPa, 11);
                    }
                }
                return _UnitCodeDictionary_211D; 
            }
        }


        /// <summary>
        /// One lock object is shared by all three tables. It is declared last, but as a static
        /// initializer it runs before any property can be read.
        /// </summary>
        private static object _lock = new object();

    }


}
