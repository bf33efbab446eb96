using System;
using System.Net;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// TCP or UDP link settings: the end point, how long one connect attempt may take and how many
    /// attempts iTcpClient.Connect makes. A connection-oriented link is TCP, any other UDP, so
    /// CommBuilder picks the matching client.
    /// </summary>
    [Serializable]
    public class SocketCommSettings : CommSettings
    {
        public SocketCommSettings()
        {
            ReadTimeout = WriteTimeout = 1000;
            WorkMode = CommMode.TCP;
        }

        public SocketCommSettings(IPAddress address, int port, bool isConnectionOriented)
            : this(address, port, isConnectionOriented, TimeSpan.FromMilliseconds(-1))
        {
        }

        public SocketCommSettings(IPAddress address, int port, bool isConnectionOriented, TimeSpan connectTimeout)
        {
            IPAddress = address;
            IPPort = port;
            SocketConnectTimeout = connectTimeout;
            // A TcpClient takes no -1 (no timeout) on Linux; reads run only on data that arrived.
            ReadTimeout = WriteTimeout = 1000;
            WorkMode = isConnectionOriented ? CommMode.TCP : CommMode.UDP;
        }

        /// <summary>
        /// Kept as text so the settings can be written to XML.
        /// </summary>
        public string Address { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public IPAddress IPAddress
        {
            get { return string.IsNullOrEmpty(Address) ? null : IPAddress.Parse(Address); }
            set { Address = value == null ? null : value.ToString(); }
        }

        public int IPPort { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public IPEndPoint IpEndPoint
        {
            get { return new IPEndPoint(IPAddress, IPPort); }
        }

        /// <summary>
        /// Zero or less means a plain blocking connect.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public TimeSpan SocketConnectTimeout { get; set; }

        public int MaxConnectRetryCount { get; set; } = 1;

        public bool IsConnectionOriented
        {
            get { return WorkMode != CommMode.UDP; }
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", Address, IPPort);
        }
    }
}
