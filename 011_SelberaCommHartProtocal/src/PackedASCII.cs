using System;
using System.Linq;
using System.Text;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// This class provides the method to encode and decode the PackedASCII units.
    /// PackedASCII is the bit compressed format that represents 4 ASCII chars in 24 bits, and PackedASCII consists of 32 ASCII chars in maximum.
    /// </summary>
    public class PackedASCII
    {
        /// <summary>
        /// From ASCII array to PackedASCII array.
        /// </summary>
        /// <param name="ascs"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static byte[] Encode(byte[] ascs, int startIndex, int length)
        {
            // A null input returns null instead of throwing, so callers must check the result.
            if (ascs == null)
                return null;

            int m, mm, j, k;
            uint packedData;
            //Lets caculate bytes.
            int nbytes = ascs.Length - startIndex;
            // The count is the smaller of what remains after startIndex and length. For example,
            // 10 bytes left with length 40 gives 10.
            if (nbytes > length) nbytes = length;

            // Zero, a negative count or more than 32 characters returns null. 32 characters is the
            // most one packed field holds.
            if ((nbytes <= 0) || (nbytes > 32)) return null;

            //And allocate output buffer
            byte[] pack_in = new byte[((nbytes + 3) / 4) * 3];

            k = startIndex;                     // Initialize input and output indexes
            j = 0;
            for (m = 0; m < (nbytes / 4); m++, k += 4)	// For each 4 ascii bytes
            {
                packedData = 0;
                for (mm = 0; mm < 4; mm++)
                {
                    packedData |= (byte)(ascs[k + mm] << 2);
                    packedData <<= 6;
                }
                for (mm = 0; mm < 3; mm++)
                    pack_in[j++] = (byte)(packedData >> (3 - mm) * 8);
            }
            // A trailing group of 1 to 3 characters is packed into a full 3 bytes, with the unused
            // positions padded.
            if ((nbytes % 4) != 0)
            {                                   // If bytes are not multiple of 4
                packedData = 0;
                for (mm = 0; mm < 4; mm++)
                {
                    if (k + mm < startIndex + nbytes)
                        packedData |= (byte)(ascs[k + mm] << 2);
                    else
                        packedData |= 0x80;		// Fill with ASCII space char
                    packedData <<= 6;
                }
                for (mm = 0; mm < 3; mm++)
                    pack_in[j++] = (byte)(packedData >> (3 - mm) * 8);
            }

            return pack_in;
        }

        /// <summary>
        /// Encode from string.
        /// </summary> 
        /// <param name="str"></param>
        /// <param name="capacity"></param>
        /// <returns></returns>
        public static byte[] Encode(string str, int capacity)
        {
            if (str == null)
                return null;

            // The text is padded with spaces to the builder's capacity, upper-cased and cut at
            // that capacity. With capacity 8, "ab" becomes "AB" followed by six spaces.
            StringBuilder sb = new StringBuilder(capacity);
            for (int i = 0; i < sb.Capacity; i++)
            {
                sb.Append(' ');
            }

            string upper = str.ToUpper();

            for (int i = 0; i < upper.Length && i < sb.Length; i++)
            {
                sb[i] = upper[i];
            }

            string outs = sb.ToString();
            // Characters outside ASCII are replaced by ASCIIEncoding before packing. A capacity
            // above 32 makes the byte overload return null.
            byte[] outb = new byte[new ASCIIEncoding().GetByteCount(outs)];

             int outbCount = new ASCIIEncoding().GetBytes(outs, 0, outs.Length, outb, 0);
             return Encode(outb, 0, outbCount);
        }

        /// <summary>
        /// From PackedASCII array to ASCII array.
        /// </summary>
        /// <param name="pascs"></param>
        /// <param name="startIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public static byte[] Decode(byte[] pascs, int startIndex, int length)
        {
            if (pascs == null)
                return null;

            int m, i, j, k, ma;
            uint packedData;
            //Lets caculate bytes.
            int nbytes = pascs.Length - startIndex;
            if (nbytes > length) nbytes = length;
            // 24 packed bytes hold the 32-character maximum, so longer input returns null.
            if ((nbytes <= 0) || (nbytes > 24)) return null;
            //And allocate output buffer
            byte[] ascii_out = new byte[((nbytes + 2) / 3)*4];

            k = startIndex;		// Initialize input and output indexes
            ma = 0;
            for (m = 0; m < (int)(nbytes / 3); m++, k += 3)	// For each 3 PackedASCII bytes
            {
                // The bytes are reversed so that BitConverter's little-endian read puts pascs[k]
                // in the most significant position.
                packedData = BitConverter.ToUInt32(new byte[] { pascs[k + 2], pascs[k + 1], pascs[k], 0x00 }, 0);
                for(i=0; i<4; i++, ma++)
                {
                    // Each character is one 6-bit field, taken from the most significant end
                    // first.
                    ascii_out[ma] = (byte)((packedData >> (3-i)*6) & 0x3f);
                    if((ascii_out[ma] & 0x20) == 0)
                        ascii_out[ma] += 0x40;			// Complement the most significant bits
                    ascii_out[ma] &= 0x7f;
                }
            }
            if( (nbytes % 3) != 0 )
            {
                // A short trailing group is completed with 0xFF in the missing low bytes before it
                // is decoded.
                if( (nbytes % 3) == 1 )
                    packedData = BitConverter.ToUInt32(new byte[] { 0xff, 0xff, pascs[k], 0x00 }, 0);
                else
                    packedData = BitConverter.ToUInt32(new byte[] { 0xff, pascs[k+1], pascs[k], 0x00 }, 0);
                for(i=0; i<4; i++)
                {
                    ascii_out[ma] = (byte)((packedData >> (3-i)*6) & 0x3f);
                    if((ascii_out[ma] & 0x20) == 0)
                        ascii_out[ma] += 0x40;			// Complement the most significant bits
                    ascii_out[ma++] &= 0x7f;
                }
            }

            return ascii_out;
        }
    }
}
