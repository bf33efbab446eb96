/*
 * Provides the abstract base for temperature instruments, adding a thermocouple flag, sensor
 * identity, cold-junction compensation settings and wiring to the common instrument data. Six
 * concrete subclasses are registered as ProtoInclude subtypes, so serialized instruments are
 * restored as their concrete class. The full constructor passes the common arguments up to the
 * base, then sets these members, and applies the fixed cold-junction value only in fixed mode.
 */
using System;

namespace Selbera.Comm.Devices.DPC2 {
    /// <summary>
    /// Include tags 200 to 205 and member numbers 1 to 8 share one field-number space, so a new
    /// member needs a number outside both sets.
    /// </summary>
    [global::ProtoBuf.ProtoContract]
    [global::ProtoBuf.ProtoInclude(200, typeof(DITemperatureIndicator))]
    [global::ProtoBuf.ProtoInclude(201, typeof(DITemperatureTransmitter))]
    [global::ProtoBuf.ProtoInclude(202, typeof(DITemperatureSwitch))]
    [global::ProtoBuf.ProtoInclude(203, typeof(DITemperatureSwitchWithSensor))]
    [global::ProtoBuf.ProtoInclude(204, typeof(DITemperatureTransmitterWithSensor))]
    [global::ProtoBuf.ProtoInclude(205, typeof(DITemperatureIndicatorWithSensor))]
    public abstract class DITemperatureInstrument:DIInstrument {
        /// <summary>
        /// Initial values are: not a thermocouple, Inner cold-junction mode, fixed value 0 and Four
        /// wires. They remain when neither a constructor nor a stream replaces them.
        /// </summary>
        private bool _isTC = false;

        private string _tSensorName;

        private string _tSensorSN;

        private CJCType _CJCType = CJCType.Inner;

        private float _cjcFixedValue = 0;

        private Wires _wire = Wires.Four;

        private string _CJCSensorName; 

        private string _CJCSensorSN;


        [global::ProtoBuf.ProtoMember(1)]
        public bool IsTC {
            get { return _isTC; }
            set { _isTC = value; }
        }
        
        [global::ProtoBuf.ProtoMember(2)]
        public string TSensorName {
            get { return _tSensorName; }
            set { _tSensorName = value; }
        }

        [global::ProtoBuf.ProtoMember(3)]
        public string TSensorSN {
            get { return _tSensorSN; }
            set { _tSensorSN = value; }
        }

        [global::ProtoBuf.ProtoMember(4)]
        public CJCType CJCType {
            get { return _CJCType; }
            set { _CJCType = value; }
        }

        /// <summary>
        /// Single is the same type as float, which matches the float constructor argument.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5)]
        public Single CjcFixedValue {
            get { return _cjcFixedValue; }
            set { _cjcFixedValue = value; }
        }
        [global::ProtoBuf.ProtoMember(6)]
        public Wires Wire {
            get { return _wire; }
            set { _wire = value; }
        }
        [global::ProtoBuf.ProtoMember(7)]
        public string CJCSensorName
        {
            get { return _CJCSensorName; }
            set { _CJCSensorName = value; }
        }

        [global::ProtoBuf.ProtoMember(8)]
        public string CJCSensorSN
        {
            get { return _CJCSensorSN; }
            set { _CJCSensorSN = value; }
        }


        public DITemperatureInstrument() { }
        public DITemperatureInstrument(Guid Id, string name, String sn, String note, String owner, String location, string model, 
            CreationFlag creationFlag, InstrumentCategory category, DITRange input,DITRange output,
            DIXferFunction xferFunction, DITError error, DITTestInfo testInfo, 
            Guid groupId, int resultCount, DITaskFuzzySearchKey searchKey, String manufacturer,
            DateTime createTime, DateTime updateTime,
            bool isTC, string sensorName, string sensorSN, CJCType cjcType, float fixedCjc, Wires wire
            , String cjcSensorName, String cjcSensorSN)
            : base(Id,
            name, sn, note, owner, location, model, 
            creationFlag, category, input,output,
            xferFunction, error, testInfo, 
            groupId, resultCount, searchKey, manufacturer,
            createTime, updateTime) {

            this.IsTC = isTC;
            this.TSensorName = sensorName;
            this.TSensorSN = sensorSN;
            this.Wire = wire;
            this.CJCType = cjcType;
            this.CJCSensorName = cjcSensorName;
            this.CJCSensorSN = cjcSensorSN;
            // CJCType must be assigned before this check. The fixed value is kept only in Fixed
            // mode; otherwise fixedCjc is ignored and CjcFixedValue stays 0. For example, Inner
            // with fixedCjc 5 gives 0.
            if (this.CJCType == CJCType.Fixed)
                CjcFixedValue = fixedCjc;
        }

    }
}
