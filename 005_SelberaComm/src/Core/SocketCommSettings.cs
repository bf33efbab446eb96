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
        /// <summary>
        /// For LoadConfig, whose serializer then sets the properties from the file.
        /// </summary>
        private SocketCommSettings() { }

        public SocketCommSettings(IPAddress address, int port, bool isConnectionOriented)
            : this(address, port, isConnectionOriented, TimeSpan.FromMilliseconds(-1))
        {
        }

        public SocketCommSettings(IPAddress address, int port, bool isConnectionOriented, TimeSpan connectTimeout)
        {
            IPAddress = address.ToString();
            IPPort = port;
            SocketConnectTimeout = connectTimeout;
            // A TcpClient takes no -1 (no timeout) on Linux; reads run only on data that arrived.
            ReadTimeout = WriteTimeout = 1000;
            WorkMode = isConnectionOriented ? CommMode.TCP : CommMode.UDP;
        }

        /// <summary>
        /// The address as text, as the loader devices take it.
        /// </summary>
        public string IPAddress { get; set; }

        public int IPPort { get; set; }

        public IPEndPoint IpEndPoint
        {
            get { return new IPEndPoint(System.Net.IPAddress.Parse(IPAddress), IPPort); }
        }

        /// <summary>
        /// Zero or less means a plain blocking connect.
        /// </summary>
        public TimeSpan SocketConnectTimeout { get; set; }

        public int MaxConnectRetryCount { get; set; } = 1;

        public override string ToString()
        {
            return string.Format("{0}:{1}", IPAddress, IPPort);
        }
    }
}
