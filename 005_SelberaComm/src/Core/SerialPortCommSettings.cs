/*
 * Holds the line parameters for a serial link: port name, baud rate, data bits, stop bits, parity,
 * DTR/RTS and handshake. It is a serializable CommSettings, and all three constructors set
 * WorkMode to CommMode.SerialPort. Fields start at 9600 baud, 8 data bits, one stop bit, no
 * parity, DTR and RTS off and no handshake, so the parameterless constructor gives that common
 * setup. ToString packs the main values into a short dash-separated label.
 */
using System;
using Selbera.Comm.Commander;
using Selbera.Comm.Core.Data;
using System.IO.Ports;

namespace Selbera.Comm.Core
{
    /// <summary>  
    /// 串口通讯参数  
    /// </summary>  
    [Serializable]
    public class SerialPortCommSettings : CommSettings
    {

        /// <summary>  
        /// 串口通讯参数  
        /// </summary>  
        public SerialPortCommSettings() { WorkMode = CommMode.SerialPort; }

        /// <summary>  
        /// 串口通讯参数  
        /// </summary>  
        /// <param name="serialPortName">端口名称</param>  
        /// <param name="baudrate">波特率</param>  
        /// <param name="databits">数据位</param>  
        /// <param name="stopBits">停止位</param>  
        /// <param name="parity">校验模式</param>  
        public SerialPortCommSettings(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
        {
            PortName = serialPortName;
            Baudrate = baudrate;
            DataBits = databits;
            StopBits = stopBits;
            // WorkMode is set here as well, because this constructor does not chain to the
            // parameterless one.
            Parity = parity; WorkMode = CommMode.SerialPort;
        }


        /// <summary>  
        /// 串口通讯参数  
        /// </summary>  
        /// <param name="serialPortName">端口名称</param>  
        /// <param name="baudrate">波特率</param>  
        /// <param name="databits">数据位</param>  
        /// <param name="stopBits">停止位</param>  
        /// <param name="parity">校验模式</param>
        /// <param name="dtr">端口打开后，DTR标志是否设置为 true </param>  
        /// <param name="rts">端口打开后，RTS标志是否设置为 true </param>  
        /// <param name="handshake">通讯流向控制方式</param>  
        public SerialPortCommSettings(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity, bool dtr, bool rts, Handshake handshake) :
            this(serialPortName, baudrate, databits, stopBits, parity)
        {
            // The chained five-argument constructor has already set the port values and WorkMode,
            // so only the control-line and flow-control values are added here.
            DtrEnable = dtr;
            RtsEnable = rts;
            Handshake = handshake;
        }

        #region 通讯参数

        /// <summary>
        /// Stays empty until assigned, and ToString then begins with a bare dash, for example
        /// "-9600-N-8-1".
        /// </summary>
        string _PortName = "";
        /// <summary>  
        /// 串口名称  
        /// </summary>  
        public string PortName
        {
            get { return _PortName; }
            set { _PortName = value; }
        }

        int _Baudrate = 9600;
        /// <summary>  
        /// 串口通讯波特率  
        /// </summary>  
        public int Baudrate
        {
            get { return _Baudrate; }
            set { _Baudrate = value; }
        }

        int _DataBits = 8;
        /// <summary>  
        /// 数据位  
        /// </summary>  
        public int DataBits
        {
            get { return _DataBits; }
            set { _DataBits = value; }
        }

        StopBits _StopBits = StopBits.One;
        /// <summary>  
        /// 停止位  
        /// </summary>  
        public StopBits StopBits
        {
            get { return _StopBits; }
            set { _StopBits = value; }
        }
        Parity _Parity = Parity.None;
        /// <summary>  
        /// 检验方式  
        /// </summary>  
        public Parity Parity
        {
            get { return _Parity; }
            set { _Parity = value; }
        }

        bool _DtrEnable = false;
        /// <summary>  
        /// 端口打开后，DTR标志是否设置为 true  
        /// </summary>  
        public bool DtrEnable
        {
            get { return _DtrEnable; }
            set { _DtrEnable = value; }
        }


        bool _RtsEnable = false;
        /// <summary>  
        /// 端口打开后，RTS标志是否设置为 true  
        /// </summary>  
        public bool RtsEnable
        {
            get { return _RtsEnable; }
            set { _RtsEnable = value; }
        }
        Handshake _Handshake = Handshake.None;
        /// <summary>  
        /// 设置串行端口数据流的握手协议  
        /// </summary>  
        public Handshake Handshake
        {
            get { return _Handshake; }
            set { _Handshake = value; }
        }
        #endregion

        #region 显示属性
        /// <summary>  
        /// 返回当前串口的通讯设置字符串  
        /// </summary>  
        /// <returns></returns>  
        public override string ToString()
        {
            // The parity part is the first letter of the enum name and the stop bits part is the
            // enum's integer value. With the defaults and PortName "COM1" this gives
            // "COM1-9600-N-8-1". Parity.Even gives "E", StopBits.Two gives a trailing 2 and
            // StopBits.OnePointFive gives 3.
            return string.Format("{0}-{1}-{2}-{3}-{4}", PortName, Baudrate, Parity.ToString().Substring(0, 1), DataBits, (int)StopBits);
        }
        #endregion
    }
}
