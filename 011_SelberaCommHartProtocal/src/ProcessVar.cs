/*
 * Wraps the data bytes of a dynamic-variables response. They hold a loop current float, then four
 * groups of one unit code followed by a big-endian four-byte float, for PV, SV, TV and FV.
 */
using System;
using Selbera.Comm.HartProtocal.Common;

namespace Selbera.Comm.HartProtocal
{
    public class ProcessVar
    {
        private byte[] Bytes { get; set; }

        public float Current
        {
            get { return Helper.BytesToFloat(Bytes, 0); }
        }

        public int PVUnitId
        {
            // Each unit code sits one byte before its float, at offsets 4, 9, 14 and 19. A code
            // with no mapping gives 0 rather than an error.
            get { byte unitcode = Bytes[4]; int unitid;  if (HUnitMaps.GetSystemUnitId(unitcode, out unitid)) return unitid; return 0; }
        }

        public float PV
        {
            get { return Helper.BytesToFloat(Bytes, 5); }
        }

        public int SVUnitId
        {
            get { byte unitcode = Bytes[9]; int unitid; if (HUnitMaps.GetSystemUnitId(unitcode, out unitid)) return unitid; return 0; }
        }

        public float SV
        {
            get { return Helper.BytesToFloat(Bytes, 10); }
        }

        public int TVUnitId
        {
            get { byte unitcode = Bytes[14]; int unitid; if (HUnitMaps.GetSystemUnitId(unitcode, out unitid)) return unitid; return 0; }
        }

        public float TV
        {
            get { return Helper.BytesToFloat(Bytes, 15); }
        }

        public int FVUnitId
        {
            get { byte unitcode = Bytes[19]; int unitid; if (HUnitMaps.GetSystemUnitId(unitcode, out unitid)) return unitid; return 0; }
        }

        public float FV
        {
            get { return Helper.BytesToFloat(Bytes, 20); }
        }

        /// <summary>
        /// Five floats and four unit bytes make 24 bytes, and FV runs from offset 20 to 23, so 24
        /// is the least length every getter can read. The array is held by reference, so later
        /// changes to it show in the getters.
        /// </summary>
        public ProcessVar(byte[] bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException("bytes can not be null.");
            if (bytes.Length < 24)
                throw new ArgumentOutOfRangeException("the length of bytes can not be less than 24");

            Bytes = bytes;

        }
    }
}
