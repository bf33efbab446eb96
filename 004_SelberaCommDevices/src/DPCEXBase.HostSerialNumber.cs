/*
 * Reads and writes a user-defined serial-number string on the device through the DIAG:HOSTSN query
 * and command. Each method wraps its single iResult in an iResponse.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.LogDataIntegration;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Comm.Devices.DPCEX.Data.Common;
using Selbera.Comm.Devices.DPCEX.Data.Communication;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Electricity;
using Newtonsoft.Json;
using Selbera.Utilities;
using CommKit = Selbera.Comm.Devices.DPCEX.CommunicationKit;
using EnumType = Selbera.Comm.Devices.DPCEX.Types.EnumType;
using Hash = Selbera.Comm.Devices.DPCEX.Types.Hash;

namespace Selbera.Comm.Devices {
    /// <summary>
    /// 设备外观SN码
    /// </summary>
    public partial class DPCEXBase : SCPI_ECHO_BaseDevice {

        /// <summary>
        /// 获取设备外观SN码
        /// </summary>
        /// <returns>iResponse<string></returns>
        public iResponse<string> GetUserDefinedSN() {
            string dpcexCommand = "DIAG:HOSTSN?";
            var result = Execute(dpcexCommand);
            string returnValue;
            iErrorCode errorCode;
            // Uses the AnalyseResult overload that takes no parser, so that overload turns the
            // reply into the returned string.
            if(AnalyseResult(out returnValue,out errorCode,result)) {
                return new iResponse<string>(new List<iResult> { result },returnValue);
            }
            return new iResponse<string>(new List<iResult> { result },errorCode);
        }

        /// <summary>
        /// 设置设备外观Sn码
        /// </summary>
        /// <param name="code">string</param>
        /// <returns>iResponse</returns>
        public iResponse SetUserDefinedSN(string code) {
            // The code is wrapped in double quotes, and any quote inside it is sent as given.
            string dpcexCommand = $"DIAG:HOSTSN \"{code}\"";
            // Uses the Execute overload with an explicit iPolicy(100,10,1), unlike the getter's
            // plain call.
            var result = Execute(new iPolicy(100,10,1),dpcexCommand);
            return new iResponse(new List<iResult> { result });
        }
    }
}
