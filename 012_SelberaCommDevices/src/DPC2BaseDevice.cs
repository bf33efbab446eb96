/*
 * Builds text commands for PROFIBUS PA, FF, HART pass-through, diagnostic modules, the calibrator
 * and the data manager, sends each through an inherited OnExecute or OnExecuteCheckError overload,
 * and turns the reply into a typed iResponse or plain value. Most methods format a command,
 * optionally append an address, and pass it to OnExecute. They add either no parser, which returns
 * the raw reply string, or a parser delegate such as TryParseAcceptedReplyA, and sometimes an
 * explicit iPolicy instead of the instance default. The HART methods base64-encode a HartParser
 * request frame, forward it with DIAGnostic:HART:FORWard, and decode the quoted base64 part of a
 * reply that starts with 1,. Polling must run first, because its HartIdentifier is what
 * GetDeviceInfo and GetHARTProcessValue build their parser from.
 */
using System;
using System.Collections.Generic;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.HartProtocal;
using Selbera.Comm.HartProtocal.Data;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Policy = Selbera.Comm.Commander;
using HartProcessItem = Selbera.Comm.Devices.DPC2.HartProcessItem;

namespace Selbera.Comm.Devices
{
    public partial class DPC2Base : SCPI_ECHO_BaseDevice, IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IDevGUIDModifiable, IManufactureDateModifiable, ISystemDateTimeModifiable, IKeyboardLockable, ILanguageModifiable,IRestartable,IShutDownable
    {
        #region PA
        
        public iResponse<String> GetPADeviceAllDDProcess(string address = "")
        {
            // A null or whitespace address sends the bare query; otherwise it becomes the only
            // argument after a space, e.g. "PROFIBUS:DD:PROCess? 5".
            string SEND = "PROFIBUS:DD:PROCess?";
            if (!string.IsNullOrWhiteSpace(address))
                SEND += " " + address;
            return base.OnExecute(SEND);
        }

        public iResponse<String> GetPADeviceDDBlock(FFBlockType blockType, string address = "")
        {
            // The block type is sent as its enum member name, and the address follows after a
            // comma because it is the second argument.
            string SEND = string.Format("PROFIBUS:DD:BLOCk? {0}", blockType.ToString());
            if (!string.IsNullOrWhiteSpace(address))
                SEND += "," + address;
            return base.OnExecute(SEND);
        }

        /// <summary>
        /// 设置地址
        /// </summary>
        /// <param name="oldAdress"></param>
        /// <param name="newAddress"></param>
        public iResponse<bool> SetPADeviceAddress(string oldAdress, string newAddress)
        {
            string SEND = string.Format("PROFIBUS:SETAddr {0},{1}", oldAdress, newAddress);
            // Uses a one-off iPolicy that reuses this instance's Eof setting, and
            // TryParseAcceptedReplyA decides whether the reply counts as accepted.
            return OnExecute<bool>(TryParseAcceptedReplyA, new Policy.iPolicy(20000, 3000, 1, this.Policy.Eof), new string[1] { SEND });
        }

        #endregion

        #region FF
        /// <summary>
        /// 搜索FF设备开始
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> SearchFF()
        {
            string SEND = "FF:SEARCH Start";
            // Same command and policy numbers as the ranged overload below, but the policy here is
            // built without the instance Eof argument.
            return OnExecute<bool>(TryParseAcceptedReplyA, new Policy.iPolicy(20000, 3000, 3), new string[1] { SEND });
        }

        /// <summary>
        /// 搜索地址范围内的FF设备开始
        /// </summary>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns></returns>
        public iResponse<bool> SearchFF(int startIndex, int endIndex)
        {
            // The range is sent as given, e.g. 1 and 10 give "FF:SEARCH Start,1,10"; no check that
            // startIndex is not above endIndex is made here.
            string SEND = string.Format("FF:SEARCH Start,{0},{1}", startIndex, endIndex);
            return OnExecute<bool>(TryParseAcceptedReplyA, new Policy.iPolicy(20000, 3000, 3), new string[1] { SEND });
        }

        public iResponse<List<FFDeviceInfo>> GetFFDeviceList()
        {
            string SEND = "FF:DEVICES?";
            // GetFfdevicelist turns the reply into FFDeviceInfo items; GetFFDevices sends the same
            // query but returns the raw string.
            return OnExecute<List<FFDeviceInfo>>(GetFfdevicelist, SEND);
        }


        /// <summary>
        /// 与FF设备联接
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public iResponse<bool> ConnectFFDevice(string address)
        {
            string SEND = string.Format("FF:CONnect {0}", address);
            // Connecting uses a smaller first policy value (10000) than the searches and address
            // changes (20000).
            return OnExecute<bool>(TryParseAcceptedReplyA, new Policy.iPolicy(10000, 3000, 3), new string[1] { SEND });
        }


        /// <summary>
        /// 断开与FF设备的联接
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public iResponse<bool> DisconnectFFDevice(string address = "")
        {
            // The format is applied whatever the address, so the default empty address sends the
            // command followed by a trailing space.
            string SEND = string.Format("FF:DISconnect {0}", address);
            return OnExecute<bool>(TryParseAcceptedReplyA, SEND);
        }

        /// <summary>
        /// 查是否与指定地址的FF设备联接
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public iResponse<bool> IsFFDeviceConnected(string address = "")
        {
            string SEND = "FF:ONLDEVice:CONNected?";
            if (!string.IsNullOrWhiteSpace(address))
                SEND += " " + address;
            // GetMA1Status reads the reply as the bool result, under a short policy that keeps the
            // instance Eof.
            return OnExecute<bool>(GetMA1Status, new Policy.iPolicy(4000, 50, 1, this.Policy.Eof), new string[1] { SEND });
        }

        /// <summary>
        /// 获取联接FF设备的参数值
        /// </summary>
        /// <param name="parameter"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public iResponse<String> GetFFDeviceParameter(string parameter, string address = "")
        {
            string SEND = string.Format("FF:ONLDEVice:PARAmeter? {0}", parameter);
            if (!string.IsNullOrWhiteSpace(address))
                SEND += "," + address;
            // Returns the raw reply text; the parameter name goes first and the optional address
            // follows after a comma.
            return base.OnExecute(SEND);
        }
        /// <summary>
        /// 获取FF设备信息
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public iResponse<String> GetFFDeviceAllInfo(string address = "")
        {
            string SEND = "FF:ONLDEVice:INFO?";
            if (!string.IsNullOrWhiteSpace(address))
                SEND += " " + address;
            // Raw string reply, but under the same explicit short policy as the other
            // online-device queries.
            return base.OnExecute(new Policy.iPolicy(4000, 50, 1, this.Policy.Eof), SEND);
        }

        /// <summary>
        /// 获取过程参数
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public iResponse<FFProcessItem> GetFFDeviceProcess(string address = "")
        {
            string SEND = "FF:ONLDEVice:PROCess?";
            if (!string.IsNullOrWhiteSpace(address))
                SEND += " " + address;
            // GetFFPICKITEM maps the reply onto an FFProcessItem value.
            return OnExecute<FFProcessItem>(GetFFPICKITEM, new Policy.iPolicy(4000, 50, 1, this.Policy.Eof), new string[1] { SEND });
        }
        /// <summary>
        /// 设置过程参数
        /// </summary>
        /// <param name="item"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public iResponse<bool> SetFFDeviceProcess(FFProcessItem item, string address = "")
        {
            // UnKnown is rejected locally: nothing is sent, and the caller gets an empty result
            // list with Fault4000.
            if (item == FFProcessItem.UnKnown)
                return new iResponse<bool>(new List<iResult>(), iErrorCode.Fault4000);
            // The item goes out as its enum member name; an address, if given, follows after a
            // comma.
            string SEND = "FF:ONLDEVice:PROCess " + item.ToString();
            if (!string.IsNullOrWhiteSpace(address))
                SEND += "," + address;
            // The set path judges the reply with TryParseAcceptedReplyB, not the A variant the
            // other set commands use.
            return OnExecute<bool>(TryParseAcceptedReplyB, new Policy.iPolicy(4000, 50, 1, this.Policy.Eof), new string[1] { SEND });
        }
        /// <summary>
        /// 获取过程参数值，
        /// </summary>
        /// <param name="address"></param>
        /// <returns></returns>
        public iResponse<ValueAndUnit> GetFFDeviceProcessInfo(string address = "")
        {
            string SEND = "FF:ONLDEVice:PROCess:VALue?";
            if (!string.IsNullOrWhiteSpace(address))
                SEND += " " + address;
            // Without an item, the query takes only the optional address, and GetFFMeasureValue
            // parses the reply into a value with its unit.
            return OnExecute<ValueAndUnit>(GetFFMeasureValue, SEND);
        }

        /// <summary>
        /// 获取指定过程参数值，
        /// </summary>
        /// <param name="item"></param>
        /// <param name="address"></param>
        /// <returns></returns>
        public iResponse<ValueAndUnit> GetFFDeviceProcessInfo(FFProcessItem item, string address = "")
        {
            // The item name comes first, so the optional address is joined with a comma rather
            // than a space.
            string SEND = string.Format("FF:ONLDEVice:PROCess:VALue? {0}",item.ToString());
            if (!string.IsNullOrWhiteSpace(address))
                SEND += "," + address;
            return OnExecute<ValueAndUnit>(GetFFMeasureValue, SEND);
        }

        #region FFDD
        /// <summary>
        /// FF counterpart of GetPADeviceAllDDProcess, with the same space-joined optional address.
        /// </summary>
        public iResponse<String> GetFFDeviceAllDDProcess(string address = "")
        {
            string SEND = "FF:DD:PROCess?";
            if (!string.IsNullOrWhiteSpace(address))
                SEND += " " + address;
            return base.OnExecute(SEND);
        }

        /// <summary>
        /// FF counterpart of GetPADeviceDDBlock, with the block name first and the address after a
        /// comma.
        /// </summary>
        public iResponse<String> GetFFDeviceDDBlock(FFBlockType blockType, string address = "")
        {
            string SEND = string.Format("FF:DD:BLOCk? {0}", blockType.ToString());
            if (!string.IsNullOrWhiteSpace(address))
                SEND += "," + address;
            return base.OnExecute(SEND);
        }
        #endregion

        /// <summary>
        /// 设置地址
        /// </summary>
        /// <param name="oldAdress"></param>
        /// <param name="newAddress"></param>
        public iResponse<bool> SetFFDeviceAddress(string oldAdress, string newAddress)
        {
            // Same shape and policy as SetPADeviceAddress, but under the FF command prefix.
            string SEND = string.Format("FF:SETAddr {0},{1}", oldAdress, newAddress);
            return OnExecute<bool>(TryParseAcceptedReplyA, new Policy.iPolicy(20000, 3000, 1, this.Policy.Eof), new string[1] { SEND });
        }

        #endregion

        #region HART相当功能 需要搭配通道使用

        public bool StartRemoteMode(PowerSupplyMode supplyMode)
        {
            // The mode is sent as its integer value, e.g. a member with value 2 gives
            // "DIAGnostic:HART:MODE 2", and success requires the reply to be exactly "1".
            iResponse<string> msg = OnExecute(string.Format("{0} {1}", "DIAGnostic:HART:MODE", (int)supplyMode));
            if (msg.IsCorrect && msg.Result == "1")
            {
                return true;
            }
            return false;
        }


        public bool CloseRemoteMode()
        {
            // Sends mode value 255 through the same command; as with StartRemoteMode, only a
            // correct reply of exactly "1" returns true.
            iResponse<string> msg = OnExecute("DIAGnostic:HART:MODE 255");
            if (msg.IsCorrect && msg.Result == "1")
            {
                return true;
            }
            return false;
        }

        public HartIdentifier Polling()
        {
            HartIdentifier identifier = null;
            // The request frame comes from the static HartParser helper, because no identifier
            // exists yet at this point.
            byte[] bs = HartParser.CreateRequestBytesForPolling(0);
            // Base64 lets the binary frame travel inside a quoted argument of the text command.
            string base64string = Convert.ToBase64String(bs);
            iResponse<String> msg = OnExecute("DIAGnostic:HART:FORWard \"" + base64string + "\"");
            if (msg != null)
            {
                if (msg.IsCorrect)
                {
                    if (msg.Result != null)
                    {
                        // Splitting on the double quote turns a reply like 1,"QUJD" into "1,",
                        // "QUJD" and an empty tail, so ss[1] holds the returned frame.
                        string[] ss = msg.Result.Split('"');
                        // Any status prefix other than exactly "1," leaves identifier null, which
                        // is the only failure signal callers get.
                        if (ss[0] != "1,")
                        {
                        }
                        else
                        {
                            byte[] bs_1 = Convert.FromBase64String(ss[1]);
                            // The decoded frame is parsed into the identifier that the other HART
                            // methods need for their HartParser.
                            identifier = HartParser.ParseResponseFrameForPolling(bs_1, 0);
                        }
                    }
                }
            }

            return identifier;
        }

        public OutputInfo GetDeviceInfo(HartIdentifier identifier)
        {
            OutputInfo empty = null;
            // The parser is bound to the identifier from Polling, so it can build a frame
            // addressed to that device.
            HartParser par = new HartParser(identifier);
            byte[] bs = par.CreateRequestBytesForReadingOutputInfo();
            string base64string = Convert.ToBase64String(bs);
            iResponse<String> msg = OnExecute("DIAGnostic:HART:FORWard \"" + base64string + "\"");
            if (msg.IsCorrect)
            {
                if (msg.IsCorrect)
                {
                    if (msg.Result != null)
                    {
                        string[] ss = msg.Result.Split('"');
                        // Same reply shape as Polling: status "1," followed by a quoted base64
                        // frame.
                        if (ss[0] != "1,")
                        {
                        }
                        else
                        {
                            byte[] bs_1 = Convert.FromBase64String(ss[1]);
                            // The parser fills empty through its out argument; when the status is
                            // not "1,", the method returns null.
                            par.ParseResponseFrameForReadingOutputInfo(bs_1, 0, out empty);
                        }
                    }
                }
            }
            return empty;
        }

        public PhysicalQuantity GetHARTProcessValue(HartIdentifier identifier, HartProcessItem item)
        {
            // Starts as PhysicalQuantity.Empty and is returned unchanged on any failed step or for
            // an item none of the branches below handles.
            PhysicalQuantity p = PhysicalQuantity.Empty;
            if (item == HartProcessItem.PV)
            {
                HartParser par = new HartParser(identifier);
                // The PV branch reads the primary value together with a numeric unit code.
                byte[] bs = par.CreateRequestBytesForReadingPV();
                string base64string = Convert.ToBase64String(bs);
                iResponse<String> msg = OnExecute("DIAGnostic:HART:FORWard \"" + base64string + "\"");
                if (msg.IsCorrect)
                {
                    if (msg.IsCorrect)
                    {
                        if (msg.Result != null)
                        {
                            string[] ss = msg.Result.Split('"');
                            if (ss[0] != "1,")
                            {
                            }
                            else
                            {
                                byte[] bs_1 = Convert.FromBase64String(ss[1]);
                                float pvValue;
                                int pvUnitCode;
                                if (par.ParseResponseFrameForReadingPV(bs_1, 0, out pvValue, out pvUnitCode))
                                {
                                    // The unit code from the frame is converted with
                                    // Unit.Parse(int), and the quantity is built only if the frame
                                    // parsed.
                                    p = new PhysicalQuantity(pvValue, Unit.Parse(pvUnitCode));
                                }
                            }
                        }
                    }
                }
            }
            else if (item == HartProcessItem.PV_PercentRange || item == HartProcessItem.PV_Current)
            {
                // Percent of range and current share one request; both numbers are parsed and the
                // item decides which one is kept.
                HartParser par = new HartParser(identifier);
                byte[] bs = par.CreateRequestBytesForReadingCurrentPercentOfRange();
                string base64string = Convert.ToBase64String(bs);
                iResponse<String> msg = OnExecute("DIAGnostic:HART:FORWard \"" + base64string + "\"");
                if (msg.IsCorrect)
                {
                    if (msg.IsCorrect)
                    {
                        if (msg.Result != null)
                        {
                            string[] ss = msg.Result.Split('"');
                            if (ss[0] != "1,")
                            {
                            }
                            else
                            {
                                byte[] bs_1 = Convert.FromBase64String(ss[1]);
                                float c, percent;
                                // For example, a frame with c = 12 and percent = 50 yields 12 mA
                                // for PV_Current or 50 % for PV_PercentRange.
                                if (par.ParseResponseFrameForReadingCurrentPercentOfRange(bs_1, 0, out c,out percent))
                                {
                                    if (item == HartProcessItem.PV_PercentRange)
                                    {
                                        p = new PhysicalQuantity(percent, Unit.Parse("%"));
                                    }
                                    else if (item == HartProcessItem.PV_Current)
                                    {
                                        p = new PhysicalQuantity(c, Unit.Parse("mA"));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else if (item == HartProcessItem.Loop_Current)
            {
                // Loop current skips HART forwarding and the identifier, and queries the
                // instrument directly instead.
                iResponse<string> msg = OnExecute("HART:LoopCurrent?");
                if (msg.IsCorrect)
                {
                    // The reply is expected as "value,unit", e.g. "4.000,mA" gives 4.0 with unit
                    // mA; double.TryParse follows the current culture.
                    string[] ss = msg.Result.Split(',');
                    double d;
                    if(double.TryParse(ss[0],out d))
                    {
                        p = new PhysicalQuantity(d, Unit.Parse(ss[1]));
                    }
                }
            }

            return p;
        }
        #endregion

        #region 诊断命令

        public iResponse<OpenCloseState> GetDiagnosticAPPlication(APPlicationEnum feature)
        {
            // The feature is sent by enum name in quotes, and TryParseSwitchState maps the reply
            // to OpenCloseState.
            string SEND = string.Format("DIAGnostic:APPlication:VISible? \"{0}\"", feature);
            return OnExecute<OpenCloseState>(TryParseSwitchState, SEND);
        }

        public iResponse SetDiagnosticAPPlication(APPlicationEnum feature, bool isEnable)
        {
            // The enable flag becomes a trailing ,1 or ,0 after the quoted feature name.
            string SEND = isEnable ? string.Format("DIAGnostic:APPlication:VISible \"{0}\",1", feature) : string.Format("DIAGnostic:APPlication:VISible \"{0}\",0", feature);
            // OnExecuteCheckError returns a non-generic iResponse, so callers learn only success
            // or error here.
            return OnExecuteCheckError(SEND);
        }

        public iResponse<String> GetExtModulePort()
        {
            string SEND = "DIAGnostic:EXT?";
            // Returns the raw reply to the external-module query without parsing.
            return base.OnExecute(SEND);
        }

        /// <summary>
        /// 搜索FF设备开始
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> SetFFSearch()
        {
            string SEND = "FF:SEARCH Start";
            // Same command as SearchFF(), but with policy numbers 10000, 200 and 3 instead of
            // 20000, 3000 and 3.
            return OnExecute<bool>(TryParseAcceptedReplyA, new Policy.iPolicy(10000, 200, 3), new string[1] { SEND });
        }

        public iResponse<String> GetFFDevices()
        {
            string SEND = "FF:DEVICES?";
            // Unparsed twin of GetFFDeviceList.
            return base.OnExecute(SEND);
        }

        public iResponse<bool> SetFildBusState(OpenCloseState state)
        {
            // The state is sent as its integer value after the FieldBus feature name.
            string SEND = string.Format("DIAGnostic:FEATures:ENABle FieldBus,{0}", (int)state);
            return OnExecute<bool>(TryParseAcceptedReplyA, new Policy.iPolicy(5000, 200, 3), new string[1] { SEND });
        }

        public iResponse<OpenCloseState> GetFildBusState()
        {
            string SEND = "DIAGnostic:FEATures:ENABle? FieldBus";
            // Reads the same feature under the same policy numbers that SetFildBusState writes
            // with.
            return OnExecute<OpenCloseState>(TryParseSwitchState, new Policy.iPolicy(5000, 200, 3), new string[1] { SEND });
        }

        /// <summary>
        /// 搜索PA设备开始
        /// </summary>
        /// <returns></returns>
        public iResponse<bool> SetPASearch()
        {
            string SEND = "PROFIBUS:SEARCH Start";
            // PROFIBUS counterpart of SetFFSearch, with identical policy numbers.
            return OnExecute<bool>(TryParseAcceptedReplyA, new Policy.iPolicy(10000, 200, 3), new string[1] { SEND });
        }

        public iResponse<String> GetPADevices()
        {
            string SEND = "PROFIBUS:DEVICES?";
            // Returns the raw PA device list; no parsed variant appears here.
            return base.OnExecute(SEND);
        }

        public iResponse<String> GetFMWVersion()
        {
            string SEND = "FIELDBUS:FMWVersion?";
            // Returns the raw reply to the FIELDBUS:FMWVersion query.
            return base.OnExecute(SEND);
        }
        public iResponse<bool> PAFMWDownload(int apiCode, int seqNo, int seqDataLength, string data)
        {
            string SEND = string.Format("PROFIBUS:FMWDownload {0},{1},{2},{3}", apiCode, seqNo, seqDataLength, data);
            // Arguments are sent in order, e.g. 1, 3, 256 and the data give "PROFIBUS:FMWDownload
            // 1,3,256,<data>"; apiCode 2 gets 2000 as the first policy value, and every other code
            // gets 10000.
            return OnExecute<bool>(TryParseAcceptedReplyA, new Policy.iPolicy(apiCode == 2 ? 2000 : 10000, 200, 3), new string[1] { SEND });
        }

        public iResponse<bool> FFFMWDownload(int apiCode, int seqNo, int seqDataLength, string data)
        {
            string SEND = string.Format("FF:FMWDownload {0},{1},{2},{3}", apiCode, seqNo, seqDataLength, data);
            // Same as PAFMWDownload under the FF prefix; seqDataLength is passed through as given,
            // not computed from data.
            return OnExecute<bool>(TryParseAcceptedReplyA, new Policy.iPolicy(apiCode == 2 ? 2000 : 10000, 200, 3), new string[1] { SEND });
        }


        public iResponse<String> GetModuleSN(string portName)
        {
            // The port name is the only argument here, and the set form below appends the value
            // after a comma.
            string SEND = "DIAGnostic:SN? " + portName;
            return base.OnExecute(SEND);
        }

        public iResponse SetModuleSN(string portName, string sn)
        {
            // Port and serial number are concatenated without quoting, so a value containing a
            // comma becomes an extra argument.
            string SEND = "DIAGnostic:SN " + portName + "," + sn;
            return OnExecuteCheckError(SEND);
        }

        public iResponse<String> GetModuleType(string portName)
        {
            string SEND = "DIAGnostic:DeviceModule? " + portName;
            return base.OnExecute(SEND);
        }
        /// <summary>
        /// The parameter named sn carries the module type value sent after the port.
        /// </summary>
        public iResponse SetModuleType(string portName, string sn)
        {
            string SEND = "DIAGnostic:DeviceModule " + portName + "," + sn;
            return OnExecuteCheckError(SEND);
        }

        public iResponse<String> GetModuleSWVersion(string portName)
        {
            string SEND = "DIAGnostic:SWVersion? " + portName;
            // Like the other module queries below, this returns the raw reply for the given port
            // name.
            return base.OnExecute(SEND);
        }

        public iResponse<String> GetModuleHWVersion(string portName)
        {
            string SEND = "DIAGnostic:HWVersion? " + portName;
            return base.OnExecute(SEND);
        }

        public iResponse<String> GetModuleCheckCode(string portName)
        {
            string SEND = "DIAGnostic:CheckCode? " + portName;
            return base.OnExecute(SEND);
        }

        public iResponse<String> GetModuleErrorCode(string portName)
        {
            string SEND = "DIAGnostic:ErrorCode? " + portName;
            return base.OnExecute(SEND);
        }
        #endregion

        #region 校准器
        /// <summary>
        /// 取EM测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<MeasureStruct> GetCalibratorEMMeasureValue()
        {
            // Channel index 0 is queried here, and GetCalibratorEMMeasureSwitchState sends the
            // same query with a different parser.
            string SEND = "CALibrator:MEASure:VALUE? 0";
            return OnExecute<MeasureStruct>(TryParseMEASureJuncTemperature, SEND);
        }

        /// <summary>
        /// 获取校准器压力值
        /// </summary>
        /// <returns></returns>
        public iResponse<Pressure> GetCalibratorPressureChannelValue(PressureModelType pressureModelType)
        {
            // Index defaults to "1", so any type other than Ext_B maps to 1, while Ext_B maps to
            // 2.
            string index = "1";
            if (pressureModelType == PressureModelType.Ext_A)
                index = "1";
            else if (pressureModelType == PressureModelType.Ext_B)
                index = "2";
            string SEND = "CALibrator:MEASure:VALUE? " + index;
            // TryParseMeasExtPre turns the reply into a Pressure.
            return OnExecute<Pressure>(TryParseMeasExtPre, SEND);
        }

        /// <summary>
        /// 校准器EM模块负荷
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetCalibratorEMMeasureSwitchState()
        {
            string SEND = "CALibrator:MEASure:VALUE? 0";
            // TryParseMeasJumperSwitch reads the switch state out of the same reply the EM value
            // parser uses.
            return OnExecute<OpenCloseState>(TryParseMeasJumperSwitch, SEND);
        }


        public iResponse SetCalibratorEMMeasureFunction(MeasureChannelType channelType)
        {
            // The channel type goes out as its enum member name.
            string SEND = string.Format("CALibrator:MEASure:EM:FUNCtion {0}", channelType);
            return OnExecuteCheckError(SEND);
        }


        public iResponse<MeasureChannelType> GetCalibratorEMMeasureFunction()
        {
            string SEND = string.Format("CALibrator:MEASure:EM:FUNCtion?");
            // GetMeasureMode maps the reply back to a MeasureChannelType.
            return OnExecute<MeasureChannelType>(GetMeasureMode, SEND);
        }


        /// <summary>
        /// 设置校准器压力通道单位
        /// </summary>
        /// <param name="pressureModelType"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public iResponse SetCalibrationPressureChannelUnit(PressureModelType pressureModelType, Unit unit)
        {
            // The unit commands name channels by letter (A or B), unlike the value query, which
            // uses 1 or 2; any type other than Ext_B maps to A.
            string index = "A";
            if (pressureModelType == PressureModelType.Ext_A)
                index = "A";
            else if (pressureModelType == PressureModelType.Ext_B)
                index = "B";
            // The unit is sent through its Value property.
            string SEND = string.Format("CALibrator:MEASure:PRESsure:UNIT {0},{1}", index, unit.Value);
            return OnExecuteCheckError(SEND);
        }

        /// <summary>
        /// 获取校准器压力通道单位
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetCalibrationPressureChannelUnit(PressureModelType pressureModelType)
        {
            string index = "A";
            if (pressureModelType == PressureModelType.Ext_A)
                index = "A";
            else if (pressureModelType == PressureModelType.Ext_B)
                index = "B";
            string SEND = "CALibrator:MEASure:PRESsure:UNIT? " + index;
            // GetMEASMILLIIN_VDISPLAYUNIT parses the reply into a Unit.
            return OnExecute<Unit>(GetMEASMILLIIN_VDISPLAYUNIT, SEND);
        }
        #endregion

        #region 数据管理器

        /// <summary>
        /// 获取快照文件信息
        /// </summary>
        /// <param name="index">从0开始</param>
        /// <param name="count">最大应该小于或等于100</param>
        /// <returns></returns>
        public iResponse<List<SnapShotFileInfo>> GetSnapShotInfos(int index, int count)
        {
            // For example, index 0 and count 100 give "DATamanager:INFo? SnapShot,0,100"; count is
            // not checked against the documented maximum here.
            string SEND = string.Format("DATamanager:INFo? {0},{1},{2}", DataManagerType.SnapShot,index, count);
            return this.OnExecute<List<SnapShotFileInfo>>(GetSnapShotByKeyWords, SEND);
        }

        /// <summary>
        /// 获取数据纪录文件信息
        /// </summary>
        /// <param name="index">从0开始</param>
        /// <param name="count">最大应该小于或等于100</param>
        /// <returns></returns>
        public iResponse<List<DataLoggerFileInfo>> GetDataLoggerInfos(int index, int count)
        {
            string SEND = string.Format("DATamanager:INFo? {0},{1},{2}", DataManagerType.DataLogger, index, count);
            // Same query with the DataLogger type, parsed by ParseDataLoggerFiles instead of
            // GetSnapShotByKeyWords.
            return this.OnExecute<List<DataLoggerFileInfo>>(ParseDataLoggerFiles, SEND);
        }

        #endregion
    }
}
