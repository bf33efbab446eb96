/*
 * Identifies a device by the name PMK2005 on top of CDPTradCalBase and adds no commands of its
 * own. Each constructor passes its transport settings to the base and then sets Name, and isCDP
 * accepts any version prefix that contains PMK2005 in any letter case.
 */
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.Common;
using Selbera.Comm.Data.CDP;
using Selbera.Comm.Data.Common;
using Selbera.Comm.DataModels;
using Selbera.Comm.Protocols;
using Selbera.Comm.Core;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using System;
using System.IO.Ports;
using System.Linq;
using System.Net;
namespace Selbera.Comm.Devices
{
    [Serializable]
    public class PMK2005V01 : CDPTradCalBase
    {
        public PMK2005V01(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }
        public PMK2005V01(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }
        public PMK2005V01(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }
        public PMK2005V01(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }
        public PMK2005V01(Selbera.Comm.Core.CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }
        public PMK2005V01(Selbera.Comm.Core.ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            // Name holds PMK2005, without the V01 part of the class name.
            this.Name = "PMK2005";
        }

        /// <summary>
        /// Upper-cases before a plain substring test, so "pmk2005" and "XPMK2005-1" both return
        /// true, whatever the position of the text.
        /// </summary>
        public override bool isCDP(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("PMK2005"))
                return true;
            else
                return false;
        }

    }
}
