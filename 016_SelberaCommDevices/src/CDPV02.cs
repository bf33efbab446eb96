/*
 * Command-set class for the CDPV02 protocol version. Beyond its constructors it only sets Name to
 * CDPV02 and answers whether a version prefix denotes CDPV02; every command comes from
 * CDPTradCalBase.
 */
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Core;


namespace Selbera.Comm.Devices
{
    [global::System.Serializable]
    public class CDPV02 : CDPTradCalBase
    {
        #region Constructor and Destructor
        public CDPV02(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public CDPV02(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public CDPV02(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public CDPV02(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        public CDPV02(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public CDPV02(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        #endregion

        /// <summary>
        /// Run by every constructor after the base constructor, so each CDPV02 instance carries
        /// this Name whichever transport built it.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            base.Name = "CDPV02";
        }

        /// <summary>
        /// The prefix is uppercased before the search, so "Cdpv02" matches, and the text may appear
        /// anywhere in the prefix.
        /// </summary>
        public override bool isCDP(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("CDPV02")) return true;
            else return false;
        }
    }
}
