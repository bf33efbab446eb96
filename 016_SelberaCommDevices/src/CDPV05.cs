/*
 * Adds a fixed name and a version-prefix test on top of CDPMulTCalBase. Each of the six
 * constructors passes its network, serial, settings or client arguments straight to the base and
 * then sets Name to "CDPV05". isCDP lets a caller check whether a reported version prefix belongs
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
    public class CDPV05 : CDPMulTCalBase
    {

        #region Constructors
        public CDPV05(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public CDPV05(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public CDPV05(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        public CDPV05(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }
        //不进行详细构造设定,直接由原始信息进行设定
        public CDPV05(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        public CDPV05(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        /// <summary>
        /// Every constructor ends here, so Name is the same whichever transport was chosen.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            this.Name = "CDPV05";
        }
        #endregion

        /// <summary>
        /// The test upper-cases the prefix and checks for a substring, so "cdpv05" and "XCDPV05A"
        /// both return true.
        /// </summary>
        public override bool isCDP(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("CDPV05")) return true;
            else return false;
        }
    }
}
