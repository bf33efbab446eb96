/*
 * Plain data holders for a parsed test record. PSVTestFileInfo keeps the header metadata, almost
 * all as strings, and PSVTestStruct bundles it with a list of header strings and a list of
 * PSVTestData rows.
 */
using System;
using System.Collections.Generic;

namespace Selbera.Comm.Devices.DPC2
{
    public class PSVTestFileInfo
    {
        public string Guid;
        public string Name;
        public string Operator;
        public string Model;
        public string Sn;
        public string TestNotes;
        /// <summary>
        /// Numeric-looking values such as the test time, decimals and counts are stored as text, so
        /// readers must parse them themselves.
        /// </summary>
        public string TestTimeSeconds;
        public string UnitID;
        public string PType;
        public string Decimals;
        public string ActualCount;
        public string StartPTime;
        public string MaxP;
        public string MaxPTime;

        public int DecimalSymbolIndex = 0;
    }

    public class PSVTestStruct
    {
        public PSVTestFileInfo PSVTestFileInfo;
        public List<String> PSVTestHeader;
        public List<PSVTestData> PSVTestDatas;
    }
}
