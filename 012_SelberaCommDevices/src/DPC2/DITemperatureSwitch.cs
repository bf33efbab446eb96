/*
 * Defines two temperature switch classes with identical settings: set point with its decimal
 * count, action type, deadband limits, switch category and test time. Both constructors pass the
 * common and temperature arguments to the base and then assign the switch settings; neither takes
 * a category argument. They differ only in class and ProtoInclude tag, 202 versus 203, which is
 * what lets a stream restore the right one.
 */
using System;

namespace Selbera.Comm.Devices.DPC2 {
    [global::ProtoBuf.ProtoContract]
    public class DITemperatureSwitch : DITemperatureInstrument {
        private double _setPoint;
        [global::ProtoBuf.ProtoMember(1)]
        public double SetPoint {
            get { return _setPoint; }
            set { _setPoint = value; }
        }

        /// <summary>
        /// SetpointDecimals is a plain int with no range check in this class.
        /// </summary>
        private int _setpointDecimals;
        [global::ProtoBuf.ProtoMember(2)]
        public int SetpointDecimals {
            get { return _setpointDecimals; }
            set { _setpointDecimals = value; }
        }


        /// <summary>
        /// Numbers 5 and 6 follow 3 and 4, which are declared below. The numbers, not the order
        /// here, define the stored layout, and they must stay as they are.
        /// </summary>
        private double _deadbandMin = 0;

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
        /// The category is pinned to Normal: the getter returns Normal whatever the field holds,
        /// and the setter stores Normal whatever is assigned, values read from a stream included.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4)]
        public SwitchCategory SwitchCategory {
            get { return SwitchCategory.Normal; }
            set { _switchCategory = SwitchCategory.Normal; }
        }

		/// <summary>
		/// Test time is unsigned, so it cannot be negative, and it is stored as given.
		/// </summary>
		private uint _testTime;
        [global::ProtoBuf.ProtoMember(7)]
		public uint TestTime
		{
			get { return _testTime; }
			set { _testTime = value; }
		}


        public DITemperatureSwitch() { }
        /// <summary>
        /// innerCjc is the cold-junction mode passed to the base, not a flag for inner mode; the
        /// base keeps fixedCjc only when this mode is Fixed.
        /// </summary>
        public DITemperatureSwitch(Guid Id,
            string name, string sn, string note, string owner, string location, string model,
            CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output,
            DIXferFunction xferFunction, DITError error, DITTestInfo testInfo,
            Guid groupId, int resultCount, DITaskFuzzySearchKey searchKey, String manufacturer,
            DateTime createTime, DateTime updateTime,
            bool isTC, string sensorName, string sensorSN, CJCType innerCjc, float fixedCjc, Wires wire,
            string cjcSensorName, string cjcSensorSN, double setpoint,
            int setpointDecimals, SwitchSetActionType setActionType,  double dbMin, double dbMax, uint testTime)
            : base(Id,
            name, sn, note, owner, location, model, 
            creationFlag, category, input, output,
            xferFunction, error, testInfo, 
            groupId, resultCount, searchKey, manufacturer,
            createTime, updateTime,
            isTC, sensorName, sensorSN, innerCjc, fixedCjc, wire, cjcSensorName, cjcSensorSN) {
            // Switch settings are stored after the base constructor finishes, with no check of
            // deadband order or decimal count. The category keeps the Normal it always reports.
            this.SetPoint = setpoint;
            this.SetpointDecimals = setpointDecimals;
            this.SetActionType = setActionType;
            this.DeadbandMin = dbMin;
            this.DeadbandMax = dbMax;
			TestTime = testTime;
        }
		
    }


    /// <summary>
    /// Has the same settings and member numbers as DITemperatureSwitch. Neither class derives from
    /// the other, so a change to one has to be copied to the other by hand.
    /// </summary>
    [global::ProtoBuf.ProtoContract]
    public class DITemperatureSwitchWithSensor : DITemperatureInstrument
    {
        private double _setPoint;
        [global::ProtoBuf.ProtoMember(1)]
        public double SetPoint
        {
            get { return _setPoint; }
            set { _setPoint = value; }
        }

        private int _setpointDecimals;
        [global::ProtoBuf.ProtoMember(2)]
        public int SetpointDecimals
        {
            get { return _setpointDecimals; }
            set { _setpointDecimals = value; }
        }


        private double _deadbandMin = 0;

        [global::ProtoBuf.ProtoMember(5)]
        public double DeadbandMin
        {
            get { return _deadbandMin; }
            set { _deadbandMin = value; }
        }


        private double _deadbandMax = 0;

        [global::ProtoBuf.ProtoMember(6)]
        public double DeadbandMax
        {
            get { return _deadbandMax; }
            set { _deadbandMax = value; }
        }

        private SwitchSetActionType _setActionType;
        [global::ProtoBuf.ProtoMember(3)]
        public SwitchSetActionType SetActionType
        {
            get { return _setActionType; }
            set { _setActionType = value; }
        }

        private SwitchCategory _switchCategory;
        [global::ProtoBuf.ProtoMember(4)]
        public SwitchCategory SwitchCategory
        {
            // As in DITemperatureSwitch, the category reads and stores Normal whatever value is
            // assigned.
            get { return SwitchCategory.Normal; }
            set { _switchCategory = SwitchCategory.Normal; }
        }

		private uint _testTime;
        [global::ProtoBuf.ProtoMember(7)]
		public uint TestTime
		{
			get { return _testTime; }
			set { _testTime = value; }
		}


        public DITemperatureSwitchWithSensor() { }
        public DITemperatureSwitchWithSensor(Guid Id,
            string name, string sn, string note, string owner, string location, string model,
            CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output,
            DIXferFunction xferFunction, DITError error, DITTestInfo testInfo,
            Guid groupId, int resultCount, DITaskFuzzySearchKey searchKey, String manufacturer,
            DateTime createTime, DateTime updateTime,
            bool isTC, string sensorName, string sensorSN, CJCType innerCjc, float fixedCjc, Wires wire,
            string cjcSensorName, string cjcSensorSN, double setpoint,
            int setpointDecimals, SwitchSetActionType setActionType,  double dbMin, double dbMax, uint testTime)
            : base(Id,
            name, sn, note, owner, location, model, 
            creationFlag, category, input, output,
            xferFunction, error, testInfo, 
            groupId, resultCount, searchKey, manufacturer,
            createTime, updateTime,
            isTC, sensorName, sensorSN, innerCjc, fixedCjc, wire, cjcSensorName, cjcSensorSN) {
            // Assignment order matches DITemperatureSwitch; the base values are already set when
            // these lines run.
            this.SetPoint = setpoint;
            this.SetpointDecimals = setpointDecimals;
            this.SetActionType = setActionType;
            this.DeadbandMin = dbMin;
            this.DeadbandMax = dbMax;
			TestTime = testTime;
        }
		
    }

}
