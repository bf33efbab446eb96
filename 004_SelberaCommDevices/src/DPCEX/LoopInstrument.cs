/*
 * Protocol Buffers message for a loop instrument: the shared Instrument block at tag 1, plus
 * deadZone as a TRange, an actionType code and a setPoint.
 */
using System.Xml.Serialization;

namespace Selbera.Comm.Devices.DPCEX
{
    [ProtoBuf.ProtoContract]
    public class LoopInstrument:ProtoBuf.IExtensible
    {
        private ProtoBuf.IExtension __pbn__extensionData;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        public LoopInstrument()
        {
        }

        [ProtoBuf.ProtoMember(1)]
        public Instrument basicInfor
        {
            get;
            set;
        }

        /// <summary>
        /// deadZone reuses TRange, so besides lRV and uRV it carries its own unit code, digits and
        /// decimals.
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public TRange deadZone
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(3)]
        public uint actionType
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


    }
}
