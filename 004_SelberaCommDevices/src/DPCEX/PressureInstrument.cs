/*
 * Protocol Buffers message for a pressure instrument. It pairs the shared Instrument block with
 * deadZone, resolution, setPoint and the pressureType and actionType codes.
 */
using System.Xml.Serialization;

namespace Selbera.Comm.Devices.DPCEX
{
    [ProtoBuf.ProtoContract]
    public class PressureInstrument:ProtoBuf.IExtensible
    {
        private ProtoBuf.IExtension __pbn__extensionData;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        public PressureInstrument()
        {
        }

        /// <summary>
        /// Tags 1, 2 and 4 hold the same kinds of values as in LoopInstrument, but actionType sits
        /// at tag 6 here instead of 3. Messages of the two types cannot be parsed as one another.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public Instrument basicInfor
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(2)]
        public TRange deadZone
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(3, Name = @"resolution")]
        public float Resolution
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(4)]
        public float setPoint
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(5)]
        public uint pressureType
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(6)]
        public uint actionType
        {
            get;
            set;
        }

    }
}
