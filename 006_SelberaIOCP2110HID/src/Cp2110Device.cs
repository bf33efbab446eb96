using System;
using System.Linq;
using System.Management;
using System.Text;
using Selbera.Comm.Core;
using System.IO.Ports;

namespace Selbera.IO.CP2110HID
{
    /// <summary>
    /// This wraps one library handle. The VID, PID and index are remembered so the handle can be
    /// reopened without the caller.
    /// </summary>
    public class Cp2110Device : IDisposable
    {
        // 매번 ptr 을 넘겨야해서, instance 단위로 선언해줌으로 인해 생긴 필드들
        private UInt16 _vid;
        private UInt16 _pid;
        private UInt32 _deviceIndex;

        public bool IsOpen
        {
            get { return _IsOpen; }
            private set { _IsOpen = value; }
        }
        IntPtr ptr = IntPtr.Zero;
        bool _IsOpen = false;

        public Cp2110Device()
        {
        }


        /// <summary>
        /// The finalizer releases the native handle if the object is dropped without an explicit
        /// close.
        /// </summary>
        ~Cp2110Device()
        {
            if (ptr != IntPtr.Zero)
                SLABHIDTOUART.HidUart_Close(ptr);
        }

        /// <summary>
        /// Any library error is reported as zero devices.
        /// </summary>
        public static UInt32 GetNumberOfDevices(UInt16 vid, UInt16 pid)
        {
            uint num = 0;
            int res = SLABHIDTOUART.HidUart_GetNumDevices(ref num, vid, pid);
            if (res == (int)SLABHIDTOUART.NO_ERR)
                return num;
            else
                return 0;
        }
        public static string GetProductInfo(uint deviceNum, UInt16 vid, UInt16 pid)
        {
            return GetStringInfo(deviceNum, vid, pid, (byte)SLABHIDTOUART.EStringIds.GET_PRODUCT_STRING);
        }
        public static string GetManufacturerInfo(uint deviceNum, UInt16 vid, UInt16 pid)
        {
            return GetStringInfo(deviceNum, vid, pid, (byte)SLABHIDTOUART.EStringIds.GET_MANUFACTURER_STRING);
        }

        public static string GetPathInfo(uint deviceNum, UInt16 vid, UInt16 pid)
        {
            return GetStringInfo(deviceNum, vid, pid, (byte)SLABHIDTOUART.EStringIds.GET_DEVICEPATH_STRING);
        }
        /// <summary>
        /// The string buffer holds 260 characters. On error the result is an empty string.
        /// </summary>
        public static string GetStringInfo(uint deviceNum, UInt16 vid, UInt16 pid, byte infoType)
        {
            StringBuilder deviceString = new StringBuilder(260);
            int res = SLABHIDTOUART.HidUart_GetString(deviceNum, vid, pid, deviceString, infoType);
            if (res == SLABHIDTOUART.NO_ERR)
                return deviceString.ToString();
            else
                return string.Empty;
        }

        public bool Open(UInt16 vid, UInt16 pid, UInt32 deviceIndex)
        {
            //Get Hanlde
            if (!IsOpen)
            {
                int res = SLABHIDTOUART.HidUart_Open(ref ptr, deviceIndex, vid, pid);
                if (res != SLABHIDTOUART.NO_ERR) return false;

                bool _isOpen = false;
                res = SLABHIDTOUART.HidUart_IsOpened(ptr, ref _isOpen);
                if (res != SLABHIDTOUART.NO_ERR) return false;
                IsOpen = _isOpen;
            }
            // VID, PID and index are stored only after a successful open. ReOpen and Recover
            // depend on them.
            if (IsOpen)
            {
                _vid = vid;
                _pid = pid;
                _deviceIndex = deviceIndex;
            }
            return IsOpen;
        }



        /// <summary>
        /// This uses the values stored by the last successful Open. It does not close the current
        /// handle first.
        /// </summary>
        private bool ReOpen()
        {
            //Get Hanlde
            int res = SLABHIDTOUART.HidUart_Open(ref ptr, _deviceIndex, _vid, _pid);
            if (res != SLABHIDTOUART.NO_ERR) return false;

            bool _isOpen = false;
            res = SLABHIDTOUART.HidUart_IsOpened(ptr, ref _isOpen);
            if (res != SLABHIDTOUART.NO_ERR) return false;
            IsOpen = _isOpen;
            return _isOpen;
        }
        public void Close()
        {
            bool _isOpen = false;
            bool _enable = false;
            SLABHIDTOUART.HidUart_IsOpened(ptr, ref _isOpen);
            SLABHIDTOUART.HidUart_GetUartEnable(ptr, ref _enable);
            // Nothing is done when the handle is not open. Otherwise the UART is re-enabled, up to
            // 3 tries, before the handle is closed.
            if (!_isOpen) return;
            int loopcnt = 3;
            while (!_enable && loopcnt-- > 0)
            {
                _enable = SLABHIDTOUART.HidUart_SetUartEnable(ptr, true) == SLABHIDTOUART.NO_ERR;
            }
            SLABHIDTOUART.HidUart_Close(ptr);
            ptr = IntPtr.Zero;
            IsOpen = false;
        }

        /// <summary>
        /// This opens up to 3 times, then enables the UART up to 3 times. The result is true only
        /// if both succeed.
        /// </summary>
        public bool Recover(UInt16 vid, UInt16 pid, UInt32 deviceNum)
        {
            bool _isOpen = false;
            bool _enable = false;
            SLABHIDTOUART.HidUart_IsOpened(ptr, ref _isOpen);
            SLABHIDTOUART.HidUart_GetUartEnable(ptr, ref _enable);
            int res = -1;
            int loopcnt = 3;
            while (!_isOpen && loopcnt-- > 0)
            {
                res = SLABHIDTOUART.HidUart_Open(ref ptr, deviceNum, vid, pid);
                if (res == SLABHIDTOUART.NO_ERR)
                {
                    _isOpen = true;
                    break;
                }
            }
            if (!_isOpen)
            {
                return false;
            }
            else
            {
                loopcnt = 3;
                while (!_enable && loopcnt-- > 0)
                {
                    res = SLABHIDTOUART.HidUart_SetUartEnable(ptr, true);
                    // When enabling returns 20, the handle is reopened before the enable state is
                    // read again.
                    if (res == 20)
                    {
                        ReOpen();
                    }
                    res = SLABHIDTOUART.HidUart_GetUartEnable(ptr, ref _enable);
                }
                return (_isOpen & _enable);
            }

        }

        #region IDisposable 멤버

        public void Dispose()
        {
            try
            {
                Close();
            }
            catch
            {
            }
            GC.SuppressFinalize(this);
        }

        #endregion
        #region ClientOperations
        /// <summary>
        /// Gets the timeouts for the read and write operations.
        /// </summary>
        /// <param name="readTimeout">Receives the read timeout in ms.</param>
        /// <param name="writeTimeout">Receives the write timeout in ms.</param>
        /// <returns>True on success, false on failure.</returns>
        public bool GetTimeouts(ref uint readTimeout, ref uint writeTimeout)
        {
            int resCode = SLABHIDTOUART.HidUart_GetTimeouts(this.ptr,
                                                 ref readTimeout,
                                                 ref writeTimeout);
            return (resCode == SLABHIDTOUART.NO_ERR);
        }


        /// <summary>
        /// Sets the timeouts for the read and write operations.
        /// </summary>
        /// <param name="readTimeout">The read timeout in ms.</param>
        /// <param name="writeTimeout">The write timeout in ms.</param>
        /// <returns>True on success, false on failure.</returns>
        public bool SetTimeouts(uint readTimeout, uint writeTimeout)
        {
            int resCode = SLABHIDTOUART.HidUart_SetTimeouts(this.ptr,
                                                 readTimeout,
                                                 writeTimeout);
            return (resCode == SLABHIDTOUART.NO_ERR);
        }


        /// <summary>
        /// Sets the baud rate, data format, and flow control settings in one
        /// API call.
        /// </summary>
        /// <param name="spCommSettings">SerialPortCommSetting which is wrapped UART configuration contents.</param>
        /// <returns>True on success, false on failure.</returns>
        public bool SetUartConfig(SerialPortCommSettings spCommSettings)
        {
            byte uartDataBits = 0;
            byte uartParity = 0;
            byte uartStopBits = 0;

            // Data bit counts other than 5 to 8 leave the value at 0, and it is passed to the
            // library unchanged.
            switch (spCommSettings.DataBits)
            {
                case 5:
                    uartDataBits = SLABHIDTOUART.DATA_BITS_5;
                    break;
                case 6:
                    uartDataBits = SLABHIDTOUART.DATA_BITS_6;
                    break;
                case 7:
                    uartDataBits = SLABHIDTOUART.DATA_BITS_7;
                    break;
                case 8:
                    uartDataBits = SLABHIDTOUART.DATA_BITS_8;
                    break;
            }
            switch (spCommSettings.Parity)
            {
                case Parity.None:
                    uartParity = SLABHIDTOUART.PARITY_NONE;
                    break;
                case Parity.Odd:
                    uartParity = SLABHIDTOUART.PARITY_ODD;
                    break;
                case Parity.Even:
                    uartParity = SLABHIDTOUART.PARITY_EVEN;
                    break;
                case Parity.Mark:
                    uartParity = SLABHIDTOUART.PARITY_MARK;
                    break;
                case Parity.Space:
                    uartParity = SLABHIDTOUART.PARITY_SPACE;
                    break;
            }
            // StopBits.One and None map to the short setting. OnePointFive and Two map to the long
            // one. Flow control is always disabled.
            if (spCommSettings.StopBits == StopBits.One || spCommSettings.StopBits == StopBits.None) // 0us 은 1 입니다.
                uartStopBits = SLABHIDTOUART.STOP_BITS_SHORT;
            else
                uartStopBits = SLABHIDTOUART.STOP_BITS_LONG;

            int resCode = SLABHIDTOUART.HidUart_SetUartConfig(this.ptr, (uint)spCommSettings.Baudrate, uartDataBits,
                                                   uartParity, uartStopBits, SLABHIDTOUART.FLOW_CTL_DISABLED);

            return (resCode == SLABHIDTOUART.NO_ERR);
        }

        /// <summary>
        /// Gets the baud rate and data bits settings in one
        /// API call.
        /// </summary>
        /// <returns>The UART settings on success, null on failure.</returns>
        public SerialPortCommSettings GetUartConfig
        {
            get
            {
                UInt32 baudRate = 0;
                byte dataBits = 0;
                byte parity = 0;
                byte stopBits = 0;
                byte flowControl = 0;
                int resCode = SLABHIDTOUART.HidUart_GetUartConfig(this.ptr, ref baudRate, ref dataBits, ref parity, ref stopBits, ref flowControl);
                if (resCode != SLABHIDTOUART.NO_ERR) return null;

                // Only the baud rate and data bits are copied back. Parity and stop bits keep
                // their defaults.
                SerialPortCommSettings spSettings = new SerialPortCommSettings() { Baudrate = (int)baudRate };
                switch (dataBits)
                {
                    case SLABHIDTOUART.DATA_BITS_5:
                        spSettings.DataBits = 5;
                        break;
                    case SLABHIDTOUART.DATA_BITS_6:
                        spSettings.DataBits = 6;
                        break;
                    case SLABHIDTOUART.DATA_BITS_7:
                        spSettings.DataBits = 7;
                        break;
                    case SLABHIDTOUART.DATA_BITS_8:
                        spSettings.DataBits = 8;
                        break;
                }
                return spSettings;
            }
        }

        /// <summary>
        /// Reads the data from the UART.  This function sets the number of bytes that
        /// have actually been read in the same location that toReadSize count is read from.
        /// </summary>
        /// <param name="toReadSize">A size of byte array(buffer) to read.</param>
        /// <returns>True on success, false on failure.</returns>
        public bool Read(int toReadSize, out byte[] data)
        {
            uint count = 0;
            data = new byte[toReadSize];
            int resCode = SLABHIDTOUART.HidUart_Read(this.ptr,
                                          data,
                                          (uint)toReadSize,
                                          ref count);
            // A read timeout counts as success. The array is trimmed to the bytes actually read
            // and may be empty.
            if (resCode == SLABHIDTOUART.NO_ERR || resCode == SLABHIDTOUART.READ_TIMED_OUT) // Timed out 나면 NO_ERR 로 날아옴.
            {
                Array.Resize<byte>(ref data, (int)count);
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the data to the UART.
        /// </summary>
        /// <param name="data">Byte array(buffer) to put in.</param>
        /// <returns>True when every byte was written, false on failure.</returns>
        public bool Write(byte[] data)
        {
            if (data.Length == 0) return true;
            uint count = 0;
            int resCode = SLABHIDTOUART.HidUart_Write(this.ptr, data, (uint)data.Length, ref count);
            return (resCode == SLABHIDTOUART.NO_ERR && count == data.Length);
        }

        /// <summary>
        /// Gets the USB device configuration to be reported during USB enumeration.
        /// </summary>
        /// <param name="vid">vendor ID reported at USB enumeration</param>
        /// <param name="pid">product ID reported at USB enumeration</param>
        /// <param name="power">power field reported at the USB enumeration</param>
        /// <param name="powermode">selfPower or busPower </param>
        /// <param name="releaseVersion">Device USB release version</param>
        /// <param name="flushBuffers">Flush flags </param>
        /// <returns>True on success, false on failure.</returns>
        public bool GetUsbConfig(ref UInt16 vid, ref UInt16 pid, ref byte power,
                                ref byte powermode, ref UInt16 releaseVersion, ref byte flushBuffers)
        {
            int resCode = SLABHIDTOUART.HidUart_GetUsbConfig(this.ptr, ref vid, ref pid, ref power,
                                             ref powermode, ref releaseVersion, ref flushBuffers);
            return (resCode == SLABHIDTOUART.NO_ERR);
        }

        /// <summary>
        /// Sets the USB device configuration to be reported during USB enumeration.  
        /// This function typically requires the CP2110/4 to be reset before the 
        /// changes take effect.  Reset the device with the ResetDevice() function.
        /// 
        /// --> use SetUsbConfig function instead.
        /// </summary>
        /// <param name="vid">Vendor ID to set.</param>
        /// <param name="pid">Product ID to set.</param>
        /// <returns>True on success, false on failure.</returns>
        public bool SetVidAndPid(UInt16 vid, UInt16 pid)
        {
            // The value 0b00000011, which is 3, is passed as the mask argument. Power, power mode,
            // release version and flush flags are all passed as 0.
            Byte flushBuffers = Convert.ToByte("00000011", 2);
            return SetUsbConfig(vid, pid, 0, 0, 0, 0, flushBuffers);
        }

        /// <summary>
        /// Sets the USB device configuration to be reported during USB enumeration.  
        /// This function typically requires the CP2110/4 to be reset before the 
        /// changes take effect.  Reset the device with the ResetDevice() function.
        /// </summary>
        /// <returns>True on success, false on failure.</returns>
        public bool SetUsbConfig(UInt16 vid, UInt16 pid, byte power,
                                byte powermode, UInt16 releaseVersion, byte flushBuffers, byte mask)
        {
            int resCode = SLABHIDTOUART.HidUart_SetUsbConfig(this.ptr, vid, pid, power,
                                             powermode, releaseVersion, flushBuffers, mask);
            return (resCode == SLABHIDTOUART.NO_ERR);
        }

        /// <summary>
        /// Gets the USB device manufacturer property string.
        /// </summary>
        /// <returns>Manufacturer string on success, empty string on failure.</returns>
        public string GetManufacturer()
        {
            byte strLength = 0;
            StringBuilder manufacturer = new StringBuilder(260);
            int resCode = SLABHIDTOUART.HidUart_GetManufacturingString(this.ptr, manufacturer, ref strLength);
            if (resCode == SLABHIDTOUART.NO_ERR)
                return manufacturer.ToString();
            else
                return String.Empty;
        }

        /// <summary>
        /// Sets the USB device manufacturer property string.
        /// USB device configuration to change ignore the first 4bits
        /// because of the state of USB device on cp2112 chips.
        /// These changes applied when the USB device resumes.
        /// </summary>
        /// <param name="manfacturer">String of manufacturer</param>
        /// <returns>True on success, false on failure.</returns>
        public bool SetManufacturer(string manfacturer)
        {
            // The length is cast to byte, so strings longer than 255 wrap. For example, 300
            // becomes 44.
            int resCode = SLABHIDTOUART.HidUart_SetManufacturingString(this.ptr, manfacturer, (byte)manfacturer.Length);
            return (resCode == SLABHIDTOUART.NO_ERR);
        }


        /// <summary>
        /// Gets the USB device product property string.
        /// </summary>
        /// <returns>Product string on success, empty string on failure.</returns>
        public string GetProductString()
        {
            byte strLength = 0;
            StringBuilder productStr = new StringBuilder(260);
            int resCode = SLABHIDTOUART.HidUart_GetProductString(this.ptr, productStr, ref strLength);
            if (resCode == SLABHIDTOUART.NO_ERR)
                return productStr.ToString();
            else
                return String.Empty;
        }


        /// <summary>
        /// Sets the USB device product property string.
        /// USB device configuration to change ignore the first 4bits
        /// because of the state of USB device on Cp2110 chips.
        /// These changes applied when the USB device resume.
        /// </summary>
        /// <param name="productString">String of product</param>
        /// <returns>True on success, false on failure.</returns>
        public bool SetProductString(string productString)
        {
            // The byte cast wraps lengths above 255, the same as in SetManufacturer.
            int resCode = SLABHIDTOUART.HidUart_SetProductString(this.ptr, productString, (byte)productString.Length);
            return (resCode == SLABHIDTOUART.NO_ERR);
        }


        /// <summary>
        /// Gets the USB device serial number property string.
        /// </summary>
        /// <returns>Serial number string on success, empty string on failure.</returns>
        public string GetSerialString()
        {
            byte strLength = 0;
            StringBuilder serialStr = new StringBuilder(260);
            int resCode = SLABHIDTOUART.HidUart_GetSerialString(this.ptr, serialStr, ref strLength);
            if (resCode == SLABHIDTOUART.NO_ERR)
                return serialStr.ToString();
            else
                return String.Empty;
        }


        /// <summary>
        /// Sets the USB device serial number property string. Max length 30 chars.
        /// USB device configuration to change ignore the first 4bits
        /// because of the state of USB device on Cp2110 chips.
        /// These changes applied when the USB device resume.
        /// </summary>
        /// <param name="serialString">String of serial number</param>
        /// <returns>True on success, false on failure.</returns>
        public bool SetSerialString(string serialString)
        {
            // The length is cast to byte, and the 30-character limit in the summary is not checked
            // here.
            int resCode = SLABHIDTOUART.HidUart_SetSerialString(this.ptr, serialString, (byte)serialString.Length);
            return (resCode == SLABHIDTOUART.NO_ERR);
        }
        #endregion
    }
}
