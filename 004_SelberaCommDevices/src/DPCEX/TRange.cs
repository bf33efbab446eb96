/*
 * Protocol Buffers message for a range: two doubles, lRV and uRV, with an integer unit code and
 * two formatting counts, digits and decimals. Instrument embeds it for its input and output
 * ranges, and the loop, pressure and temperature messages use it as deadZone.
 */
using System.Xml.Serialization;

namespace Selbera.Comm.Devices.DPCEX
{
    [ProtoBuf.ProtoContract]
    public class TRange:ProtoBuf.IExtensible
    {
        private ProtoBuf.IExtension __pbn__extensionData;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        public TRange()
        {
        }

        [ProtoBuf.ProtoMember(1)]
        public double lRV
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(2)]
        public double uRV
        {
            get;
            set;
        }

        /// <summary>
        /// The unit is stored as a bare integer code, not as the Domain.Unit type used by the
        /// tolerance classes.
        /// </summary>
        [ProtoBuf.ProtoMember(3, Name = @"unit")]
        public int Unit
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(4, Name = @"digits")]
        public int Digits
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(5, Name = @"decimals")]
        public int Decimals
        {
            get;
            set;
        }


    }
}
