/*
 * Drives a fourth-generation pressure gauge over the shared base transport by building command
 * strings, sending them through the base execution helpers and turning replies into typed results.
 * Presence is confirmed by matching the version reply, and readings come from a comma-separated
 * pressure query whose layout depends on a requested structure code. The on/off feature pairs
 * follow one pattern: a setter sends the enum's numeric value and wraps the single result, and a
 * getter maps a reply of "1" to Open. One raw-command helper switches echo handling off for the
 * duration of its call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Core;
using Selbera.Domain.Unity;
using Selbera.Comm.Devices.DPG2;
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
    /// <summary>
    /// Fourth-generation gauge driver, named "PelveLin" by ConstructDefaultInfo once the base
    /// constructor has run.
    /// </summary>
    public class DPG4SCPI : DPG2SCPIBase
    {
        #region "构造函数"

        /// <summary>
        /// Each of the six constructors calls ConstructDefaultInfo after the base constructor, so
        /// any new constructor needs the same call to carry the name.
        /// </summary>
        public DPG4SCPI(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public DPG4SCPI(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public DPG4SCPI(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public DPG4SCPI(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        public DPG4SCPI(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public DPG4SCPI(Selbera.Comm.Core.ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }

        private void ConstructDefaultInfo()
        {
            this.Name = "PelveLin";
        }
        #endregion

        /// <summary>
        /// Reports presence only when GetVersion succeeds and its reply passes isDPG4; a failed
        /// query and a reply from another generation both give false.
        /// </summary>
        public override bool IsExist()
        {
            var result = GetVersion();
            if (result.IsCorrect)
            {
                if (this.isDPG4(result.Result))
                {
                   
                    return true; 
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Matches case-insensitively by upper-casing the reply, so "dpg v4.10" passes. "DPGA V4"
        /// does not, since the A breaks the "DPG V4" substring, unlike the third-generation check,
        /// which lists DPGA forms. versionPrefix must not be null.
        /// </summary>
        public bool isDPG4(string versionPrefix)
        {
            if ((versionPrefix.ToUpper().Contains("DPG V4") || versionPrefix.ToUpper().Contains("DPG V04")))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reply text must name a PressureType member exactly, since Enum.Parse is called without
        /// ignoring case; a numeric reply also parses. A blank reply leaves G and reports failure,
        /// while unrecognised text throws from Enum.Parse.
        /// </summary>
        public override iResponse<PressureType> GetPressureType()
        {
            var commands = "PRESsure:PTYPe?";
            var analyser = new AnalyseReturnValueHandler<PressureType>(
                (string[] returnValue, out PressureType result) =>
                {
                    result = PressureType.G;
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        result = (PressureType)Enum.Parse(typeof(PressureType), returnValue[0]);
                        return true;
                    }
                    return false;
                });
            return
                OnExecute<PressureType>(analyser, commands);
        }

        /// <summary>
        /// Appends the argument after a single space with no validation, so the caller must pass a
        /// form the device accepts; the result comes from OnExecuteCheckError, not from a parsed
        /// reply.
        /// </summary>
        public iResponse SetAxialRadial(string Atype)//原厂设置专用atype RESSure OUTPut MGSChange
        {
            string cmd = "DIAGnostic:FEATure:BOARd " + Atype;
            return this.OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// Returns the raw reply text from OnExecute with no parsing.
        /// </summary>
        public iResponse<string> GetAxialRadial()//原厂设置专用atype RESSure OUTPut MGSChange
        {
            string cmd = "DIAGnostic:FEATure:BOARd?";
            return this.OnExecute(cmd);
        }


        /// <summary>
        /// Same command shape as the board setter: the manufacturer text is appended unchecked, so
        /// text containing spaces goes out as extra words.
        /// </summary>
        public iResponse Setfacturer(string facturer)//原厂设置专用
        {
            string cmd = "DIAGnostic:MANUfacturer " + facturer;
            return this.OnExecuteCheckError(cmd);
        }

        public iResponse<string> Getfacturer()//原厂设置专用
        {
            string cmd = "DIAGnostic:MANUfacturer?";
            return this.OnExecute(cmd);
        }

        /// <summary>
        /// Sends an arbitrary command with echo handling off, then sets IsSupportECHO to true, so
        /// the instance ends with echo on even if it was off before the call.
        /// </summary>
        public iResponse<string> SentCMDGetResult(string CMD)
        {
            this.IsSupportECHO = false;
            var  result = this.OnExecute(CMD);
            this.IsSupportECHO = true;
            return result;
        }

        /// <summary>
        /// Unlike the feature setters, this goes through OnExecute rather than Execute with a
        /// policy, and returns that response as is.
        /// </summary>
        public override iResponse SetLEDFullOpen()
        {
            var cmds = "DIAGnostic:TEST:LCD";
             var result = OnExecute(cmds);
             return result;
        }

        /// <summary>
        /// Sends PRESsure? followed by the numeric value of structType and splits the first reply
        /// line on commas. In every handled case field 0 is the pressure value; field 1 is a unit
        /// ID mapped through GetCustomeUnit, or a unit name for PressureAndName. For example, with
        /// PressureAndID the reply "101.3,2" gives the value 101.3 with the unit from
        /// GetCustomeUnit(2).
        /// </summary>
        public iResponse<PressureStruct> GetPressureStruct(DPG4PressureStructType structType)
        {
            //作用是  从第四代开始，GetPress 用这个返回值不同，以此区分
            var commands = string.Format("PRESsure? {0}", (int)structType);
            var analyser = new AnalyseReturnValueHandler<PressureStruct>(
                (string[] returnValue, out PressureStruct result) =>
                {
                    result = new PressureStruct();
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        var strs = returnValue[0].Split(new char[] { ',' });
                        // Any structType without a case here still returns true with an empty
                        // PressureStruct; the reply must carry two fields, or four for the
                        // temperature form, or indexing throws.
                        switch (structType)
                        {
                            case DPG4PressureStructType.PressureAndID:
                                int unitType = DataConverter.ICStringToInt32(strs[1]);
                                Unit userUnit = GetCustomeUnit(unitType);
                                result.Pressure = new Pressure() { Value = DataConverter.ICStringToDouble(strs[0]), Unit = userUnit };
                                break;
                            case DPG4PressureStructType.PressureAndName:
                                result.Pressure = new Pressure() { Value = DataConverter.ICStringToDouble(strs[0]),Unit = Unit.Parse(strs[1]) };
                                break;
                            case DPG4PressureStructType.PressureAndTempAndID:
                                int unitTypeA = DataConverter.ICStringToInt32(strs[1]);
                                Unit userUnitA = GetCustomeUnit(unitTypeA);
                                result.Pressure = new Pressure() { Value = DataConverter.ICStringToDouble(strs[0]), Unit = userUnitA };
                                // Fields 2 and 3 give the temperature value and a numeric unit
                                // code for Unit.Parse(int); for example, "20.1,1,23.5,4" gives
                                // pressure 20.1 with GetCustomeUnit(1) and temperature 23.5 with
                                // Unit.Parse(4).
                                result.Temperature = new Domain.Thermology.Temperature() { Value = DataConverter.ICStringToDouble(strs[2]) ,Unit = Unit.Parse( DataConverter.ICStringToInt32(strs[3]))};
                                break;

                        }
                        return true;
                    }
                    return false;
                });
            return
                OnExecute<PressureStruct>(analyser, commands);
        }


        /// <summary>
        /// GetDataLoggerDataByTerminator is not overridden in this class, so the call reaches the
        /// base version; the third-generation class routes the opposite way.
        /// </summary>
        public override iResponse<string> GetDataLoggerData(int fileIndex, int readIndex, int readLength = 1024)
        {
            //DPG4在GetOffsetTempData方法中需要用终止符才能读取，否则会读取不完全
            //原因在下位机中OutputSerial函数的逻辑有问题
            return GetDataLoggerDataByTerminator(fileIndex, readIndex, readLength); 
        }

        #region"diagnostin commands"
        /// <summary>
        /// Sends the enum's numeric value; iPolicy(100, 10, 1) is the same policy every feature
        /// setter and the resolution setter here use, and the single Execute result is wrapped in a
        /// one-item response.
        /// </summary>
        public iResponse SetDIAGnosticFEATureClock(OpenCloseState state)
        {
            var commands = string.Format("DIAGnostic:FEATure:CLOCk {0}", (int)state);
            var result = Execute(new iPolicy(100, 10, 1), commands);
            return
                new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// Only the exact text "1" maps to Open; any other non-blank reply, such as "0" or "1" with
        /// surrounding spaces, maps to Close, and a blank reply gives UnKnown with failure. The
        /// filter, custom-unit, CALWarn, resolution and RS232 getters parse the same way.
        /// </summary>
        public iResponse<OpenCloseState> GetDIAGnosticFEATureClock()
        {
            var commands = "DIAGnostic:FEATure:CLOCk?";
            var analyser = new AnalyseReturnValueHandler<OpenCloseState>(
                (string[] returnValue, out OpenCloseState result) =>
               {
                   result = OpenCloseState.UnKnown;
                   if (!string.IsNullOrWhiteSpace(returnValue[0]))
                   {
                       result = (returnValue[0].Equals("1")) ? OpenCloseState.Open : OpenCloseState.Close;
                       return true;

                   }
                   return false;
               });
            return
                OnExecute<OpenCloseState>(analyser, commands);
        }

        public iResponse SetDIAGnosticFEATureFilter(OpenCloseState state)
        {
            var commands = string.Format("DIAGnostic:FEATure:FILTer {0}", (int)state);
            var result = Execute(new iPolicy(100, 10, 1), commands);
            return
                new iResponse(new List<iResult>() { result });
        }

        public iResponse<OpenCloseState> GetDIAGnosticFEATureFilter()
        {
            var commands = "DIAGnostic:FEATure:FILTer?";
            var analyser = new AnalyseReturnValueHandler<OpenCloseState>(
                (string[] returnValue, out OpenCloseState result) =>
                {
                    result = OpenCloseState.UnKnown;
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        result = (returnValue[0].Equals("1")) ? OpenCloseState.Open : OpenCloseState.Close;
                        return true;

                    }
                    return false;
                });
            return
                OnExecute<OpenCloseState>(analyser, commands);
        }

        public iResponse SetDIAGnosticFEATureCustomUnit(OpenCloseState state)
        {
            var commands = string.Format("DIAGnostic:FEATure:CUSTomunit {0}", (int)state);
            var result = Execute(new iPolicy(100, 10, 1), commands);
            return
                new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// The number is formatted as given, with no range check before it reaches the device.
        /// </summary>
        public iResponse SetPressureResolution(int number)
        {
            var commands = string.Format("PRESsure:RESolution {0}", number);
            var result = Execute(new iPolicy(100, 10, 1), commands);
            return
                new iResponse(new List<iResult>() { result });
        }

        /// <summary>
        /// Success needs only a non-empty first line, so a reply of spaces counts as success,
        /// unlike the feature getters, which reject whitespace.
        /// </summary>
        public iResponse<string> GetPressureResolution()
        {
            var commands = "PRESsure:RESolution?";
            var analyser = new AnalyseReturnValueHandler<string>(
                (string[] returnValue, out string result) =>
                {
                    result = returnValue[0];
                    return (!string.IsNullOrEmpty(result));
                });
            return
                OnExecute<string>(analyser, commands);
        }

        public iResponse<OpenCloseState> GetDIAGnosticFEATureCustomUnit()
        {
            var commands = "DIAGnostic:FEATure:CUSTomunit?";
            var analyser = new AnalyseReturnValueHandler<OpenCloseState>(
                (string[] returnValue, out OpenCloseState result) =>
                {
                    result = OpenCloseState.UnKnown;
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        result = (returnValue[0].Equals("1")) ? OpenCloseState.Open : OpenCloseState.Close;
                        return true;

                    }
                    return false;
                });
            return
                OnExecute<OpenCloseState>(analyser, commands);
        }

        public iResponse SetDIAGnosticFEATureCALWarn(OpenCloseState state)
        {
            var commands = string.Format("DIAGnostic:FEATure:CALWarn {0}", (int)state);
            var result = Execute(new iPolicy(100, 10, 1), commands);
            return
                new iResponse(new List<iResult>() { result });
        }

        public iResponse<OpenCloseState> GetDIAGnosticFEATureCALWarn()
        {
            var commands = "DIAGnostic:FEATure:CALWarn?";
            var analyser = new AnalyseReturnValueHandler<OpenCloseState>(
                (string[] returnValue, out OpenCloseState result) =>
                {
                    result = OpenCloseState.UnKnown;
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        result = (returnValue[0].Equals("1")) ? OpenCloseState.Open : OpenCloseState.Close;
                        return true;

                    }
                    return false;
                });
            return
                OnExecute<OpenCloseState>(analyser, commands);
        }

        public iResponse SetDIAGnosticFEATureRESOlution(OpenCloseState state)
        {
            var commands = string.Format("DIAGnostic:FEATure:RESOlution {0}", (int)state);
            var result = Execute(new iPolicy(100, 10, 1), commands);
            return
                new iResponse(new List<iResult>() { result });
        }

        public iResponse<OpenCloseState> GetDIAGnosticFEATureRESOlution()
        {
            var commands = "DIAGnostic:FEATure:RESOlution?";
            var analyser = new AnalyseReturnValueHandler<OpenCloseState>(
                (string[] returnValue, out OpenCloseState result) =>
                {
                    result = OpenCloseState.UnKnown;
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        result = (returnValue[0].Equals("1")) ? OpenCloseState.Open : OpenCloseState.Close;
                        return true;

                    }
                    return false;
                });
            return
                OnExecute<OpenCloseState>(analyser, commands);
        }

        public iResponse SetDIAGnosticFEATureRS232(OpenCloseState state)
        {
            var commands = string.Format("DIAGnostic:FEATure:RS232 {0}", (int)state);
            var result = Execute(new iPolicy(100, 10, 1), commands);
            return
                new iResponse(new List<iResult>() { result });
        }

        public iResponse<OpenCloseState> GetDIAGnosticFEATureRS232()
        {
            var commands = "DIAGnostic:FEATure:RS232?";
            var analyser = new AnalyseReturnValueHandler<OpenCloseState>(
                (string[] returnValue, out OpenCloseState result) =>
                {
                    result = OpenCloseState.UnKnown;
                    if (!string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        result = (returnValue[0].Equals("1")) ? OpenCloseState.Open : OpenCloseState.Close; 
                        return true;

                    }
                    return false;
                });
            return
                OnExecute<OpenCloseState>(analyser, commands);
        }

        #endregion

    }
}
