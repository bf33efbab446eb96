/*
 * Holds the communication settings for several device kinds as an abstract base and its derived
 * types, and stores any of them as XML. SaveAs and LoadConfig both use an XmlSerializer built for
 * the base type. The XmlInclude list on the base is what lets that serializer write and read a
 * derived object and record its concrete type in the file. The public constructors of the derived
 * types fill in addressing data and set WorkMode to their own mode. The buffer, timeout and
 * encoding values come from the base field initialisers or from a loaded file.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.IO.Ports;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// 配置信息;
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(SerialPortCommSettings)), XmlInclude(typeof(SocketCommSettings)), XmlInclude(typeof(GPIBCommSettings))]
    [XmlInclude(typeof(HidCommSettings)), XmlInclude(typeof(UsbCommSettings)), XmlInclude(typeof(BLECommSettings)), XmlInclude(typeof(BLEDCommSettings))]
    public abstract class CommSettings
    {
        /// <summary>
        /// 工作模式;
        /// </summary>
        public CommMode WorkMode
        {
            // The field starts as SerialPort. Each public derived constructor assigns its own
            // mode, and a loaded file supplies whatever value it stored.
            get { return _WorkMode; }
            set { _WorkMode = value; }
        }

        /// <summary>
        /// 设置端口缓存大小;
        /// </summary>
        public int ReadBufferSize
        {
            get { return _ReadBufferSize; }
            set { _ReadBufferSize = value; }
        }

        /// <summary>
        /// 读取数据超时时间;
        /// </summary>
        public int ReadTimeout
        {
            get { return _ReadTimeout; }
            set { _ReadTimeout = value; }
        }

        /// <summary>
        /// 设置端口缓存大小;
        /// </summary>
        public int WriteBufferSize
        {
            get { return _WriteBufferSize; }
            set { _WriteBufferSize = value; }
        }

        /// <summary>
        /// 写入数据超时时间;
        /// </summary>
        public int WriteTimeout
        {
            get { return _WriteTimeout; }
            set { _WriteTimeout = value; }
        }

        /// <summary>
        /// 通信编码;
        /// </summary>
        [XmlIgnore]
        public Encoding Encoding
        {
            // Kept out of the XML because an Encoding object has no XML form here. EncodingName
            // carries it instead, and both properties read and write the same _Encoding field.
            get { return _Encoding; }
            set { _Encoding = value; }
        }

        /// <summary>
        /// The encoding by its name, as a config file holds it.
        /// </summary>
        [XmlElement("Encoding")]
        public string EncodingName
        {
            // The round trip goes through the web name: UTF-8 is written as "utf-8" and read back
            // with Encoding.GetEncoding. A name the platform does not know makes the setter throw.
            // Deserialize catches that, so LoadConfig then returns null rather than a half-filled
            // object.
            get { return _Encoding.WebName; }
            set { _Encoding = Encoding.GetEncoding(value); }
        }

        /// <summary>
        /// These defaults apply whenever neither a constructor nor a loaded file sets a value:
        /// buffers of 4096 and timeouts of -1. The HID and USB clients shown take their own buffer
        /// and timeout values from the device, not from these fields.
        /// </summary>
        private CommMode _WorkMode = CommMode.SerialPort;
        private int _ReadBufferSize = 4096;
        private int _ReadTimeout = -1;
        private int _WriteBufferSize = 4096;
        private int _WriteTimeout = -1;
        /// <summary>
        /// Encoding.Default depends on the platform and runtime, so a saved object records that
        /// machine's default by name. GetValidData in the clients decodes replies with this
        /// encoding.
        /// </summary>
        private Encoding _Encoding = Encoding.Default;
        /// <summary>
        /// Returns null when the file does not exist. It also returns null, through Deserialize,
        /// when opening or parsing the file throws. Otherwise the result has the concrete derived
        /// type recorded in the file.
        /// </summary>
        public static CommSettings LoadConfig(string file)
        {
            FileInfo info = new FileInfo(file);
            if (!info.Exists)
            {
                return null;
            }
            CommSettings valve = CommSettings.Deserialize(file);
            return valve;
        }

        /// <summary>
        /// Returns false instead of throwing when writing fails. An existing file at the path is
        /// replaced, not appended to.
        /// </summary>
        public bool SaveAs(string file)
        {
            return CommSettings.Serialize(this, file);
        }

        /// <summary>
        /// The parameter is typed object, but the serializer is built for CommSettings. Anything
        /// that is not a CommSettings or an included derived type throws inside the try and yields
        /// false. Missing directories are created first, so "cfg/dev/a.xml" can be written even
        /// when cfg does not exist yet.
        /// </summary>
        private static bool Serialize(object obj, string strPath)
        {
            if (obj == null)
            {
                return false;
            }
            // A bare file name gives an empty directory name here; no directory is created then.
            string directoryName = Path.GetDirectoryName(strPath);
            if (!string.IsNullOrEmpty(directoryName) && !Directory.Exists(directoryName))
            {
                Directory.CreateDirectory(directoryName);
            }
            // The stream is disposed in finally, so the file handle is released on the success
            // path and on the catch path. The return false inside catch still runs finally first.
            FileStream stream = null;
            try
            {
                stream = new FileStream(strPath, FileMode.Create);
                XmlSerializer serializer = new XmlSerializer(typeof(CommSettings));
                serializer.Serialize(stream, obj);
            }
            catch
            {
                return false;
            }
            finally
            {
                if (stream != null)
                    stream.Dispose();
            }
            return true;
        }

        private static CommSettings Deserialize(string path)
        {
            try
            {
                // SaveAs writes through the same base serializer, which names the derived type.
                XmlSerializer serializer = new XmlSerializer(typeof(CommSettings));
                using (FileStream stream = new FileStream(path, FileMode.Open))
                {
                    // The `as` cast gives null when the root element does not deserialize to a
                    // CommSettings. Any file, XML or encoding-name error is caught below and also
                    // becomes null.
                    return serializer.Deserialize(stream) as CommSettings;
                }
            }
            catch
            {
                return null;
            }
        }
    }

    /// <summary>
    /// 通过串口连接的蓝牙设备配置参数;
    /// </summary>
    [Serializable]
    public class BLEDCommSettings : BLECommSettings
    {
        /// <summary>
        /// Only the constructors that take an address set this. The two UUID-only overloads leave
        /// it null.
        /// </summary>
        private string _SerialPort;
        /// <summary>
        /// 串口名称;
        /// </summary>
        public string SerialPort
        {
            get { return _SerialPort; }
            set { _SerialPort = value; }
        }

        /// <summary>
        /// For LoadConfig, whose serializer then sets the properties from the file.
        /// </summary>
        private BLEDCommSettings() { }

        /// <summary>
        /// The base constructor runs first and sets WorkMode to BLE. Assigning BLED afterwards is
        /// what makes this mode stick.
        /// </summary>
        public BLEDCommSettings(string serviceUuid, string characteristicUuid) : base(serviceUuid, characteristicUuid)
        {
            this.WorkMode = CommMode.BLED;
        }

        public BLEDCommSettings(string serviceUuid, string characteristicUuid, string writeCharacteristicUuid) 
            : base(serviceUuid, characteristicUuid, writeCharacteristicUuid)
        {
            this.WorkMode = CommMode.BLED;
        }

        /// <summary>
        /// The address and UUIDs go to the matching BLECommSettings overload; only the serial port
        /// name is stored by this class.
        /// </summary>
        public BLEDCommSettings(string serialPort, ulong address, string serviceUuid, string characteristicUuid)
            : base(address, serviceUuid, characteristicUuid)
        {
            this.WorkMode = CommMode.BLED;
            this.SerialPort = serialPort;
        }

        public BLEDCommSettings(string serialPort, ulong address, string serviceUuid, string characteristicUuid, string writeCharacteristicUuid)
            : base(address, serviceUuid, characteristicUuid, writeCharacteristicUuid)
        {
            this.WorkMode = CommMode.BLED;
            this.SerialPort = serialPort;
        }

        /// <summary>
        /// The advVersion argument is passed through to the base, which assigns it after its own
        /// chained constructor has run.
        /// </summary>
        public BLEDCommSettings(string serialPort, ulong address, string serviceUuid, string characteristicUuid, string writeCharacteristicUuid, int advVersion)
            : base(address, serviceUuid, characteristicUuid, writeCharacteristicUuid, advVersion)
        {
            this.WorkMode = CommMode.BLED;
            this.SerialPort = serialPort;
        }

        public BLEDCommSettings(string serialPort, ulong address, string serviceUuid, string characteristicUuid, int advVersion)
            : base(address, serviceUuid, characteristicUuid, advVersion)
        {
            this.WorkMode = CommMode.BLED;
            this.SerialPort = serialPort;
        }
    }

    /// <summary>
    /// 蓝牙设备配置参数;
    /// </summary>
    [Serializable]
    public class BLECommSettings : CommSettings
    {
        /// <summary>
        /// No constructor sets Mac; it is filled only by callers or from a loaded file. Address
        /// holds a separate numeric value.
        /// </summary>
        private string _MAC = null;
        private ulong address;
        private int _AdvVersion;
        private string _serviceUuid;
        private string _characteristicUuid;
        private string _writeCharacteristicUuid;
        /// <summary>
        /// 蓝牙地址对应的虚拟地址;
        /// </summary>
        public ulong Address
        {
            get { return address; }
            set { address = value; }
        }
        /// <summary>
        /// 声明蓝牙的版本;
        /// </summary>
        public int AdvVersion
        {
            get { return _AdvVersion; }
            set { _AdvVersion = value; }
        }
        /// <summary>
        /// 设备的蓝牙地址;
        /// </summary>
        public string Mac
        {
            get { return _MAC; }
            set { _MAC = value; }
        }
        /// <summary>
        /// 主服务特征值;
        /// </summary>
        public string ServiceUuid
        {
            get { return _serviceUuid; }
            set { _serviceUuid = value; }
        }
        /// <summary>
        /// 蓝牙的读取特征值;
        /// </summary>
        public string CharacteristicUuid
        {
            get { return _characteristicUuid; }
            set { _characteristicUuid = value; }
        }
        /// <summary>
        /// 蓝牙的写取特征值;
        /// </summary>
        public string WriteCharacteristicUuid
        {
            get { return _writeCharacteristicUuid; }
            set { _writeCharacteristicUuid = value; }
        }

        /// <summary>
        /// For LoadConfig, whose serializer then sets the properties from the file.
        /// </summary>
        protected BLECommSettings() { }

        /// <summary>
        /// With a single characteristic UUID, reads and writes share it: WriteCharacteristicUuid
        /// gets the same value as CharacteristicUuid. The three-argument address overload below
        /// follows the same rule.
        /// </summary>
        public BLECommSettings(string serviceUuid, string characteristicUuid) 
        {
            this._serviceUuid = serviceUuid;
            this._characteristicUuid = characteristicUuid;
            this._writeCharacteristicUuid = characteristicUuid;

            this.WorkMode = CommMode.BLE;
        }

        public BLECommSettings(string serviceUuid, string characteristicUuid, string writeCharacteristicUuid)
        {
            this._serviceUuid = serviceUuid;
            this._characteristicUuid = characteristicUuid;
            this._writeCharacteristicUuid = writeCharacteristicUuid;

            this.WorkMode = CommMode.BLE;
        }

        public BLECommSettings(ulong address, string serviceUuid, string characteristicUuid)
        {
            this.Address = address;
            this._serviceUuid = serviceUuid;
            this._characteristicUuid = characteristicUuid;
            this._writeCharacteristicUuid = characteristicUuid;

            this.WorkMode = CommMode.BLE;
        }

        public BLECommSettings(ulong address, string serviceUuid, string characteristicUuid, string writeCharacteristicUuid)
        {
            this.Address = address;
            this._serviceUuid = serviceUuid;
            this._characteristicUuid = characteristicUuid;
            this._writeCharacteristicUuid = writeCharacteristicUuid;

            this.WorkMode = CommMode.BLE;
        }

        /// <summary>
        /// Chains to the four-argument overload, which sets the address, the UUIDs and WorkMode,
        /// and then adds AdvVersion. The next overload chains to the three-argument one instead, so
        /// there the write UUID falls back to the read UUID.
        /// </summary>
        public BLECommSettings(ulong address, string serviceUuid, string characteristicUuid, string writeCharacteristicUuid, int advVersion)
            :this(address, serviceUuid, characteristicUuid, writeCharacteristicUuid)
        {
            this.AdvVersion = advVersion;
        }

        public BLECommSettings(ulong address, string serviceUuid, string characteristicUuid, int advVersion)
            : this(address, serviceUuid, characteristicUuid)
        {
            this.AdvVersion = advVersion;
        }
    }

    /// <summary>
    /// A GPIB setting is a board number and a primary address. It converts to and from a resource
    /// string of the form GPIB&lt;board&gt;::&lt;address&gt;::INSTR.
    /// </summary>
    [Serializable]
    public class GPIBCommSettings : CommSettings
    {
        /// <summary>
        /// For LoadConfig, whose serializer then sets the properties from the file.
        /// </summary>
        private GPIBCommSettings() { }

        public GPIBCommSettings(int boardNumber, int primaryAddress)
        {
            this.BoardNumber = boardNumber;
            this.PrimaryAddress = primaryAddress;
            this.WorkMode = CommMode.GPIB;
        }

        public GPIBCommSettings(string resource)
        {
            try
            {
                // The pattern is not anchored, so it matches anywhere in the string.
                // "GPIB0::12::INSTR" gives BoardNumber 0 and PrimaryAddress 12, and "X
                // GPIB1::5::INSTR" gives 1 and 5. With no match, both stay 0.
                var m = Regex.Match(resource, @"GPIB(\d+)::(\d+)::INSTR");
                if (m.Success)
                {
                    BoardNumber = int.Parse(m.Groups[1].Value);
                    PrimaryAddress = int.Parse(m.Groups[2].Value);
                }
            }
            catch
            { }
            // A null resource, or digits too large for int, throw inside the try and are
            // swallowed. Whatever was parsed before the throw is kept, and WorkMode is set either
            // way.
            this.WorkMode = CommMode.GPIB;
        }

        public override string ToString()
        {
            // This is the inverse of the string constructor: BoardNumber 0 and PrimaryAddress 12
            // give "GPIB0::12::INSTR", which that constructor parses back to the same pair.
            return string.Format("GPIB{0}::{1}::INSTR", BoardNumber, PrimaryAddress);
        }

        public int BoardNumber { get; set; }

        public int PrimaryAddress { get; set; }
    }

    /// <summary>
    /// Wraps a complete SerialPortCommSettings together with two caller-supplied callbacks. The
    /// callbacks are stored as SetSendMode and SetRecvMode; nothing in this class invokes them.
    /// </summary>
    public class HDXSerialPortSettings : CommSettings
    {
        private SerialPortCommSettings _ComSetting;
        public SerialPortCommSettings SeralPortSetting
        {
            get { return _ComSetting; }
            set { _ComSetting = value; }
        }
        private Action _SetSendMode;
        public Action SetSendMode
        {
            get { return _SetSendMode; }
            set { _SetSendMode = value; }
        }
        private Action _SetRecvMode;
        public Action SetRecvMode
        {
            get { return _SetRecvMode; }
            set { _SetRecvMode = value; }
        }

        public HDXSerialPortSettings(string serialPortName, int baudrate, int databits, StopBits stopBits
            , Parity parity, Action setSendState, Action setRecvState)
        {
            WorkMode = CommMode.HDXSerialPort;

            // Port name, baud rate, data bits, stop bits and parity go to the nested object, not
            // to this one. That nested object carries its own copy of the base buffer, timeout and
            // encoding values, separate from this object's.
            SeralPortSetting = new SerialPortCommSettings(serialPortName, baudrate, databits, stopBits, parity);

            SetSendMode = setSendState;
            SetRecvMode = setRecvState;
        }
    }
}
