using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Util;

namespace Bots.TestBench.Device.Base
{
    /// <summary>
    /// 仪器类型
    /// </summary>
    public enum DeviceType
    {
        Firmware,
        BasicSoftware,
        Product,
        DPC,
        CST,
        PRESSURE_CONSTOR,
    }

    /// <summary>
    /// 连接状态 (the device files spell the same three states several ways)
    /// </summary>
    public enum ConnectStatus
    {
        UnKnown,
        Connecting,
        Connected,
        ConnectFail,
        CONNECTING = Connecting,
        Connect = Connected,
        OpenSuccess = Connected,
        CONNECTED = Connected,
        CommunicateFailed = ConnectFail,
        OpenFailure = ConnectFail,
        CONNECT_FAILED = ConnectFail,
    }

    /// <summary>
    /// The device under test as the test bench records it.
    /// </summary>
    public class DUT
    {
        public string DeviceCode { get; set; } = string.Empty;
    }

    /// <summary>
    /// A device the terminal reaches through one of its comm configs; CommInstance is the Selbera
    /// driver that Open builds from CommConfig.
    /// </summary>
    public abstract class BaseDevice
    {
        public ObservableCollection<CommConfig> CommConfigs { get; set; } = new ObservableCollection<CommConfig>();

        public CommConfig CommConfig { get; set; }

        /// <summary>USB location of a serial port (the key of USBHelper.GatherUsbInformation).</summary>
        public string DeviceLocation { get; set; }

        public DeviceType DeviceType { get; set; }

        public ConnectStatus ConnectStatus { get; set; }

        public Selbera.Comm.Devices.BaseDevice CommInstance { get; set; }

        public DUT DUT { get; } = new DUT();

        public bool IsConnected => CommInstance != null && CommInstance.Connected;

        /// <summary>True when connected; otherwise opens the device.</summary>
        public bool IsOpen => IsConnected || Open();

        public abstract bool Open();

        public virtual void Close()
        {
            CommInstance?.Close();
        }

        /// <summary>编号――序列号</summary>
        public virtual bool GetCode(out string code)
        {
            code = string.Empty;
            return false;
        }

        public virtual string GetInfo()
        {
            return GetType().Name + " " + CommConfig?.ToCommConfigKey();
        }

        public virtual string GetDUTSN()
        {
            return DUT.DeviceCode;
        }

        public virtual Bitmap GetDeviceMainImage()
        {
            return null;
        }

        /// <summary>
        /// 修改历史地址: a serial port found by its USB location takes the port name the location
        /// has now (a USB device may come back under another name).
        /// </summary>
        public void AddressChanged()
        {
            if (!(CommConfig is SerialPortConfig serial) || string.IsNullOrEmpty(DeviceLocation)) return;
            string name = USBHelper.GatherUsbInformation().Where(o => o.Key == DeviceLocation).Select(o => o.Value).FirstOrDefault();
            if (!string.IsNullOrEmpty(name)) serial.SPName = name;
        }
    }
}
