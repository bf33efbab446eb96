using System;
using System.IO.Ports;
using System.Linq;
using Selbera.Comm.Core;
using Selbera.Comm.Data.DPSEX;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Encapsulates properties and methods for DPSEX port.
    ///
    /// DPSEX Series device.
    /// </summary>
    [Serializable]
    public class DPSEX : DPSEXTradCalBase
    {
        #region Construction

        /// <summary>
        /// To create an instance of %t using LAN port and TCP.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// IP of target device.
        /// <param name="port">
        /// Port of target device.
        /// </param>
        /// <param name="isConnectionOriented">
        /// Connection-Oriented TCP or Connectionless UDP.
        /// </param>
        public DPSEX(System.Net.IPAddress ipAddress, Int32 port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // The flag picks TCP when true and UDP when false; the name is set the same way for
            // both.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// To create an instance of %t using LAN port.
        /// </summary>
        /// <param name="ipAddress"></param>
        /// IP of target device.
        /// <param name="port">
        /// Port of target device.
        /// </param>
        public DPSEX(System.Net.IPAddress ipAddress, Int32 port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// To create an instance of %t using Serial port.
        /// </summary>
        /// <param name="serialPortName"></param>
        /// Serial port name.
        /// <param name="baudrate"></param>
        /// Baud rate.
        /// <param name="databits"></param>
        /// Data bit.
        /// <param name="stopBits"></param>
        /// Stop bit.
        /// <param name="parity"></param>
        /// Parity.
        public DPSEX(String serialPortName, Int32 baudrate, Int32 databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// To create an instance of %t using Serial port with default setting.
        /// </summary>
        /// <param name="serialPortName"></param>
        /// Serial port name.
        public DPSEX(String serialPortName)
            : base(serialPortName)
        {
            // The remaining serial settings come from the base class defaults.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// To create an instance of %t using CommSettings.
        /// </summary>
        /// <param name="settings"></param>
        /// Communication settings.
        public DPSEX(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        /// <summary>
        /// To create an instance of %t using Communication Interface Instance
        /// </summary>
        /// <param name="commInstance">
        /// interface instance.
        /// </param>
        public DPSEX(ICommClient commInstance)
            : base(commInstance)
        {
            // The supplied channel is handed to the base as is; this class only adds the name.
            ConstructDefaultInfo();
        }

        /// <summary>
        /// Every constructor calls this after the base constructor has run, so Name is set last and
        /// overrides whatever the base assigned.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            // This is the name the instance reports for itself; all six constructors give the same
            // value regardless of the transport chosen.
            Name = "DPSEX";
        }

        #endregion

        #region  Methods

        /// <summary>
        /// 判断是否是%t文本。
        /// </summary>
        /// <param name="versionPrefix"></param>
        /// <returns></returns>
        public override bool isDPSEX(string versionPrefix)
        {
            // Matching is case-insensitive and by substring, so any version text containing "DS"
            // anywhere (for example "XDSY") counts as a match, not only "DPS-EX". A null
            // versionPrefix throws on ToUpper.
            if (versionPrefix.ToUpper().Contains("DPS-EX") || versionPrefix.ToUpper().Contains("DS")) return true;
            else return false;
        }
        #endregion
    }
}
