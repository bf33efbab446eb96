/*
 * Defines two temperature transmitter classes with the same two settings, output kind and HART
 * process variable, built on the temperature instrument base. Each constructor sends the common
 * and temperature arguments to the base, which applies its own fixed cold-junction rule, and then
 * stores the two transmitter settings. On the wire, the classes are kept apart only by their
 * ProtoInclude tags, 201 and 204.
 */
using System;

namespace Selbera.Comm.Devices.DPC2 {
    [global::ProtoBuf.ProtoContract]
    public class DITemperatureTransmitter : DITemperatureInstrument {
        /// <summary>
        /// Analog and PV are the starting values after the parameterless constructor, as during
        /// deserialization, and they stay when the stream does not set them.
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

        /// <summary>
        /// protobuf-net uses this constructor to create instances before it fills in the members.
        /// </summary>
        public DITemperatureTransmitter() { }
        public DITemperatureTransmitter(Guid Id,
            string name, string sn, string note, string owner, string location, string model,
            CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output,
            DIXferFunction xferFunction, DITError error, DITTestInfo testInfo,
            Guid groupId, int resultCount, DITaskFuzzySearchKey searchKey, String manufacturer,
            DateTime createTime, DateTime updateTime,
            bool isTC, string sensorName, string sensorSN, CJCType cjcType, float fixedCjc, Wires wire,
            String cjcSensorName, String cjcSensorSN, DPC2.TransmitterType transmitterType, HARTProcessType hartProcessType)
            : base(Id,
            name, sn, note, owner, location, model,
            creationFlag, category, input, output,
            xferFunction, error, testInfo, 
            groupId, resultCount, searchKey, manufacturer,
            createTime, updateTime,
            isTC, sensorName, sensorSN, cjcType, fixedCjc, wire,
            cjcSensorName,cjcSensorSN) {
            // These run after the base chain has stored the instrument, sensor and cold-junction
            // values.
            this.TransmitterType = transmitterType;
            this.HartProcessType = hartProcessType;
        }
    }

    /// <summary>
    /// Mirrors DITemperatureTransmitter member for member, with the same numbers 1 and 2. The two
    /// classes share no code, so an edit to one does not reach the other.
    /// </summary>
    [global::ProtoBuf.ProtoContract]
    public class DITemperatureTransmitterWithSensor : DITemperatureInstrument
    {
        private TransmitterType _transmitterType = TransmitterType.Analog;
        [global::ProtoBuf.ProtoMember(1)]
        public TransmitterType TransmitterType
        {
            get { return _transmitterType; }
            set { _transmitterType = value; }
        }

        /// <summary>
        /// Has the same HART default as the plain transmitter. HartProcessType is kept even when
        /// TransmitterType is Analog.
        /// </summary>
        private HARTProcessType _hartProcessType = HARTProcessType.PV;
        [global::ProtoBuf.ProtoMember(2)]
        public HARTProcessType HartProcessType
        {
            get { return _hartProcessType; }
            set { _hartProcessType = value; }
        }

        public DITemperatureTransmitterWithSensor() { }
        public DITemperatureTransmitterWithSensor(Guid Id,
            string name, string sn, string note, string owner, string location, string model,
            CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output,
            DIXferFunction xferFunction, DITError error, DITTestInfo testInfo,
            Guid groupId, int resultCount, DITaskFuzzySearchKey searchKey, String manufacturer,
            DateTime createTime, DateTime updateTime,
            bool isTC, string sensorName, string sensorSN, CJCType cjcType, float fixedCjc, Wires wire,
            String cjcSensorName, String cjcSensorSN, DPC2.TransmitterType transmitterType, HARTProcessType hartProcessType)
            : base(Id,
            name, sn, note, owner, location, model,
            creationFlag, category, input, output,
            xferFunction, error, testInfo, 
            groupId, resultCount, searchKey, manufacturer,
            createTime, updateTime,
            isTC, sensorName, sensorSN, cjcType, fixedCjc, wire,
            cjcSensorName, cjcSensorSN)
        {
            // Stores the arguments as given, with no check that the process type fits the
            // transmitter type.
            this.TransmitterType = transmitterType;
            this.HartProcessType = hartProcessType;
        }
    }
}
