using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.IO.CP2110HID;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// A device on one link. Each constructor makes the link client from what it is given
    /// (CommBuilder picks the client from the settings), or takes the client handed in. The
    /// protocol bases add framing, parsing and retries on top of Execute.
    /// </summary>
    [Serializable]
    public class BaseDevice
    {
        /// <summary>
        /// True when the link was opened by port name with a family's defaults, which
        /// SetDefaultDeviceCommSettings may then replace.
        /// </summary>
        private bool isDefaultSerialLink;

        public BaseDevice(CommSettings settings)
            : this(CommBuilder.CreateCommClient(settings))
        {
        }

        public BaseDevice(ICommClient commInstance)
        {
            if (commInstance == null) throw new ArgumentNullException("commInstance");
            CommInstance = commInstance;
        }

        public BaseDevice(IPAddress ipAddress, int port)
            : this(ipAddress, port, true)
        {
        }

        public BaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : this(new SocketCommSettings(ipAddress, port, isConnectionOriented))
        {
        }

        public BaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : this(new SerialPortCommSettings(serialPortName, baudrate, databits, stopBits, parity))
        {
        }

        public BaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity, bool dtr, bool rts, Handshake handshake)
            : this(new SerialPortCommSettings(serialPortName, baudrate, databits, stopBits, parity, dtr, rts, handshake))
        {
        }

        public BaseDevice(string serialPortName, DefaultDeviceCommSettings defaultDeviceCommSetting)
            : this(serialPortName, defaultDeviceCommSetting, defaultDeviceCommSetting.DtrEnable, defaultDeviceCommSetting.RtsEnable, Handshake.None)
        {
        }

        public BaseDevice(string serialPortName, DefaultDeviceCommSettings defaultDeviceCommSetting, bool dtr, bool rts, Handshake handshake)
            : this(new SerialPortCommSettings(serialPortName, defaultDeviceCommSetting.Baudrate, defaultDeviceCommSetting.DataBits, defaultDeviceCommSetting.StopBits, defaultDeviceCommSetting.Parity, dtr, rts, handshake))
        {
            isDefaultSerialLink = true;
        }

        public BaseDevice(ushort vid, ushort pid, string location)
            : this(new UsbCommSettings(vid, pid, location))
        {
        }

        /// <summary>
        /// A device behind a CP2110 HID-to-UART bridge talks through the bridge's client.
        /// </summary>
        public BaseDevice(HidToUartCommSettings settings)
            : this(new Cp2110CommClient(settings))
        {
        }

        public ICommClient CommInstance { get; protected set; }

        /// <summary>
        /// Held by the protocol bases for a whole exchange with its retries.
        /// </summary>
        public object ExecuteLock { get; } = new object();

        public iPolicy Policy { get; set; } = new iPolicy();

        /// <summary>
        /// Attempts after the first one that fails.
        /// </summary>
        public virtual int RetryCount { get; set; }

        /// <summary>
        /// Milliseconds between attempts.
        /// </summary>
        public virtual int RetryTimeSpan { get; set; } = 300;

        public string Name { get; set; } = string.Empty;

        public string SN { get; set; } = string.Empty;

        public object Tag { get; set; }

        /// <summary>
        /// Appended to each text command; a policy may share the array as its Eof.
        /// </summary>
        public char[] CmdPostfixs { get; set; } = new char[0];

        /// <summary>
        /// A link opened by port name alone takes the family's serial defaults at once; a link
        /// given its own settings keeps them.
        /// </summary>
        public void SetDefaultDeviceCommSettings(DefaultDeviceCommSettings settings)
        {
            SerialPortCommSettings serial = CommInstance.Settings as SerialPortCommSettings;
            if (!isDefaultSerialLink || serial == null || settings == null || !settings.Enabled) return;
            serial.Baudrate = settings.Baudrate;
            serial.DataBits = settings.DataBits;
            serial.StopBits = settings.StopBits;
            serial.Parity = settings.Parity;
            serial.DtrEnable = settings.DtrEnable;
            serial.RtsEnable = settings.RtsEnable;
            CommInstance.SetCommSettings(serial);
        }

        public bool Connected
        {
            get { return CommInstance.IsOpen; }
        }

        public virtual bool Open()
        {
            return CommInstance.IsOpen || CommInstance.Connect();
        }

        public virtual void Close()
        {
            CommInstance.Close();
        }

        public virtual iResult Execute(iCommand command)
        {
            return Execute(command, Policy);
        }

        public virtual iResult Execute(iCommand command, iPolicy policy)
        {
            return CommInstance.Execute(command, policy ?? Policy);
        }

        public virtual void ExetuteNonQuery(iCommand command)
        {
            CommInstance.ExetuteNonQuery(command);
        }

        public virtual void ExetuteNonQuery(iCommand command, bool clearAllBuffer)
        {
            CommInstance.ExetuteNonQuery(command, clearAllBuffer);
        }

        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Whether the device on the link is one of this family; each family asks its own way.
        /// </summary>
        public virtual bool IsExist()
        {
            return Open();
        }

        public virtual bool Test()
        {
            return IsExist();
        }

        public virtual string GetName()
        {
            return Name;
        }

        public virtual string GetSN()
        {
            return SN;
        }

        /// <summary>
        /// Hands the reply's values to a parser; one that refuses or throws gives Fault3001.
        /// </summary>
        protected static bool Parse<T>(string[] values, AnalyseReturnValueHandler<T> analyse, out T returnValue, ref iErrorCode errCode)
        {
            returnValue = default(T);
            try
            {
                if (analyse(values, out returnValue)) return true;
            }
            catch (Exception)
            {
            }
            errCode = iErrorCode.Fault3001;
            return false;
        }

        #region Calibration steps a family may offer

        public virtual iResponse PCal_CalLower(Pressure p)
        {
            return NotSupported();
        }

        public virtual iResponse PCal_CalMiddle(Pressure p)
        {
            return NotSupported();
        }

        public virtual iResponse PCal_CalUpper(Pressure p)
        {
            return NotSupported();
        }

        public virtual iResponse<PressureCalData> PCal_GetOneData(PressureCalItem item)
        {
            return new iResponse<PressureCalData>(new List<iResult>(), iErrorCode.Fault4000);
        }

        /// <summary>
        /// The answer of a step this family does not have: nothing sent, Fault4000.
        /// </summary>
        protected iResponse NotSupported()
        {
            return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
        }

        #endregion
    }
}
