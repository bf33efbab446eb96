/*
 * Wraps the data bytes of an output-information response and reads each field at a fixed offset.
 * Codes are single bytes, and the range values and damping are big-endian four-byte floats read
 * through Helper.BytesToFloat.
 */
using System;
using Selbera.Comm.HartProtocal.Common;

namespace Selbera.Comm.HartProtocal
{
    public class OutputInfo
    {
        private byte[] Bytes { get; set; }

        public byte Alarm_Code
        {
            get { return Bytes[0]; }
        }

        public byte Transfer_Function_Code
        {
            get { return Bytes[1]; }
        }

        private byte Range_Unit_Code
        {
            get { return Bytes[2]; }
        }

        public int RangeUnitId
        {
            get
            {
                // Maps the device unit code to a system unit id. When HUnitMaps finds no mapping,
                // the result is 0.
                byte unitcode = Range_Unit_Code; int unitid; if (HUnitMaps.GetSystemUnitId(unitcode, out unitid)) return unitid; return 0;
            }
        }

        public float URV
        {
            get { return Helper.BytesToFloat(Bytes, 3); }
        }

        public float LRV
        {
            get { return Helper.BytesToFloat(Bytes, 7); }
        }

        public float Damping
        {
            get { return Helper.BytesToFloat(Bytes, 11); }
        }

        public byte Write_Protect_Code
        {
            get { return Bytes[15]; }
        }

        /// <summary>
        /// The 16-byte minimum covers the last field, the write-protect code at offset 15, so no
        /// getter can index past the end. The array is kept by reference, not copied.
        /// </summary>
        public OutputInfo(byte[] bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException("bytes can not be null.");
            if (bytes.Length < 16)
                throw new ArgumentOutOfRangeException("the length of bytes can not be less than 16");

            Bytes = bytes;

        }
    }
}
