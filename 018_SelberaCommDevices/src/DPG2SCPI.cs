/*
 * Gives the base gauge driver a concrete, serializable type with no behaviour of its own: each of
 * the six constructors forwards its arguments unchanged to the matching base constructor.
 */
using System;
using Selbera.Comm.Core;
using Selbera.Domain.Unity;
using Selbera.Comm.Devices.DPG2.Data.Enums;
using Selbera.Comm.Devices.DPG2.Data.Controllers;
using System.Net;
using System.IO.Ports;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.SCPI;
using Selbera.Comm.Data.Enums;
using Selbera.Domain.Electronics;
using Selbera.Comm.Data.DPG2.Datas;
using Selbera.Comm.Data;


namespace Selbera.Comm.Devices
{
    [Serializable]
    public class DPG2SCPI : DPG2SCPIBase
    {
        #region "构造函数"

        /// <summary>
        /// Unlike the third- and fourth-generation classes, these constructors set no Name, so
        /// whatever the base leaves stays in place.
        /// </summary>
        public DPG2SCPI(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port,isConnectionOriented)
        { }

        public DPG2SCPI(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        { }

        public DPG2SCPI(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        { }

        public DPG2SCPI(string serialPortName)
            : base(serialPortName)
        { }

         /// <summary>
         /// Settings or an existing client can be passed instead of raw network or serial
         /// parameters; both go straight to the base.
         /// </summary>
         public DPG2SCPI(CommSettings settings)
             : base(settings)
         {}

         public DPG2SCPI(Selbera.Comm.Core.ICommClient commInstance)
             : base(commInstance)
         {}
        #endregion
    }
}
