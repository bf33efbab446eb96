/*
 * Exposes the device class for callers, inheriting all behaviour from PGC2Base and adding only
 * constructors. Each constructor picks one way to reach the device (an IP address and port, a
 * serial port, a pair of ushort ids with a location string, a CommSettings object or an existing
 * ICommClient) and passes its arguments to the matching base constructor unchanged.
 */
using System;
using System.Net;
using System.IO.Ports;

using Selbera.Exceptions.Comm;
using Selbera.Exceptions.Domain;
using Selbera.Comm.Core;
using Selbera.Comm.Core.Protocals;
using Selbera.Comm.Core.Protocals.Common;
using Selbera.Comm.Data.Common;
using Selbera.Comm.HartProtocal;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.PGC2;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Marked serializable; it declares no fields of its own, so any serialized state comes from
    /// PGC2Base.
    /// </summary>
    [Serializable]
    public class PGC2Device : PGC2Base
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ipAddress"></param>
        /// <param name="port"></param>
        /// <param name="isConnectionOriented"></param>
        public PGC2Device(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {

        }

        /// <summary>
        /// Omits isConnectionOriented; whatever default the two-argument base constructor uses
        /// applies.
        /// </summary>
        public PGC2Device(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {

        }


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serialPortName"></param>
        /// <param name="baudrate"></param>
        /// <param name="databits"></param>
        /// <param name="stopBits"></param>
        /// <param name="parity"></param>
        public PGC2Device(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {


        }
        /// <summary>
        /// Takes only the port name; baud rate, data bits, stop bits and parity are left to the
        /// base class.
        /// </summary>
        public PGC2Device(string serialPortName)
            : base(serialPortName)
        {


        }


        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="vid"></param>
        /// <param name="pid"></param>
        /// <param name="location"></param>
        public PGC2Device(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="settings"></param>
        public PGC2Device(CommSettings settings)
            : base(settings)
        {

        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commInstance"></param>
        public PGC2Device(ICommClient commInstance)
            : base(commInstance)
        {

        }
        #endregion




    }
}
