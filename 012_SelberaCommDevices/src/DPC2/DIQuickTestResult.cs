/*
 * Records the outcome of one quick test as a single protobuf-net contract with members numbered 1
 * to 12. It ties the run's identity, operator and time to the ambient conditions, the tested
 * instrument, the standards used on input and output, and the result data.
 */
using System;

namespace Selbera.Comm.Devices.DPC2 {
    [global::ProtoBuf.ProtoContractAttribute()]
    public class DIQuickTestResult {
        private System.Guid _ID;

        private String _name;

        private String _operator;

        private System.DateTime _executeDateTime;

        /// <summary>
        /// A new result reports 25 for temperature and 60 for humidity, with TemperatureUnit at 0,
        /// until a serialized value replaces them.
        /// </summary>
        private double _Temperature = 25;

        private int _TemperatureUnit;

        private double _Humidity = 60;

        private DIInstrument _device;
        private bool _calculateError;
        private DITStandardInfo[] _inputStandards;
        private DITStandardInfo[] _outputStandards;
        private DITResultData _resultData;

        [global::ProtoBuf.ProtoMemberAttribute(1)]
		public System.Guid ID
		{
			get { return _ID; }
			set { _ID = value; }
		}

        [global::ProtoBuf.ProtoMemberAttribute(2)]
		public String Name
		{
			get { return _name; }
			set { _name = value; }
		}

        [global::ProtoBuf.ProtoMemberAttribute(3)]
		public String Operator
		{
			get { return _operator; }
			set { _operator = value; }
		}


		[global::ProtoBuf.ProtoMemberAttribute(4)]
		public System.DateTime ExecuteDateTime {
			get { return _executeDateTime; }
			set { _executeDateTime = value; }
		}

		/// <summary>
		/// The setters are protected, so outside code can read the ambient values but not assign
		/// them; protobuf-net can still set them when deserializing.
		/// </summary>
		[global::ProtoBuf.ProtoMemberAttribute(5)]
        public double Temperature {
            get { return _Temperature; }
            protected set { _Temperature = value; }
        }

        [global::ProtoBuf.ProtoMemberAttribute(6)]
        public int TemperatureUnit {
            get { return _TemperatureUnit; }
            protected set { _TemperatureUnit = value; }
        }

        [global::ProtoBuf.ProtoMemberAttribute(7)]
        public double Humidity {
            get { return _Humidity; }
            protected set { _Humidity = value; }
        }

        /// <summary>
        /// Declared as the instrument base type; the concrete subclass is restored from a stream
        /// through the ProtoInclude registrations on the instrument classes.
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(8)]
		public DIInstrument Device
		{
			get { return _device; }
			set { _device = value; }
		}

        [global::ProtoBuf.ProtoMemberAttribute(9)]
		public bool CalculateError {
			get { return _calculateError; }
			set { _calculateError = value; }
		}

        /// <summary>
        /// protobuf-net does not write an empty array, so an empty standards array comes back as
        /// null after a round trip, and readers need to handle null.
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(10)]
		public DITStandardInfo[] InputStandards
		{
			get { return _inputStandards; }
			set { _inputStandards = value; }
		}

        [global::ProtoBuf.ProtoMemberAttribute(11)]
		public DITStandardInfo[] OutputStandards
		{
			get { return _outputStandards; }
			set { _outputStandards = value; }
		}

        [global::ProtoBuf.ProtoMemberAttribute(12)]
		public DITResultData ResultData {
			get { return _resultData; }
            set { _resultData = value; }
        }

    }
}
