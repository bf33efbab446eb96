/*
 * Protocol Buffers message for a flow instrument, serialized with protobuf-net. It wraps the
 * shared Instrument description as field 1 and adds flow-specific numbers: decimals, frequency,
 * total flow with its unit name, kParameter, amplitude and edge.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Selbera.Comm.Devices.DPCEX
{
    [ProtoBuf.ProtoContract]
    public class FlowInstrument:ProtoBuf.IExtensible
    {
        private ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// protobuf-net calls this to store fields it does not recognise, and creates the holder
        /// only when createIfMissing is set. Unknown fields therefore survive a read-write round
        /// trip.
        /// </summary>
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        public FlowInstrument()
        {
        }

        [ProtoBuf.ProtoMember(1)]
        public Instrument basicInfor
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(2, Name = @"decimals")]
        public uint Decimals
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(3, Name = @"frequency")]
        public float Frequency
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(4)]
        public float totalFlow
        {
            get;
            set;
        }

        /// <summary>
        /// Initialised to an empty string, so a message without field 5 still yields a non-null
        /// string.
        /// </summary>
        [ProtoBuf.ProtoMember(5)]
        [DefaultValue("")]
        public string totalFlowUnitName
        {
            get;
            set;
        } = "";


        [ProtoBuf.ProtoMember(6)]
        public float kParameter
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(7, Name = @"amplitude")]
        public float Amplitude
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(8, Name = @"edge")]
        public uint Edge
        {
            get;
            set;
        }
    }
}
