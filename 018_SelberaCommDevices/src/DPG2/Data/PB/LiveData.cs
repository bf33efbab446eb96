/*
 * Defines the protobuf-net message tree for one live status snapshot of a device. LiveData is the
 * root: a version string, a device id and six nested sections covering power, pressure, logger,
 * alarm, peak and system state. Pressure in turn holds three Measurement readings. Serialization
 * is driven entirely by the attributes: each member is matched on the wire by its ProtoMember
 * number and encoded in the stated DataFormat. Every class also keeps an extension store, so
 * fields it does not declare survive decoding.
 */
using ProtoBuf;
using System;

namespace Selbera.Comm.Devices.DPG2.Data.PB
{
    /// <summary>
    /// protobuf-net matches members by the numbers in ProtoMember, not by property names.
    /// Renumbering a member therefore stops data encoded earlier from being read into it.
    /// </summary>
    [ProtoBuf.ProtoContract(Name = @"LiveData")]
    public class LiveData : global::ProtoBuf.IExtensible
    {
        #region rgion: 扩展字段
        /// <summary>
        /// Starting at "" together with DefaultValue("") means a message without field 1 reads back
        /// as an empty string, not null. It also means an empty version is left off the wire when
        /// encoding.
        /// </summary>
        private string _version = "";
        private string _deviceId = "";
        /// <summary>
        /// Nested section fields start null and remain null when the sender omits them, so readers
        /// must check each one before use.
        /// </summary>
        private Power _power;
        private Pressure _pressure;
        private Logger _logger;
        private Alarm _alarm;
        private Peak _peakInfo;
        private SysInfo _sysInfo;

        [global::ProtoBuf.ProtoMember(1, Name = @"version", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        [global::ProtoBuf.ProtoMember(2, Name = @"device_id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string DeviceId
        {
            get { return _deviceId; }
            set { _deviceId = value; }
        }

        [global::ProtoBuf.ProtoMember(3, Name = @"power", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public Power Power
        {
            get { return _power; }
            set { _power = value; }
        }

        [global::ProtoBuf.ProtoMember(4, Name = @"pressure", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public Pressure Pressure
        {
            get { return _pressure; }
            set { _pressure = value; }
        }

        [global::ProtoBuf.ProtoMember(5, Name = @"logger", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public Logger Logger
        {
            get { return _logger; }
            set { _logger = value; }
        }

        [global::ProtoBuf.ProtoMember(6, Name = @"alarm", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public Alarm Alarm
        {
            get { return _alarm; }
            set { _alarm = value; }
        }

        /// <summary>
        /// The C# property is lower-case peakInfo. On the wire it is identified by number 7 and the
        /// Name given, so renaming the property alone changes nothing in the encoding.
        /// </summary>
        [global::ProtoBuf.ProtoMember(7, Name = @"peakInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public Peak peakInfo
        {
            get { return _peakInfo; }
            set { _peakInfo = value; }
        }

        [global::ProtoBuf.ProtoMember(8, Name = @"sysInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public SysInfo sysInfo
        {
            get { return _sysInfo; }
            set { _sysInfo = value; }
        }

        /// <summary>
        /// Holds any fields whose numbers this class does not declare, so they survive a decode and
        /// re-encode instead of being dropped.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;

        /// <summary>
        /// Explicit IExtensible member that protobuf-net calls. It defers to
        /// Extensible.GetExtensionObject, which creates the store in the field only when
        /// createIfMissing is true.
        /// </summary>
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);


        #endregion

        /// <summary>
        /// Parameterless constructor that protobuf-net uses to create the instance before filling
        /// its fields from the stream.
        /// </summary>
        public LiveData()
        {
        }

    }

    /// <summary>
    /// Power section. Field numbers are scoped per message, so its 1 and 2 can repeat numbers used
    /// in LiveData without clashing.
    /// </summary>
    [ProtoBuf.ProtoContract(Name = @"Power")]
    public class Power : global::ProtoBuf.IExtensible
    {
        #region Extensible 扩展
        private bool _online;
        private uint _capacity;

        [global::ProtoBuf.ProtoMember(1, Name = @"online", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool Online
        {
            get { return _online; }
            set { _online = value; }
        }

        /// <summary>
        /// TwosComplement writes the uint as a plain varint: 85 takes one byte, 300 takes two.
        /// False and 0 equal the implicit defaults and are not written at all.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"capacity", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Capacity
        {
            get { return _capacity; }
            set { _capacity = value; }
        }

        /// <summary>
        /// Each class keeps its own extension store, so unknown fields found inside Power stay with
        /// Power rather than moving up to LiveData.
        /// </summary>
        private global::ProtoBuf.IExtension __pbn__extensionData;

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        #endregion

        public Power()
        {
        }
    }

    /// <summary>
    /// Pressure section of the snapshot. It shares its class name with the domain Pressure type, so
    /// code that imports both namespaces has to qualify which one it means.
    /// </summary>
    [ProtoBuf.ProtoContract(Name = @"Pressure")]
    public class Pressure : global::ProtoBuf.IExtensible
    {
        #region Extensible 扩展

        private bool _online;
        private bool _overrange;
        private bool _absolute;
        private string _range = "";
        /// <summary>
        /// Value, Atmosphere and Temperature each reuse the Measurement message, so each reading
        /// carries its own unit id, width, accuracy and unit name.
        /// </summary>
        private Measurement _value;
        private Measurement _atmosphere;
        private Measurement _temperature;
        /// <summary>
        /// Held as an unsigned number, with no enum mapping applied in this class.
        /// </summary>
        private uint _filter_mode;

        [global::ProtoBuf.ProtoMember(1, Name = @"online", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool Online
        {
            get { return _online; }
            set { _online = value; }
        }

        [global::ProtoBuf.ProtoMember(2, Name = @"overrange", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool Overrange
        {
            get { return _overrange; }
            set { _overrange = value; }
        }

        [global::ProtoBuf.ProtoMember(3, Name = @"absolute", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool Absolute
        {
            get { return _absolute; }
            set { _absolute = value; }
        }

        /// <summary>
        /// Range is carried as text rather than a number. An absent field 4 reads as an empty
        /// string.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, Name = @"range", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Range
        {
            get { return _range; }
            set { _range = value; }
        }

        [global::ProtoBuf.ProtoMember(5, Name = @"value", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public Measurement Value
        {
            get { return _value; }
            set { _value = value; }
        }

        [global::ProtoBuf.ProtoMember(6, Name = @"atmosphere", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public Measurement Atmosphere
        {
            get { return _atmosphere; }
            set { _atmosphere = value; }
        }

        [global::ProtoBuf.ProtoMember(7, Name = @"temperature", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public Measurement Temperature
        {
            get { return _temperature; }
            set { _temperature = value; }
        }

        [global::ProtoBuf.ProtoMember(8, Name = @"filter_mode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint FilterMode
        {
            get { return _filter_mode; }
            set { _filter_mode = value; }
        }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        #endregion

        public Pressure()
        {
        }

    }

    /// <summary>
    /// Logger section. Interval and Used are floats encoded FixedSize, always four bytes each. Type
    /// and Current are varints whose size grows with the value.
    /// </summary>
    [ProtoBuf.ProtoContract(Name = @"Logger")]
    public class Logger : global::ProtoBuf.IExtensible
    {
        #region 扩展字段
        private float _interval;
        private uint _type;
        private bool _running;
        private float _used;
        private uint _current;

        [global::ProtoBuf.ProtoMember(1, Name = @"interval", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public float Interval
        {
            get { return _interval; }
            set { _interval = value; }
        }

        [global::ProtoBuf.ProtoMember(2, Name = @"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [global::ProtoBuf.ProtoMember(3, Name = @"running", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool Running
        {
            get { return _running; }
            set { _running = value; }
        }

        [global::ProtoBuf.ProtoMember(4, Name = @"used", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public float Used
        {
            get { return _used; }
            set { _used = value; }
        }

        [global::ProtoBuf.ProtoMember(5, Name = @"current", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Current
        {
            get { return _current; }
            set { _current = value; }
        }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);
        #endregion

        public Logger()
        {
        }
    }

    /// <summary>
    /// Alarm section, with a numeric State and a Minimum/Maximum pair of fixed four-byte floats.
    /// The class stores the pair as given, without relating the two values.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"Alarm")]
    public class Alarm : global::ProtoBuf.IExtensible
    {
        private uint _state;
        private float _minimum;
        private float _maximum;

        [global::ProtoBuf.ProtoMember(1, Name = @"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint State
        {
            get { return _state; }
            set { _state = value; }
        }

        [global::ProtoBuf.ProtoMember(2, Name = @"minimum", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public float Minimum
        {
            get { return _minimum; }
            set { _minimum = value; }
        }

        [global::ProtoBuf.ProtoMember(3, Name = @"maximum", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public float Maximum
        {
            get { return _maximum; }
            set { _maximum = value; }
        }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        public Alarm()
        {
        }
    }

    /// <summary>
    /// Four states held as unsigned varints; their meanings are not defined in this class. The
    /// lower-case property names are only the C# names; on the wire the fields are matched by
    /// numbers 1 to 4.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"SysInfo")]
    public class SysInfo : global::ProtoBuf.IExtensible
    {
        private uint _backLightState;
        private uint _lockState;
        private uint _appType;
        private uint _tareState;

        [global::ProtoBuf.ProtoMember(1, Name = @"backLightState", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint backLightState
        {
            get { return _backLightState; }
            set { _backLightState = value; }
        }

        [global::ProtoBuf.ProtoMember(2, Name = @"lockState", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint lockState
        {
            get { return _lockState; }
            set { _lockState = value; }
        }

        [global::ProtoBuf.ProtoMember(3, Name = @"appType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint appType
        {
            get { return _appType; }
            set { _appType = value; }
        }

        [global::ProtoBuf.ProtoMember(4, Name = @"tareState", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint tareState
        {
            get { return _tareState; }
            set { _tareState = value; }
        }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        public SysInfo()
        {
        }
    }

    /// <summary>
    /// Same layout as Alarm, with fields named min and max. LiveData carries it as field 7.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"Peak")]
    public class Peak : global::ProtoBuf.IExtensible
    {
        private uint _state;
        private float _min;
        private float _max;

        [global::ProtoBuf.ProtoMember(1, Name = @"state", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint State
        {
            get { return _state; }
            set { _state = value; }
        }

        [global::ProtoBuf.ProtoMember(2, Name = @"min", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public float Min
        {
            get { return _min; }
            set { _min = value; }
        }

        [global::ProtoBuf.ProtoMember(3, Name = @"max", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public float Max
        {
            get { return _max; }
            set { _max = value; }
        }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        public Peak()
        {
        }
    }

    /// <summary>
    /// Leaf message for one reading. Value is a fixed four-byte float, UnitId a signed int, Width
    /// and Accuracy unsigned varints, and UnitName a string defaulting to empty.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"Measurement")]
    public class Measurement : global::ProtoBuf.IExtensible
    {
        private float _value;
        private int _unit_id;
        private uint _width;
        private uint _accuracy;
        private string _unit_name = "";

        [global::ProtoBuf.ProtoMember(1, Name = @"value", DataFormat = global::ProtoBuf.DataFormat.FixedSize)]
        public float Value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// Signed int with TwosComplement: a negative id such as -1 is encoded as a ten-byte
        /// varint, while small positive ids take one byte.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name = @"unit_id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int UnitId
        {
            get { return _unit_id; }
            set { _unit_id = value; }
        }

        [global::ProtoBuf.ProtoMember(3, Name = @"width", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Width
        {
            get { return _width; }
            set { _width = value; }
        }

        [global::ProtoBuf.ProtoMember(4, Name = @"accuracy", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public uint Accuracy
        {
            get { return _accuracy; }
            set { _accuracy = value; }
        }

        [global::ProtoBuf.ProtoMember(5, Name = @"unit_name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string UnitName
        {
            get { return _unit_name; }
            set { _unit_name = value; }
        }

        private global::ProtoBuf.IExtension __pbn__extensionData;
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
          => global::ProtoBuf.Extensible.GetExtensionObject(ref __pbn__extensionData, createIfMissing);

        /// <summary>
        /// Measurement refers to no other message, so it ends the tree. Its empty constructor lets
        /// protobuf-net build one for each of the three Pressure readings.
        /// </summary>
        public Measurement()
        {
        }
    }

}
