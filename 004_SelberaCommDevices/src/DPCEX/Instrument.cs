/*
 * Protocol Buffers message with the description shared by every instrument kind; FlowInstrument,
 * LoopInstrument, PressureInstrument and TempInstrument each embed it as basicInfor. It holds
 * parallel input and output groups (subtype, gauge type and TRange), an error entry, a
 * transformation code, the isHart flag with hartMainValue, and free-text identification fields.
 */
using System.ComponentModel;
using System.Xml.Serialization;


namespace Selbera.Comm.Devices.DPCEX
{
    [ProtoBuf.ProtoContract]
    public class Instrument: ProtoBuf.IExtensible
    {
        private ProtoBuf.IExtension __pbn__extensionData;
        /// <summary>
        /// Same extension hook as in the other messages: unknown fields read from the wire are kept
        /// in __pbn__extensionData and written back when the message is serialized.
        /// </summary>
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        public Instrument()
        {
        }

        /// <summary>
        /// Tag numbers, not property names, identify fields on the wire, and the Name argument only
        /// sets the schema name. Renaming a property keeps stored messages readable, but
        /// renumbering a tag does not.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public SubType inputSubType
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(2)]
        public GaugeType inputGaugeType
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(3)]
        public TRange inputRange
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(4)]
        public SubType outputSubType
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(5)]
        public GaugeType outputGaugeType
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(6)]
        public TRange outputRange
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(7, Name = @"error")]
        public TError Error
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(8, Name = @"transformation")]
        public uint Transformation
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(9)]
        public bool isHart
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(10)]
        public uint hartMainValue
        {
            get;
            set;
        }

        /// <summary>
        /// Each string starts as "" and declares "" as its default, so an absent field reads back
        /// as empty rather than null.
        /// </summary>
        [ProtoBuf.ProtoMember(11, Name = @"model")]
        [System.ComponentModel.DefaultValue("")]
        public string Model { get; set; } = "";

        [ProtoBuf.ProtoMember(12, Name = @"manufacturer")]
        [System.ComponentModel.DefaultValue("")]
        public string Manufacturer { get; set; } = "";

        [ProtoBuf.ProtoMember(13, Name = @"owner")]
        [System.ComponentModel.DefaultValue("")]
        public string Owner { get; set; } = "";

        [ProtoBuf.ProtoMember(14, Name = @"position")]
        [System.ComponentModel.DefaultValue("")]
        public string Position { get; set; } = "";

        [ProtoBuf.ProtoMember(15, Name = @"memo")]
        [System.ComponentModel.DefaultValue("")]
        public string Memo { get; set; } = "";

        [ProtoBuf.ProtoMember(16)]
        [System.ComponentModel.DefaultValue("")]
        public string expandField { get; set; } = "";

    }
}
