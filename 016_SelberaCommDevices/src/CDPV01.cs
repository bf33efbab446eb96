/*
 * Command-set class for the CDPV01 protocol version. It adds no commands beyond CDPTradCalBase; it
 * only fixes the device Name and the version test used to recognise CDPV01.
 */
using Selbera.Comm.Data;
using Selbera.Comm.Commander;
using System;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using Selbera.Comm.Core;
using Selbera.Comm.Data.OnlineCal;
using Selbera.Comm.Data.CDP;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Data.PMKTestUnit;
using Selbera.Domain;


namespace Selbera.Comm.Devices
{
    [global::System.Serializable]
    public class CDPV01 : CDPTradCalBase
    {
        #region Constructor and Destructor
        public CDPV01(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public CDPV01(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public CDPV01(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public CDPV01(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        public CDPV01(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public CDPV01(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        #endregion

        /// <summary>
        /// Called at the end of every constructor, so this Name is assigned after the base
        /// constructor has finished, whichever transport was used.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            base.Name = "CDPV01";
        }

        /// <summary>
        /// Matches case-insensitively by uppercasing the prefix and searching for CDPV01 anywhere
        /// in it, so "cdpv01.2" returns true and "CDPV02" returns false.
        /// </summary>
        public override bool isCDP(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("CDPV01")) return true;
            else return false;
        }
    }
}
