using System;
using System.Net;
using System.Net.Sockets;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// Connects a TcpClient, giving up after the timeout.
    /// </summary>
    public static class TcpConnectorWithTimeout
    {
        /// <summary>
        /// Throws TimeoutException when the peer does not accept in time, and the connect's own
        /// SocketException when it refuses.
        /// </summary>
        public static void Connect(TcpClient client, IPEndPoint endPoint, TimeSpan timeout)
        {
            var task = client.ConnectAsync(endPoint.Address, endPoint.Port);
            bool done;
            try
            {
                done = task.Wait(timeout);
            }
            catch (AggregateException ex)
            {
                throw ex.InnerException;
            }
            if (!done)
            {
                client.Close();
                throw new TimeoutException("Connect to " + endPoint + " timed out");
            }
        }
    }
}
