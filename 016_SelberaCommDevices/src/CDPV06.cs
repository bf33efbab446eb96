/*
 * Adds a fixed name and a version-prefix test on top of CDPTradCalBase. Each of the six
 * constructors passes its network, serial, settings or client arguments straight to the base and
 * then sets Name to "CDPV06". isCDP lets a caller check whether a reported version prefix belongs
 * to this class. No other behaviour is added here.
 */
using System;
using System.Linq;
using System.IO.Ports;
using System.Net;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Mathematics;
using Selbera.Domain;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Devices
{
    [Serializable]
    public class CDPV06 : CDPTradCalBase
    {

        #region Constructors
        public CDPV06(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public CDPV06(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public CDPV06(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        public CDPV06(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }
        //不进行详细构造设定,直接由原始信息进行设定
        public CDPV06(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        public CDPV06(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Every constructor ends here, so Name is the same whichever transport was chosen.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.Name = "CDPV06";
        }
        #endregion

        /// <summary>
        /// The test upper-cases the prefix and checks for a substring, so "cdpv06" and "XCDPV06A"
        /// both return true.
        /// </summary>
        public override bool isCDP(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("CDPV06")) return true;
            else return false;
        }
    }
}
