/*
 * Protocol Buffers message for a temperature instrument. It holds the shared Instrument block,
 * deadZone and setPoint, a sensor name, an actionType code, coldCompensateType and
 * coldCompensateVal, and a wire count.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace Selbera.Comm.Devices.DPCEX
{
    [ProtoBuf.ProtoContract]
    public class TempInstrument:ProtoBuf.IExtensible
    {
        private ProtoBuf.IExtension __pbn__extensionData;
        ProtoBuf.IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        }

        public TempInstrument()
        {
        }

        [ProtoBuf.ProtoMember(1)]
        public Instrument basicInfor
        {
            get;
            set;
        }
        /// <summary>
        /// Tags are ordered differently from LoopInstrument and PressureInstrument: setPoint is tag
        /// 3 and actionType tag 5 here. The three messages cannot be parsed as one another.
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public TRange deadZone
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(3)]
        public float setPoint
        {
            get;
            set;
        }


        /// <summary>
        /// Initialised to "", so a missing sensor field reads back as an empty string.
        /// </summary>
        [ProtoBuf.ProtoMember(4, Name = @"sensor")]
        [System.ComponentModel.DefaultValue("")]
        public string Sensor { get; set; } = "";

        [ProtoBuf.ProtoMember(5)]
        public uint actionType
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(6)]
        public uint coldCompensateType
        {
            get;
            set;
        }

        [ProtoBuf.ProtoMember(7)]
        public float coldCompensateVal
        {
            get;
            set;
        }
    
        [ProtoBuf.ProtoMember(8, Name = @"wires")]
        public uint Wires
        {
            get;
            set;
        }


    }
}
