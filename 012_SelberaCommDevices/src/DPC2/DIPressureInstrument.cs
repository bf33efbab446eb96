/*
 * Models pressure instruments as protobuf-net contracts: an abstract base adds the pressure type
 * to the common instrument data, and concrete switch, sensor and transmitter classes add their own
 * settings. Each constructor passes the shared instrument arguments unchanged up the chain, then
 * assigns only the members its own class declares. The ProtoInclude tags on the base let the
 * serializer write and read back the concrete subtype, so a stream holding a DIPressureSwitch
 * deserializes as a DIPressureSwitch.
 */
using System;

namespace Selbera.Comm.Devices.DPC2 {
    /// <summary>
    /// Include tags 200 to 205 share one field-number space with this class's own members, so a new
    /// member must not take any of them. Each existing tag must keep its subtype, or stored data
    /// will come back as the wrong class.
    /// </summary>
    [global::ProtoBuf.ProtoContract]
    [global::ProtoBuf.ProtoInclude(200, typeof(DIPressureDialGauge))]
    [global::ProtoBuf.ProtoInclude(201, typeof(DIPressureTransmitter))]
    [global::ProtoBuf.ProtoInclude(202, typeof(DIPressureDigitalGauge))]
    [global::ProtoBuf.ProtoInclude(203, typeof(DIPressureSwitch))]
    [global::ProtoBuf.ProtoInclude(204, typeof(DIIPConverter))]
    [global::ProtoBuf.ProtoInclude(205, typeof(DIPressureSensor))]
    public abstract class DIPressureInstrument: DIInstrument {
        /// <summary>
        /// Initial pressure type, kept until a constructor argument or serialized value replaces
        /// it.
        /// </summary>
        private DIPressureType _pType = DIPressureType.G;

        [global::ProtoBuf.ProtoMember(1)]
        public DIPressureType PType
        {
            get { return _pType; }
            set { _pType = value; }
        }


        /// <summary>
        /// Runs under each subclass's parameterless constructor, as during deserialization, and
        /// leaves PType at G.
        /// </summary>
        public DIPressureInstrument() { }

        public DIPressureInstrument(Guid Id,
            string name, string sn, string note, string owner, string location, string model,
            CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output,
            DIXferFunction xferFunction, DITError error, DITTestInfo testInfo,
            Guid groupId, int resultCount, DITaskFuzzySearchKey searchKey, String manufacturer,
            DateTime createTime, DateTime updateTime, DIPressureType pType)
            : base(Id,
            name, sn, note, owner, location, model, 
            creationFlag, category, input, output,
            xferFunction, error, testInfo, 
            groupId, resultCount, searchKey, manufacturer,
            createTime, updateTime) {
            // The base has already stored every common instrument field, so only the pressure type
            // is set here.
            this.PType = pType;
        }
    }

    /// <summary>
    /// protobuf-net writes this class's members inside the nested message for include tag 203, so
    /// its member numbers start again at 1 without clashing with the base.
    /// </summary>
    [global::ProtoBuf.ProtoContract]
    public class DIPressureSwitch:DIPressureInstrument {
        private double _setPoint;
        [global::ProtoBuf.ProtoMember(1)]
        public double SetPoint {
            get { return _setPoint; }
            set { _setPoint = value; }
        }

        private int _setpointDecimals;
        [global::ProtoBuf.ProtoMember(2)]
        public int SetpointDecimals {
            get { return _setpointDecimals; }
            set { _setpointDecimals = value; }
        }


        private double _deadbandMin = 0;

        /// <summary>
        /// Member numbers fix the wire layout, not declaration order: the deadband limits use 5 and
        /// 6 because action type and category hold 3 and 4, and none may be renumbered without
        /// breaking stored data.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5)]
        public double DeadbandMin {
            get { return _deadbandMin; }
            set { _deadbandMin = value; }
        }


        private double _deadbandMax = 0;

        [global::ProtoBuf.ProtoMember(6)]
        public double DeadbandMax {
            get { return _deadbandMax; }
            set { _deadbandMax = value; }
        }

        private SwitchSetActionType _setActionType;
        [global::ProtoBuf.ProtoMember(3)]
        public SwitchSetActionType SetActionType {
            get { return _setActionType; }
            set { _setActionType = value; }
        }

        private SwitchCategory _switchCategory;
        /// <summary>
        /// Unlike the temperature switches, this category is stored and returned exactly as
        /// assigned.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4)]
        public SwitchCategory SwitchCategory {
            get {
                return _switchCategory;
            }
            set {
                _switchCategory = value;
            }
        }


        public DIPressureSwitch() { }
        public DIPressureSwitch(Guid Id,
            string name, string sn, string note, string owner, string location, string model,
            CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output,
            DIXferFunction xferFunction, DITError error, DITTestInfo testInfo,
            Guid groupId, int resultCount, DITaskFuzzySearchKey searchKey, String manufacturer,
            DateTime createTime, DateTime updateTime, DIPressureType pType, double setpoint,
            int setpointDecimals, SwitchSetActionType setActionType, SwitchCategory switchCategory,double dbMin, double dbMax)
            : base(Id,
            name, sn, note, owner, location, model, 
            creationFlag, category, input, output,
            xferFunction, error, testInfo, 
            groupId, resultCount, searchKey, manufacturer,
            createTime, updateTime,pType) {
            // Values are stored as given, with no check that DeadbandMin is below DeadbandMax or
            // that SetpointDecimals is non-negative.
            this.SetPoint = setpoint;
            this.SetpointDecimals = setpointDecimals;
            this.SetActionType = setActionType;
            this.SwitchCategory = switchCategory;
            DeadbandMin = dbMin;
            DeadbandMax = dbMax;
        }
    }


    /// <summary>
    /// Adds no members of its own; its ProtoInclude tag 205 alone marks a serialized instrument as
    /// a pressure sensor.
    /// </summary>
    [global::ProtoBuf.ProtoContract]
    public class DIPressureSensor:DIPressureInstrument {
        public DIPressureSensor() { }
        public DIPressureSensor(Guid Id,
            string name, string sn, string note, string owner, string location, string model,
            CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output,
            DIXferFunction xferFunction, DITError error, DITTestInfo testInfo,
            Guid groupId, int resultCount, DITaskFuzzySearchKey searchKey, String manufacturer,
            DateTime createTime, DateTime updateTime, DIPressureType pType)
            : base(Id,
            name, sn, note, owner, location, model, 
            creationFlag, category, input, output,
            xferFunction, error, testInfo, 
            groupId, resultCount, searchKey, manufacturer,
            createTime, updateTime,pType) {
        }
    }


    [global::ProtoBuf.ProtoContract]
    public class DIPressureTransmitter:DIPressureInstrument {
        /// <summary>
        /// Analog and PV are the values a transmitter has after the parameterless constructor, and
        /// they stay when the stream leaves these members unset.
        /// </summary>
        private TransmitterType _transmitterType = TransmitterType.Analog;
        [global::ProtoBuf.ProtoMember(1)]
        public TransmitterType TransmitterType {
            get { return _transmitterType; }
            set { _transmitterType = value; }
        }


        private HARTProcessType _hartProcessType = HARTProcessType.PV;

        [global::ProtoBuf.ProtoMember(2)]
        public HARTProcessType HartProcessType {
            get { return _hartProcessType; }
            set { _hartProcessType = value; }
        }

        public DIPressureTransmitter() { }
        public DIPressureTransmitter(Guid Id,
            string name, string sn, string note, string owner, string location, string model,
            CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output,
            DIXferFunction xferFunction, DITError error, DITTestInfo testInfo,
            Guid groupId, int resultCount, DITaskFuzzySearchKey searchKey, String manufacturer,
            DateTime createTime, DateTime updateTime, DIPressureType pType,
            DPC2.TransmitterType transmitterType, HARTProcessType hartProcessType)
            : base(Id,
            name, sn, note, owner, location, model, 
            creationFlag, category, input, output,
            xferFunction, error, testInfo, 
            groupId, resultCount, searchKey, manufacturer,
            createTime, updateTime, pType) {
            // These run after the base chain has stored the common instrument and pressure-type
            // values.
            this.TransmitterType = transmitterType;
            this.HartProcessType = hartProcessType;
        }
    }
}
