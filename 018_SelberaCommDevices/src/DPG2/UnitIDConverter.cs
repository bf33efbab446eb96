/*
 * Static lookup tables that map domain pressure units to the text names and numeric codes used by
 * a device protocol. Each of the three tables is built on the first read of its property, under
 * one shared lock, then cached in a static field and returned as the same Dictionary to every
 * caller. Several units share a value: the plain and temperature-qualified forms of the water and
 * mercury columns map to one entry. The tables therefore cannot be inverted into a one-to-one map
 * back to units.
 */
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
        private static Dictionary<Unit, string> _UnitStringDictionary;
        public static Dictionary<Unit, string> UnitStringDictionary
        {
            get
            {
                // The outer check avoids the lock after the first build. The inner check, inside
                // the lock, returns the table another thread built while this one was waiting.
                if (_UnitStringDictionary == null)
                {
                    lock (_lock)
                    {
                        if (_UnitStringDictionary != null) return _UnitStringDictionary;
                        var dictionary = new Dictionary<Unit, string>();
                        dictionary.Add(PressureUnit.kg_cm2, "KGF");
                        dictionary.Add(PressureUnit.inH2O, "INH2O");
                        // inH2O and inH2O_4C both map to INH2O, and the mmH2O, inHg and mmHg pairs
                        // do likewise, so a reverse lookup of INH2O finds two units.
                        dictionary.Add(PressureUnit.inH2O_4C, "INH2O");
                        dictionary.Add(PressureUnit.mmH2O, "H2O");
                        dictionary.Add(PressureUnit.mmH2O_4C, "H2O");
                        dictionary.Add(PressureUnit.inHg, "INHG");
                        dictionary.Add(PressureUnit.inHg_0C, "INHG");
                        dictionary.Add(PressureUnit.mmHg, "HG");
                        dictionary.Add(PressureUnit.mmHg_0C, "HG");
                        dictionary.Add(PressureUnit.psi, "PSI");
                        dictionary.Add(PressureUnit.mbar, "MBAR");
                        dictionary.Add(PressureUnit.bar, "BAR");
                        dictionary.Add(PressureUnit.Pa, "PA");
                        dictionary.Add(PressureUnit.kPa, "KPA");
                        dictionary.Add(PressureUnit.MPa, "MPA");
                        // Assigned only after every Add, so no reader sees a partly filled table.
                        // A duplicate key would make Add throw ArgumentException and leave the
                        // field null.
                        _UnitStringDictionary = dictionary;
                    }
                }
                // Reading a Unit that has no entry through the indexer throws
                // KeyNotFoundException. TryGetValue avoids that.
                return _UnitStringDictionary;
            }
        }

        private static Dictionary<Unit, Int32> _UnitCodeDictionary_211H;
        public static Dictionary<Unit, Int32> UnitCodeDictionary_211H
        {
            get
            {
                if (_UnitCodeDictionary_211H == null)
                {
                    lock (_lock)
                    {
                        if (_UnitCodeDictionary_211H != null) return _UnitCodeDictionary_211H;
                        var dictionary = new Dictionary<Unit, int>();
                        // Codes run from 1 to 11, and paired units share a code: mmHg_0C gives 5,
                        // the same as mmHg.
                        dictionary.Add(PressureUnit.kg_cm2, 1);
                        dictionary.Add(PressureUnit.inH2O, 2);
                        dictionary.Add(PressureUnit.inH2O_4C, 2);
                        dictionary.Add(PressureUnit.mmH2O, 3);
                        dictionary.Add(PressureUnit.mmH2O_4C, 3);
                        dictionary.Add(PressureUnit.inHg, 4);
                        dictionary.Add(PressureUnit.inHg_0C, 4);
                        dictionary.Add(PressureUnit.mmHg, 5);
                        dictionary.Add(PressureUnit.mmHg_0C, 5);
                        dictionary.Add(PressureUnit.psi, 6);
                        dictionary.Add(PressureUnit.mbar, 7);
                        dictionary.Add(PressureUnit.bar, 8);
                        dictionary.Add(PressureUnit.Pa, 9);
                        dictionary.Add(PressureUnit.kPa, 10);
                        dictionary.Add(PressureUnit.MPa, 11);
                        _UnitCodeDictionary_211H = dictionary;
                    }
                }
                return _UnitCodeDictionary_211H;
            }
        }


        private static Dictionary<Unit, Int32> _UnitCodeDictionary_211D;
        public static Dictionary<Unit, Int32> UnitCodeDictionary_211D 
        {
            get 
            {
                if (_UnitCodeDictionary_211D == null)
                {
                    lock (_lock)
                    {
                        if (_UnitCodeDictionary_211D != null) return _UnitCodeDictionary_211D;
                        // Built the same way as the 211H table. As written it gives each unit the
                        // same code, for example bar → 8 in both.
                        var dictionary = new Dictionary<Unit, int>();
                        dictionary.Add(PressureUnit.kg_cm2, 1);
                        dictionary.Add(PressureUnit.inH2O, 2);
                        dictionary.Add(PressureUnit.inH2O_4C, 2);
                        dictionary.Add(PressureUnit.mmH2O, 3);
                        dictionary.Add(PressureUnit.mmH2O_4C, 3);
                        dictionary.Add(PressureUnit.inHg, 4);
                        dictionary.Add(PressureUnit.inHg_0C, 4);
                        dictionary.Add(PressureUnit.mmHg, 5);
                        dictionary.Add(PressureUnit.mmHg_0C, 5);
                        dictionary.Add(PressureUnit.psi, 6);
                        dictionary.Add(PressureUnit.mbar, 7);
                        dictionary.Add(PressureUnit.bar, 8);
                        dictionary.Add(PressureUnit.Pa, 9);
                        dictionary.Add(PressureUnit.kPa, 10);
                        dictionary.Add(PressureUnit.MPa, 11);
                        _UnitCodeDictionary_211D = dictionary;
                    }
                }
                return _UnitCodeDictionary_211D; 
            }
        }


        /// <summary>
        /// Declared after the properties, but static initializers run before any static field of
        /// the class is read, so it is set before a getter locks on it.
        /// </summary>
        private static object _lock = new object();

    }


}
