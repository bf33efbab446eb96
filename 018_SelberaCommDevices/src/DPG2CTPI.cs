using System;
using Selbera.Comm.Core;
using System.Net;
using System.Runtime.Serialization.Formatters.Binary;
using Selbera.Domain.Output;
using Selbera.Domain;
using System.IO.Ports;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// CTPI protocol based driver class for DPG-2.
    /// </summary>
    [Serializable]
    public class DPG2CTPI : DPG2CTPIBase
    {
        /// <summary>
        /// Constructor which specifies device IP address and Port number.
        /// </summary>
        /// <param name="ipAddress">DPG-2 IP address.</param>
        /// <param name="port">DPG-2 Port number.</param>
        /// <param name="isConnectionOriented">Close connection if response is received when sets true.</param>
        public DPG2CTPI(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        /// <summary>
        /// Constructor which specifies device IP address and Port number.
        /// </summary>
        /// <param name="ipAddress">DPG-2 IP address.</param>
        /// <param name="port">DPG-2 Port number.</param>
        public DPG2CTPI(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        { }

        /// <summary>
        /// Constructor which specifies specifies a name of serial port and communication settings.
        /// </summary>
        /// <param name="serialPortName">The port to use (for example, COM1).</param>
        /// <param name="baudrate">The baud rate.</param>
        /// <param name="databits">The databits.</param>
        /// <param name="stopBits">One of the values of StopBits. </param>
        /// <param name="parity">One of the values of Parity.</param>
        public DPG2CTPI(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName,  baudrate,  databits,  stopBits,  parity)
        {
        }

        /// <summary>
        /// Constructor which specifies specifies a name of serial port
        /// </summary>
        /// <param name="serialPortName">The port to use (for example, COM1).</param>
        public DPG2CTPI(string serialPortName)
            : base(serialPortName)
        {
        }

        /// <summary>
        /// Constructor which specifies specifies a communication settings.
        /// </summary>
        /// <param name="settings">The CommSettings.</param>
        public DPG2CTPI(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Constructor which specifies specifies an instance of client.
        /// </summary>
        /// <param name="commInstance">An instance of the ICommClient interface.</param>
        public DPG2CTPI(ICommClient commInstance)
            : base(commInstance)
        {
        }
    }
}
