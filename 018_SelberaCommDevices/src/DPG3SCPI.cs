/*
 * Drives a third-generation gauge through the shared base transport, naming the instance at
 * construction and confirming presence by matching the version reply against third-generation
 * markers. It reads and writes the pressure type and a manufacturer setting, and routes
 * terminator-based data-logger reads to the plain read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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
    public class DPG3SCPI : DPG2SCPIBase
    {
        #region "构造函数"

        public DPG3SCPI(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            // Each constructor runs ConstructDefaultInfo after the base constructor, so Name is
            // set once the base is built; a new constructor needs the same call.
            ConstructDefaultInfo();
        }

        public DPG3SCPI(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public DPG3SCPI(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public DPG3SCPI(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        public DPG3SCPI(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public DPG3SCPI(Selbera.Comm.Core.ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            this.Name = "ConST211A";
        }
        #endregion

        /// <summary>
        /// True only when GetVersion succeeds and its reply passes isDPG3; a failed query and
        /// another generation's reply both give false.
        /// </summary>
        public override bool IsExist()
        {
            var result = GetVersion();
            if (result.IsCorrect)
            {
                if (this.isDPG3(result.Result))
                {
                   
                    return true;
                }
                return false;
            }
            return false;
        }
        public bool isDPG3(string versionPrefix)
        {
            // Upper-cases the reply before matching, so "dpga v3.2" passes through "DPGA V3"; "DPG
            // V03" and "DPG V3" are listed apart because neither contains the other. versionPrefix
            // must not be null.
            if ((versionPrefix.ToUpper().Contains("DPG V03") || versionPrefix.ToUpper().Contains("DPG V3") || versionPrefix.ToUpper().Contains("DPGA V03")) || versionPrefix.ToUpper().Contains("DPGA V3"))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sends terminator-based reads to GetDataLoggerData, so callers of either name get the
        /// plain read on this model.
        /// </summary>
        public override iResponse<string> GetDataLoggerDataByTerminator(int fileIndex, int readIndex, int readLength = 1024)
        {
            return GetDataLoggerData(fileIndex, readIndex, readLength);
        }

      

        public override iResponse<PressureType> GetPressureType()
        {
            var commands = "PRESsure:PTYPe?";
            var analyser = new AnalyseReturnValueHandler<PressureType>(
                (string[] returnValue, out PressureType result) =>
                {
                    result = PressureType.G;
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        // Enum.Parse is case-sensitive here, so the reply must match a
                        // PressureType member name or number; other text throws, and a blank reply
                        // leaves G and reports failure.
                        result = (PressureType)Enum.Parse(typeof(PressureType), returnValue[0]);
                        return true;
                    }
                    return false;
                });
            return
                OnExecute<PressureType>(analyser, commands);
        }
      

        public override iResponse SetPressureType(PressureType pressureType)
        {
            // The enum is formatted by name; WriteTimeOut comes from the base, and the single
            // result is wrapped in a one-item response.
            var commands = string.Format("PRESsure:PTYPe {0}", pressureType);
            var result = Execute(new iPolicy(WriteTimeOut, 10, 1), commands);
            return
               new iResponse(new List<iResult>() { result });
        }

        public iResponse Setfacturer(string facturer)//原厂设置专用
        {
            // The manufacturer text is appended unchecked after one space; the getter below
            // returns the raw reply.
            string cmd = "DIAGnostic:MANUfacturer " + facturer;
            return this.OnExecuteCheckError(cmd);
        }

        public iResponse<string> Getfacturer()//原厂设置专用
        {
            string cmd = "DIAGnostic:MANUfacturer?";
            return this.OnExecute(cmd);
        }
    }
}
