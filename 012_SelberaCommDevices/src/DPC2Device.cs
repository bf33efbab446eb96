/*
 * Sends text commands to an instrument whose version string contains "DPC" and turns its replies
 * into domain objects. Most public methods build a command string, pair it with a parser lambda if
 * a value is expected, and pass both to the base class's OnExecute or OnExecuteCheckError.
 * Measurement replies are semicolon-separated channel records with comma-separated fields. Folder,
 * task and result replies carry a Base64 protobuf payload plus a CCITT checksum that must match
 * before the payload is deserialized. The query methods share AnalysisCondition to build their
 * quoted condition argument, and the static VID/PID pair is shared by all instances for USB
 * discovery.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using Selbera.IO.USB;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// 现场校验仪实现
    /// </summary>
    [Serializable]
    public class DPC2Device : DPC2Base, I24VStateChangable
    {
        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ipAddress">网络地址</param>
        /// <param name="port"></param>
        /// <param name="isConnectionOriented">协议</param>
        public DPC2Device(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ipAddress">网络地址</param>
        /// <param name="port"></param>
        public DPC2Device(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="vid">usb厂商ID</param>
        /// <param name="pid">usb产品ID</param>
        /// <param name="location">位置信息 一般传入:DPC2USBCommParam.SerialPortNumber</param>
        public DPC2Device(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serialPortName">串口名</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">奇偶校验位</param>
        public DPC2Device(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serialPortName">串口名</param>
        public DPC2Device(string serialPortName)
            : base(serialPortName)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="settings">设置通讯接口</param>
        public DPC2Device(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commInstance">通讯实例</param>
        public DPC2Device(ICommClient commInstance)
            : base(commInstance)
        {
        }

        #endregion

        #region IDevice
        /// <summary>
        /// Reports presence only when the version query succeeds and its text passes IsDPC2. A
        /// device that answers with any other model string is treated as absent, the same as one
        /// that does not answer.
        /// </summary>
        public override bool IsExist()
        {
            // GetVersion is the only command sent here, so the result depends only on the version
            // reply and on no measurement or task state.
            var versionResponse = GetVersion();
            if (versionResponse.IsCorrect)
            {
                // The second test runs only for a correct reply, so IsDPC2 never sees the Result
                // of a failed response.
                if (IsDPC2(versionResponse.Result))
                {
                    return true;
                }
            }

            return false;
        }


        #endregion


        #region 扩展命令
        /// <summary>
        /// 获取VID
        /// </summary>
        public static int VID { get { return _vid; } set { _vid = value; } }

        /// <summary>
        /// 获取PID
        /// </summary>
        public static int PID { get { return _pid; } set { _pid = value; } }

        /// <summary>
        /// Default filter value for USB discovery. The public static VID property reads and
        /// overwrites this field, so a change affects every instance and every later
        /// GetAllOnlineUSBDevices call.
        /// </summary>
        private static int _vid = 11801;

        /// <summary>
        /// Paired with _vid. Set through the static PID property, and shared the same way across
        /// the process.
        /// </summary>
        private static int _pid = 226;

        /// <summary>
        /// 获取所有在线的USB设备的通讯参数
        /// </summary>
        /// <returns></returns>
        public static System.Collections.Generic.List<DeviceProperties> GetAllOnlineUSBDevices()
        {
            var ret = new List<DeviceProperties>();
            // USBDevice.Find gets the current static filter pair and fills the list passed by ref.
            // The method returns that list as USBDevice.Find leaves it, with no filtering of its
            // own.
            USBDevice.Find(_vid, _pid, ref ret);
            return ret;
        }

        /// <summary>
        /// 获取测量值
        /// </summary>
        /// <param name="channelTypes"></param>
        /// <returns></returns>
        public iResponse<MeasureStruct> GetMeasureValue(List<MeasureChannelType> channelTypes = null)
        {
            // Without channel types the query has no argument, and the device picks which channels
            // it reports.
            string command = "MEASure:CHANnel:VALUE?";

            if (channelTypes != null && channelTypes.Count > 0)
            {
                // Channel names come from the enum's ToString and are joined inside one quoted
                // argument with no space after the question mark. For example, [EM_V, TM_TC] gives
                // MEASure:CHANnel:VALUE?"EM_V,TM_TC".
                command += "\"" +  string.Join(",", channelTypes) + "\"";
            }

            // The parser reads only returnValue[0]. It fills a single MeasureStruct, so all
            // channels in one reply share one result object.
            AnalyseReturnValueHandler<MeasureStruct> analyseReturnValue = (string[] returnValue, out MeasureStruct result) =>
            {
                // The three FullInfo holders are created up front so the TC, RTD and ACDC cases
                // can assign .Value and .Config without null checks. Channels missing from the
                // reply leave their holder with default contents.
                result = new MeasureStruct() { ACMFullInfo = new ACMFullInfo(), TCFullInfo = new TCFullInfo(), RTDFullInfo = new RTDFullInfo() };

                // An empty or null first reply string returns false with the pre-built empty
                // struct. No channel is parsed in that case.
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    // Channel records are separated by ';'. For example,
                    // "EM_V,1.5,3;PM_ATM,101.2,7,23.0,9" yields two records that are handled in
                    // order.
                    List<string> all = returnValue[0].Split(';').ToList();
                    foreach (var item in all)
                    {
                        // Fields within a record are comma-separated, and field 0 is the channel
                        // name. String.Split returns at least one element, so every record,
                        // including an empty one, goes on to Enum.Parse.
                        var camp = item.Split(',').ToList();
                        if (camp.Count > 0)
                        {
                            // The name must match a MeasureChannelType member exactly, case
                            // included. Enum.Parse throws on any other text, and the exception
                            // leaves the lambda.
                            MeasureChannelType key = (MeasureChannelType)Enum.Parse(typeof(MeasureChannelType), camp[0]);

                            switch (key)
                            {
                                // Every EM_* case and EM_HART use the layout name,value,unitCode
                                // and all write the same Electricity property. If a reply lists
                                // two electric channels, the later record overwrites the earlier
                                // one.
                                case MeasureChannelType.EM_V:
                                    result.Electricity = new PhysicalQuantity(camp[1].ICStringToDouble(), Unit.Parse(camp[2].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.EM_mV:
                                    result.Electricity = new PhysicalQuantity(camp[1].ICStringToDouble(), Unit.Parse(camp[2].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.EM_mA:
                                    result.Electricity = new PhysicalQuantity(camp[1].ICStringToDouble(), Unit.Parse(camp[2].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.EM_Switch:
                                    result.Electricity = new PhysicalQuantity(camp[1].ICStringToDouble(), Unit.Parse(camp[2].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.EM_Pulse:
                                    result.Electricity = new PhysicalQuantity(camp[1].ICStringToDouble(), Unit.Parse(camp[2].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.EM_Hz:
                                    result.Electricity = new PhysicalQuantity(camp[1].ICStringToDouble(), Unit.Parse(camp[2].ICStringToInt32()));
                                    break;
                                // A thermocouple record needs seven fields: temperature and unit
                                // code, electric value and unit code, then the cold-junction value
                                // and unit code. A shorter record fails when a missing index is
                                // read.
                                case MeasureChannelType.TM_TC:
                                    TCValue tc = new TCValue();
                                    tc.Temperature = camp[1].ICStringToDouble();
                                    tc.Unit = Unit.Parse(camp[2].ICStringToInt32());
                                    tc.ElectricValue = camp[3].ICStringToDouble();
                                    tc.ElectricUnit = Unit.Parse(camp[4].ICStringToInt32());
                                    tc.CJCValue = camp[5].ICStringToDouble();
                                    tc.CJCUnit = Unit.Parse(camp[6].ICStringToInt32());
                                    result.TCFullInfo.Value = tc;
                                    break;
                                // An RTD record has five fields: temperature and unit code, then
                                // the electric value and its unit code. It has no cold-junction
                                // pair.
                                case MeasureChannelType.TM_RTD:
                                    RTDValue rtd = new RTDValue();
                                    rtd.Temperature = camp[1].ICStringToDouble();
                                    rtd.Unit = Unit.Parse(camp[2].ICStringToInt32());
                                    rtd.ElectricValue = camp[3].ICStringToDouble();
                                    rtd.ElectricUnit = Unit.Parse(camp[4].ICStringToInt32());
                                    result.RTDFullInfo.Value = rtd;
                                    break;
                                case MeasureChannelType.EM_HART:
                                    result.Electricity = new PhysicalQuantity(camp[1].ICStringToDouble(), Unit.Parse(camp[2].ICStringToInt32()));
                                    break;
                                // An ACDC_Volt record fills both Value and Config of ACMFullInfo.
                                // The AC value and unit code are fields 1–2, and the frequency and
                                // unit code are fields 3–4.
                                case MeasureChannelType.ACDC_Volt:

                                    ACMValue value = new ACMValue();
                                    value.ACValue = camp[1].ICStringToDouble();
                                    value.ACUnit = Unit.Parse(camp[2].ICStringToInt32());
                                    value.Frequency = camp[3].ICStringToDouble();
                                    value.FrequencyUnit = Unit.Parse(camp[4].ICStringToInt32());
                                    result.ACMFullInfo.Value = value;

                                    ACMConfig config = new ACMConfig();
                                    // ACMType is parsed from field 5 and ACMPV from field 6. A
                                    // value that is not a name in its enum throws.
                                    config.ACMType = (ACMType)Enum.Parse(typeof(ACMType), camp[5]);
                                    config.ACMPV = (ACMPV)Enum.Parse(typeof(ACMPV), camp[6]);
                                    result.ACMFullInfo.Config = config;
                                    break;
                                // Each pressure channel writes its own property, so ExtA, ExtB,
                                // Diff and ATM records in one reply do not overwrite each other.
                                case MeasureChannelType.PM_ExtA:
                                    result.PressureValueA = new Pressure(camp[1].ICStringToDouble(), Selbera.Domain.Unit.Parse(camp[2].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.PM_ExtB:
                                    result.PressureValueB = new Pressure(camp[1].ICStringToDouble(), Selbera.Domain.Unit.Parse(camp[2].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.PM_Diff:
                                    result.DifferencePressure = new Pressure(camp[1].ICStringToDouble(), Selbera.Domain.Unit.Parse(camp[2].ICStringToInt32()));
                                    break;
                                // The atmosphere record has two quantities: pressure in fields 1–2
                                // and ambient temperature in fields 3–4.
                                case MeasureChannelType.PM_ATM:
                                    result.AtmosphereValue = new Pressure(camp[1].ICStringToDouble(), Selbera.Domain.Unit.Parse(camp[2].ICStringToInt32()));
                                    result.AtmTemperature = new Temperature(camp[3].ICStringToDouble(), Selbera.Domain.Unit.Parse(camp[4].ICStringToInt32()));
                                    break;
                                // Records named Unknown, and any enum value without a case, are
                                // accepted and skipped without changing the result.
                                case MeasureChannelType.Unknown:
                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                    // True means only that the reply string was non-empty. It does not mean that
                    // any requested channel was present in the reply.
                    return true;
                }

                return false;
            };

            // OnExecute receives the parser and the command, and it produces the typed response
            // from them.
            return this.OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// 获取测量值的量程
        /// </summary>
        /// <param name="channelTypes"></param>
        /// <returns></returns>
        public iResponse<MeasureConfig> GetMeasureRange(List<MeasureChannelType> channelTypes = null)
        {
            // Builds the argument the same way as GetMeasureValue, giving for example
            // MEASure:CHANnel:Ranges?"EM_mA".
            string command = "MEASure:CHANnel:Ranges?";

            if (channelTypes != null && channelTypes.Count > 0)
            {
                command += "\"" + string.Join(",", channelTypes) + "\"";
            }

            // A range record has four fields: name, two numbers and a unit code. Unlike the value
            // query, the layout does not vary by channel type.
            AnalyseReturnValueHandler<MeasureConfig> analyseReturnValue = (string[] returnValue, out MeasureConfig result) =>
            {
                result = new MeasureConfig();
                // An empty first reply string returns false with an empty MeasureConfig.
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    List<string> all = returnValue[0].Split(';').ToList();
                    foreach (var item in all)
                    {
                        var camp = item.Split(',').ToList();
                        if (camp.Count > 0)
                        {
                            MeasureChannelType key = (MeasureChannelType)Enum.Parse(typeof(MeasureChannelType), camp[0]);

                            switch (key)
                            {
                                // All EM_* channels and EM_HART share ElectricityRange, so the
                                // last electric record in a reply wins.
                                case MeasureChannelType.EM_V:
                                    result.ElectricityRange = new PhysicalQuantityRange(camp[1].ICStringToDouble(), camp[2].ICStringToDouble(), Unit.Parse(camp[3].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.EM_mV:
                                    result.ElectricityRange = new PhysicalQuantityRange(camp[1].ICStringToDouble(), camp[2].ICStringToDouble(), Unit.Parse(camp[3].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.EM_mA:
                                    result.ElectricityRange = new PhysicalQuantityRange(camp[1].ICStringToDouble(), camp[2].ICStringToDouble(), Unit.Parse(camp[3].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.EM_Switch:
                                    result.ElectricityRange = new PhysicalQuantityRange(camp[1].ICStringToDouble(), camp[2].ICStringToDouble(), Unit.Parse(camp[3].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.EM_Pulse:
                                    result.ElectricityRange = new PhysicalQuantityRange(camp[1].ICStringToDouble(), camp[2].ICStringToDouble(), Unit.Parse(camp[3].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.EM_Hz:
                                    result.ElectricityRange = new PhysicalQuantityRange(camp[1].ICStringToDouble(), camp[2].ICStringToDouble(), Unit.Parse(camp[3].ICStringToInt32()));
                                    break;
                                // Thermocouple and RTD ranges go to separate properties, so one
                                // reply can carry both.
                                case MeasureChannelType.TM_TC:
                                    result.TemperatureRangeTC = new TemperatureRange(camp[1].ICStringToDouble(), camp[2].ICStringToDouble(), Unit.Parse(camp[3].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.TM_RTD:
                                    result.TemperatureRangeRTD = new TemperatureRange(camp[1].ICStringToDouble(), camp[2].ICStringToDouble(), Unit.Parse(camp[3].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.EM_HART:
                                    result.ElectricityRange = new PhysicalQuantityRange(camp[1].ICStringToDouble(), camp[2].ICStringToDouble(), Unit.Parse(camp[3].ICStringToInt32()));
                                    break;
                                // The AC/DC voltage range is kept apart from ElectricityRange in
                                // ACMRange.
                                case MeasureChannelType.ACDC_Volt:
                                    result.ACMRange = new PhysicalQuantityRange(camp[1].ICStringToDouble(), camp[2].ICStringToDouble(), Unit.Parse(camp[3].ICStringToInt32()));
                                    break;
                                // Each of the four pressure channels has its own PressureRange
                                // property.
                                case MeasureChannelType.PM_ExtA:
                                    result.PressureRangeA = new PressureRange(camp[1].ICStringToDouble(), camp[2].ICStringToDouble(), Unit.Parse(camp[3].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.PM_ExtB:
                                    result.PressureRangeB = new PressureRange(camp[1].ICStringToDouble(), camp[2].ICStringToDouble(), Unit.Parse(camp[3].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.PM_Diff:
                                    result.PressureRangeDiff = new PressureRange(camp[1].ICStringToDouble(), camp[2].ICStringToDouble(), Unit.Parse(camp[3].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.PM_ATM:
                                    result.PressureRangeAtm = new PressureRange(camp[1].ICStringToDouble(), camp[2].ICStringToDouble(), Unit.Parse(camp[3].ICStringToInt32()));
                                    break;
                                case MeasureChannelType.Unknown:
                                    break;
                                default:
                                    break;
                            }
                        }
                    }

                    // As with the value query, true reflects a non-empty reply and not which
                    // channels it contained.
                    return true;
                }

                return false;
            };

            // The parsed MeasureConfig reaches the caller through OnExecute's typed response.
            return this.OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// 设置24V电源开关状态
        /// </summary>
        /// <param name="state">状态,详细请参考<see cref="Power24VState"/></param>
        /// <returns>如果正确返回则表示设置成功，否则发生了错误</returns>
        iResponse I24VStateChangable.Set24VState(Power24VState state)
        {
            // The enum is written as its numeric value, so the command carries the integer behind
            // the Power24VState member.
            var cmd = String.Format("MEASure:CURRent24V {0}", (Int32)state);
            // Uses Execute with an explicit iPolicy instead of OnExecute, so this command gets its
            // own policy and not the default one.
            var result = this.Execute(
                new Selbera.Comm.Commander.iPolicy(100, 10, 1),
                cmd);
            // The single iResult is wrapped in a one-element list to match the iResponse shape
            // that the other command methods return.
            return new iResponse(new List<Selbera.Comm.Commander.iResult>() { result });
        }

        /// <summary>
        /// Get the number of folders
        /// </summary>
        /// <returns></returns>
        public iResponse<int> GetFoldersCount()
        {
            string command = "TASK:FOLDER:COUNt?";
            AnalyseReturnValueHandler<int> analyseReturnValue = (string[] returnValue, out int result) =>
            {
                result = 0;
                // The check covers only whether a reply element exists. An empty string still
                // reaches ICStringToInt32 and returns true.
                if (returnValue.Length > 0)
                {
                    // The folder count is parsed from the first reply element.
                    result = returnValue[0].ICStringToInt32();
                    return true;
                }
                return false;
            };
            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// Get folder name and ids
        /// </summary>
        /// <returns></returns>
        public iResponse<Dictionary<string, string>> GetFolderNameAndIDs()
        {
            string command = "TASK:FOLDER:IDS?";
            AnalyseReturnValueHandler<Dictionary<string, string>> analyseReturnValue = (string[] returnValue, out Dictionary<string, string> result) =>
            {
                result = new Dictionary<string, string>();
                // The reply is a ';'-separated list of name:id pairs. An empty or null reply
                // returns false with an empty dictionary.
                if (string.IsNullOrEmpty(returnValue[0]) || returnValue[0].Split(';').Length < 1)
                {
                    return false;
                }
                string[] s = returnValue[0].Split(';');

                foreach (string item in s)
                {
                    // Each entry is split on ':'. An entry with more than one colon keeps only the
                    // first two parts.
                    string[] k = item.Split(':');
                    // Entries without a colon are skipped and do not fail the whole reply.
                    if (k == null || k.Length < 2)
                        continue;
                    // The dictionary is keyed by the second part and maps to the first. For
                    // example, "Plant:1;Lab:2" gives {"1":"Plant","2":"Lab"}. A repeated key makes
                    // Dictionary.Add throw.
                    result.Add(k[1], k[0]);
                }

                // True is returned even when every entry was skipped, which leaves the dictionary
                // empty.
                return true;
            };
            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// 分页获取文件夹列表
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <returns>文件夹列表</returns>
        public iResponse<List<DITGroup>> GetFolderList(int offset, int count, string parentID = "")
        {
            // The argument is offset,count with an optional third parentID. For example, offset 0,
            // count 20 and parent "p1" give "TASK:FOLDER:CATalog? 0,20,p1". This query sends count
            // unchanged, with no cap.
            string command = "TASK:FOLDER:CATalog? ";
            if (!string.IsNullOrEmpty(parentID))
            {
                command = command + offset + "," + count + "," + parentID;
            }
            else
            {
                // With no parentID the command has only two arguments, and the device uses
                // whatever it treats as the default parent.
                command = command + offset + "," + count;
            }

            AnalyseReturnValueHandler<List<DITGroup>> analyseReturnValue = (string[] returnValue, out List<DITGroup> result) =>
            {
                // Reply layout: field 0 is not read, field 1 is the Base64 payload and field 2 is
                // the checksum.
                string[] vs = returnValue[0].Split(',');
                result = new List<DITGroup>();
                // A reply with one field or none returns false with an empty list, not null.
                if (vs.Length > 1)
                {
                    char[] data = vs[1].ToCharArray();
                    // An empty payload counts as an empty page and returns true, so callers can
                    // page until they get zero folders.
                    if(data.Length==0) return true;
                    // Decodes Base64 into the protobuf bytes that the checksum is computed over.
                    byte[] s = Convert.FromBase64CharArray(data, 0, data.Length);
                    // The checksum field is parsed as an integer and compared to SumCcitt over the
                    // decoded bytes, not over the Base64 text.
                    int crc = vs[2].ICStringToInt32();

                    CRCEntity cc = new CRCEntity(CRCCoding.CCITT);
                    // The protobuf payload is deserialized only when the sums match. A mismatch
                    // returns false and the bytes are discarded.
                    if (cc.SumCcitt(s) == crc)
                    {
                        Stream sd = new MemoryStream(s);
                        // protobuf-net rebuilds the List<DITGroup> from the decoded bytes.
                        result = (ProtoBuf.Serializer.Deserialize(typeof(List<DITGroup>), sd) as List<DITGroup>);
                        return true;
                    }
                    else
                    {
                        // On a checksum mismatch the caller gets a fresh empty list along with the
                        // false result.
                        result = new List<DITGroup>();
                        return false;
                    }
                }
                else
                {
                    result = new List<DITGroup>();
                    return false;
                }
            };

            // OnExecute sends the paged query and applies the parser to the reply.
            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// 添加一个文件夹
        /// </summary>
        /// <param name="name">文件夹名称</param>
        /// <param name="parentID">上级节点的ID.如果为null则为根节点下添加，如果存在则为指定的父节点下添加</param>
        /// <returns></returns>
        public iResponse AddFolder(string name, string parentID)
        {
            string command = "TASK:FOLDER:ADD ";

            // A null or empty parentID becomes the text form of Guid.Empty, so the command always
            // carries two arguments after the name.
            if (string.IsNullOrEmpty(parentID))
            {
                parentID = Guid.Empty.ToString();
            }
            // Name and parent are joined with ',' without quoting. A name that contains a comma
            // therefore adds another argument to the command.
            command = command + name + "," + parentID;

            // OnExecuteCheckError sends the command. No reply value is parsed here.
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 文件夹是否存在
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public iResponse ExistFolder(string id)
        {
            // The answer is passed back only as the response of OnExecuteCheckError. No boolean is
            // parsed from the reply here.
            string command = "TASK:FOLDER:EXISt? " + id;
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 更新文件夹
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public iResponse UpDateFolder(string id, string name)
        {
            // The argument order is id then name, the reverse of the parameter order in AddFolder.
            string command = "TASK:FOLDER:UPDate " + id + "," + name;
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 删除文件夹
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public iResponse DeleteFolder(string id)
        {
            // The folder id is appended as the only argument.
            string command = "TASK:FOLDER:DELEte " + id;
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 获取所有任务记录个数
        /// </summary>
        public iResponse<int> GetAllTaskCount()
        {
            // Counts all tasks and takes no filter argument.
            string command = "TASK:COUNt?";
            AnalyseReturnValueHandler<int> analyseReturnValue = (string[] returnValue, out int result) =>
            {
                // A reply with at least one element always yields true, with the value from
                // ICStringToInt32.
                result = 0;
                if (returnValue.Length > 0)
                {
                    result = returnValue[0].ICStringToInt32();
                    return true;
                }
                return false;
            };
            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// 获取查询条件下的任务数量
        /// </summary>
        /// <param name="conditionList">条件列表</param>
        /// <returns></returns>
        public iResponse<int> GetQueryTaskCount(Dictionary<int, string> conditionList)
        {
            string conditionStr;
            // The bool that AnalysisCondition returns is ignored. An empty condition set still
            // sends the command with an empty argument.
            AnalysisCondition(conditionList, out conditionStr);
            // For example, {1:"abc"} gives TASK:Query:INSTrument:COUNt? "1,abc".
            string command = "TASK:Query:INSTrument:COUNt? " + conditionStr;
            AnalyseReturnValueHandler<int> analyseReturnValue = (string[] returnValue, out int result) =>
            {
                result = 0;
                // An empty first reply string returns false with a count of 0.
                if (returnValue[0].Length > 0)
                {
                    result = returnValue[0].ICStringToInt32();
                    return true;
                }
                return false;
            };
            return OnExecute(analyseReturnValue, command);

        }

        /// <summary>
        /// 根据指定任务ID获取任务
        /// </summary>
        /// <param name="instrumentId">任务ID</param>
        /// <returns></returns>
        public iResponse<DIInstrument> GetTaskInstrument(string instrumentId)
        {
            var command = "TASK:INSTrument? " + instrumentId;
            AnalyseReturnValueHandler<DIInstrument> analyseReturnValue = (string[] returnValue, out DIInstrument result) =>
            {
                // In this reply the payload is field 2 and the checksum field 3, one position
                // later than in the list queries.
                string[] vs = returnValue[0].Split(',');
                if (vs.Length > 1)
                {
                    char[] data = vs[2].ToCharArray();
                    // An empty payload means no such instrument. The result is null and false,
                    // unlike the list queries, which return an empty list and true.
                    if(data.Length == 0)
                    {
                        result = null;
                        return false;
                    }
                    // Same Base64-then-CCITT check as the list replies, but computed on the
                    // shifted fields.
                    byte[] s = Convert.FromBase64CharArray(data, 0, data.Length);
                    int crc = vs[3].ICStringToInt32();

                    CRCEntity cc = new CRCEntity(CRCCoding.CCITT);
                    if (cc.SumCcitt(s) == crc)
                    {
                        Stream sd = new MemoryStream(s);
                        // Deserializes a single DIInstrument, not a list.
                        result = (ProtoBuf.Serializer.Deserialize(typeof(DIInstrument), sd) as DIInstrument);
                        return true;
                    }
                    else
                    {
                        // Both failure paths below give null, so callers must null-check the
                        // Result of a failed response.
                        result = null;
                        return false;
                    }
                }
                else
                {
                    result = null;
                    return false;
                }
            };

            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// 分页获取文件夹中任务的任务头列表
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="count"></param>
        /// <returns>文件夹列表</returns>
        public iResponse<List<DITTaskHeader>> GetTaskHeaderOfFolder(string id, int offset, int count)
        {
            string command = "TASK:FOLDER:INSTrument:CATalog? ";
            // Formats as id,offset,count, for example "TASK:FOLDER:INSTrument:CATalog? f1,0,10".
            // The count is not capped here.
            command = string.Format("{0}{1},{2},{3}", command, id, offset, count);

            AnalyseReturnValueHandler<List<DITTaskHeader>> analyseReturnValue = (string[] returnValue, out List<DITTaskHeader> result) =>
            {
                string[] vs = returnValue[0].Split(',');

                // Reply fields follow the list layout: payload in field 1 and checksum in field 2.
                if (vs.Length > 1)
                {
                    char[] data = vs[1].ToCharArray();
                    // An empty payload is an empty page and returns true, which marks the end when
                    // paging through a folder.
                    if(data.Length == 0)
                    {
                        result = new List<DITTaskHeader>();
                        return true;
                    }
                    byte[] s = Convert.FromBase64CharArray(data, 0, data.Length);
                    int crc = vs[2].ICStringToInt32();

                    CRCEntity cc = new CRCEntity(CRCCoding.CCITT);
                    if (cc.SumCcitt(s) == crc)
                    {
                        Stream sd = new MemoryStream(s);
                        result = (ProtoBuf.Serializer.Deserialize(typeof(List<DITTaskHeader>), sd) as List<DITTaskHeader>);
                        return true;
                    }
                    else
                    {
                        result = new List<DITTaskHeader>();
                        return false;
                    }
                }
                else
                {
                    result = new List<DITTaskHeader>();
                    return false;
                }
            };

            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// 分页获取任务头列表
        /// </summary>
        /// <param name="index">族纪录位置</param>
        /// <param name="count">族纪录数量</param>
        /// <returns>任务头列表</returns>
        public iResponse<List<DITTaskHeader>> GetTaskHeader(int index, int count)
        {
            // The index is sent unchanged, but the page size is clamped to at most 10.
            string command = "TASK:CATalog? " + index.ToString() + ",";

            // For example, count 25 sends "TASK:CATalog? 0,10", so the caller receives at most ten
            // headers and must advance the index by the number actually returned.
            if (count > 10)
            {
                command += "10";
            }
            else
            {
                command += count.ToString();
            }

            AnalyseReturnValueHandler<List<DITTaskHeader>> analyseReturnValue = (string[] returnValue, out List<DITTaskHeader> result) =>
            {
                string[] vs = returnValue[0].Split(',');

                if (vs.Length > 1)
                {
                    char[] data = vs[1].ToCharArray();
                    // An empty payload is treated as a successful empty page.
                    if (data.Length == 0)
                    {
                        result = new List<DITTaskHeader>();
                        return true;
                    }

                    byte[] s = Convert.FromBase64CharArray(data, 0, data.Length);
                    int crc = vs[2].ICStringToInt32();

                    CRCEntity cc = new CRCEntity(CRCCoding.CCITT);
                    // Only a payload whose CCITT sum equals field 2 is deserialized into headers.
                    if (cc.SumCcitt(s) == crc)
                    {
                        Stream sd = new MemoryStream(s);
                        result = (ProtoBuf.Serializer.Deserialize(typeof(List<DITTaskHeader>), sd) as List<DITTaskHeader>);
                        return true;
                    }
                    else
                    {
                        result = new List<DITTaskHeader>();
                        return false;
                    }
                }
                else
                {
                    result = new List<DITTaskHeader>();
                    return false;
                }
            };

            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        ///  分页获取查询条件下任务头列表
        /// </summary>
        /// <param name="taskIds">taskid 列表</param>
        /// <returns>任务头列表</returns>
        public iResponse<List<DITTaskHeader>> GetQueryTaskHeader(List<string> taskIds)
        {
            // The literal "Task, " prefix selects task headers, and the ids follow comma-joined.
            // For example, ["a","b"] gives "TASK:LIST? Task, a,b".
            string command = "TASK:LIST? Task, " + string.Join(",", taskIds);

            AnalyseReturnValueHandler<List<DITTaskHeader>> analyseReturnValue = (string[] returnValue, out List<DITTaskHeader> result) =>
            {
                string[] vs = returnValue[0].Split(',');
                if (vs.Length > 1)
                {
                    // This parser has no empty-payload shortcut, so an empty field goes through
                    // decoding and the checksum test like any other payload.
                    char[] data = vs[1].ToCharArray();
                    byte[] s = Convert.FromBase64CharArray(data, 0, data.Length);
                    int crc = vs[2].ICStringToInt32();

                    CRCEntity cc = new CRCEntity(CRCCoding.CCITT);
                    if (cc.SumCcitt(s) == crc)
                    {
                        Stream sd = new MemoryStream(s);
                        result = (ProtoBuf.Serializer.Deserialize(typeof(List<DITTaskHeader>), sd) as List<DITTaskHeader>);
                        return true;
                    }
                    else
                    {
                        // On a checksum mismatch or a short reply this overload returns null, not
                        // an empty list.
                        result = null;
                        return false;
                    }
                }
                else
                {
                    result = null;
                    return false;
                }
            };

            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        ///  分页获取查询条件下任务头列表
        /// </summary>
        /// <param name="conditionList">条件列表</param>
        /// <param name="index">任务位置</param>
        /// <param name="count">任务数量</param>
        /// <returns>任务头列表</returns>
        public iResponse<List<DITTaskHeader>> GetQueryTaskHeader(Dictionary<int, string> conditionList, int index, int count)
        {
            string conditionStr;
            AnalysisCondition(conditionList, out conditionStr);
            // Conditions, index and clamped count are joined with ','. With no conditions the
            // argument starts with a comma, for example "TASK:Query:INSTrument? ,0,10".
            string command = "TASK:Query:INSTrument? " + conditionStr + "," + index.ToString() + "," + (count>10?"10":count.ToString());
            AnalyseReturnValueHandler<List<DITTaskHeader>> analyseReturnValue = (string[] returnValue, out List<DITTaskHeader> result) =>
            {
                string[] vs = returnValue[0].Split(',');
                if (vs.Length > 1)
                {
                    char[] data = vs[1].ToCharArray();
                    // As in the id-list overload, no empty-payload shortcut is taken before
                    // decoding.
                    byte[] s = Convert.FromBase64CharArray(data, 0, data.Length);
                    int crc = vs[2].ICStringToInt32();

                    CRCEntity cc = new CRCEntity(CRCCoding.CCITT);
                    if (cc.SumCcitt(s) == crc)
                    {
                        Stream sd = new MemoryStream(s);
                        result = (ProtoBuf.Serializer.Deserialize(typeof(List<DITTaskHeader>), sd) as List<DITTaskHeader>);
                        return true;
                    }
                    else
                    {
                        // Both failure paths below give null, so callers cannot tell a bad
                        // checksum from a short reply by the Result alone.
                        result = null;
                        return false;
                    }
                }
                else
                {
                    result = null;
                    return false;
                }
            };

            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// 根据指定任务头ID删除任务
        /// </summary>
        /// <param name="taskId">任务头ID</param>
        /// <returns>如果正确返回则表示设置成功，否则发生了错误</returns>
        public iResponse DeleteTask(string taskId)
        {
            // Sends a single id unquoted after the literal TASK selector.
            string command = "TASK:DELete TASK," + taskId;
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 根据指定任务头ID列表删除任务
        /// </summary>
        /// <param name="taskIds">任务头ID列表</param>
        /// <returns>如果正确返回则表示设置成功，否则发生了错误</returns>
        public iResponse DeleteTasks(List<string> taskIds)
        {
            // The id list is wrapped in double quotes so that its commas stay inside one argument.
            // For example, ["a","b"] gives TASK:DELete TASK,"a,b".
            string command = "TASK:DELete TASK,\"" + string.Join(",", taskIds) + "\"";
            return OnExecuteCheckError(command);
        }


        /// <summary>
        /// 删除所有的任务
        /// </summary>
        /// <returns>如果正确返回则表示设置成功，否则发生了错误</returns>
        public iResponse DeleteTaskAll()
        {
            // The literal All takes the place of an id to delete every task.
            string command = "TASK:DELete TASK,All";
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 添加任务
        /// </summary>
        /// <param name="instrument">任务数据值</param>
        /// <returns>如果正确返回则表示设置成功，否则发生了错误</returns>
        public iResponse AddTaskInstrument(DIInstrument instrument)
        {
            // sendMessage stays empty unless serialization runs, so the payload argument is empty
            // when instrument is null.
            string sendMessage = string.Empty;
            string category = string.Empty;
            if (instrument != null)
            {
                using (System.IO.MemoryStream memoryStream1 = new System.IO.MemoryStream())
                {
                    // Serializes the instrument with protobuf-net into the memory stream.
                    ProtoBuf.Serializer.Serialize<DIInstrument>(memoryStream1, instrument);
                    byte[] body = new byte[memoryStream1.Length];
                    // The stream position is at the end after writing, so it is rewound before
                    // reading the bytes back out.
                    memoryStream1.Seek(0, System.IO.SeekOrigin.Begin);
                    memoryStream1.Read(body, 0, body.Length);
                    // Base64 turns the binary payload into text that fits in the ASCII command.
                    sendMessage = Convert.ToBase64String(body);
                }
            }

            // The category selects the type name the device expects alongside the payload. Each
            // supported category maps to a fixed DI-prefixed string.
            switch (instrument.Category)
            {
                case InstrumentCategory.PressureDialGauge:
                    category = "DIPressureDialGauge";
                    break;
                case InstrumentCategory.PressureDigitalGauge:
                    category = "DIPressureDigitalGauge";
                    break;
                case InstrumentCategory.PressureTransmitter:
                    category = "DIPressureTransmitter";
                    break;
                case InstrumentCategory.PressureSwitch:
                    category = "DIPressureSwitch";
                    break;
                case InstrumentCategory.IPConverter:
                    category = "DIIPConverter";
                    break;
                case InstrumentCategory.PressureSensor:
                    category = "DIPressureSensor";
                    break;
                case InstrumentCategory.LoopDisplayer:
                    category = "DILoopDisplayer";
                    break;
                case InstrumentCategory.SignalIsolator:
                    category = "DISignalIsolator";
                    break;
                case InstrumentCategory.LoopTransmitter:
                    category = "DILoopTransmitter";
                    break;
                case InstrumentCategory.LimitSwitch:
                    category = "DILimitSwitch";
                    break;
                case InstrumentCategory.TemperatureIndicator:
                    category = "DITemperatureIndicator";
                    break;
                case InstrumentCategory.TemperatureTransmitter:
                    category = "DITemperatureTransmitter";
                    break;
                case InstrumentCategory.TemperatureSwitch:
                    category = "DITemperatureSwitch";
                    break;
                case InstrumentCategory.TemperatureSwitchWithSensor:
                    category = "DITemperatureSwitchWithSensor";
                    break;
                case InstrumentCategory.TemperatureTransmitterWithSensor:
                    category = "DITemperatureTransmitterWithSensor";
                    break;
                case InstrumentCategory.DPFlowmeter:
                    category = "DIDPFlowmeter";
                    break;
                case InstrumentCategory.InstantaneousFlowmeter:
                    category = "DIInstantaneousFlowmeter";
                    break;
                case InstrumentCategory.FlowIntegrator:
                    category = "DIFlowIntegrator";
                    break;
                // VortexFlowmeter is sent under the name DITurbineFlowmeter.
                case InstrumentCategory.VortexFlowmeter:
                    category = "DITurbineFlowmeter";
                    break;
                case InstrumentCategory.TemperatureIndicatorWithSensor:
                    category = "DITemperatureIndicatorWithSensor";
                    break;

                // Unkown, Group and unmapped categories return a failed response with an empty
                // result list and a new iErrorCode. Nothing is sent to the device.
                case InstrumentCategory.Unkown:
                    return new iResponse(new List<Selbera.Comm.Commander.iResult>(), false, new iErrorCode());
                case InstrumentCategory.Group:
                    return new iResponse(new List<Selbera.Comm.Commander.iResult>(), false, new iErrorCode());
                default:
                    return new iResponse(new List<Selbera.Comm.Commander.iResult>(), false, new iErrorCode());
            }

            // Command layout is header, category, comma, then the Base64 body. Base64 text has no
            // commas, so the body stays one argument.
            string command = "TASK:ADD:INSTrument " + category + "," + sendMessage;

            // Exceptions from the cast or from reading Settings are swallowed here, and the
            // command is then sent unchanged.
            try
            {
                // The length adjustment below applies only when the connection's settings are
                // UsbCommSettings.
                if (((IClient)CommInstance).Settings is UsbCommSettings)
                {
                    // Adds the command length, 5 when IsSupportECHO is set, and the policy's
                    // end-of-frame length. For example, a 60-character command with no echo and a
                    // 4-character Eof sums to 64, which triggers the rewrite.
                    if ((command.Length +(this.IsSupportECHO ? 5 :0)  + this.Policy.Eof.Length) % 64 == 0)
                    {
                        // The rewrite inserts one extra space after the header, adding one
                        // character so the summed length is no longer a multiple of 64. The
                        // category and payload are unchanged.
                        command = "TASK:ADD:INSTrument  " + category + "," + sendMessage;
                    }
                }
            }
            catch
            {

            }

            // The possibly padded command is sent through OnExecuteCheckError.
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 获取查询条件下的结果记录的数量
        /// </summary>
        /// <param name="conditionList">条件列表</param>
        public iResponse<int> GetQueryResultCount(Dictionary<int, string> conditionList)
        {
            string conditionStr;
            AnalysisCondition(conditionList, out conditionStr);
            // Built like the task count query: for example, {2:"x"} gives TASK:Query:Result:COUNt?
            // "2,x".
            string command = "TASK:Query:Result:COUNt? " + conditionStr;
            AnalyseReturnValueHandler<int> analyseReturnValue = (string[] returnValue, out int result) =>
            {
                result = 0;
                // An empty or null reply string returns false with 0.
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    result = returnValue[0].ICStringToInt32();
                    return true;
                }
                return false;
            };

            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// 获取任务结果条目总数
        /// </summary>
        public iResponse<int> GetAllTaskResultCount()
        {
            // Counts all results across tasks, with no argument.
            string command = "TASK:RESult:COUNt?";
            AnalyseReturnValueHandler<int> analyseReturnValue = (string[] returnValue, out int result) =>
            {
                result = 0;
                // Any reply element yields true, even an empty string.
                if (returnValue.Length > 0)
                {
                    result = returnValue[0].ICStringToInt32();
                    return true;
                }
                return false;
            };

            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// 根据任务头ID查询该任务的任务结果条目数
        /// </summary>
        /// <param name="taskId">任务头ID</param>
        public iResponse<int> GetTaskResultCount(string taskId)
        {
            // Counts the results of one task, identified by its id.
            string command = "TASK:INSTrument:RESult:COUNt? " + taskId;
            AnalyseReturnValueHandler<int> analyseReturnValue = (string[] returnValue, out int result) =>
            {
                result = 0;
                // An empty or null reply gives false and 0.
                if (!string.IsNullOrEmpty(returnValue[0]))
                {
                    result = returnValue[0].ICStringToInt32();
                    return true;
                }
                return false;
            };
            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// 根据任务结果ID查询该任务结果信息
        /// </summary>
        /// <param name="resultId">任务结果ID</param>
        /// <returns>任务结果信息</returns>
        public iResponse<DITResultInfo> GetTaskResult(string resultId)
        {
            // The result id is the only argument.
            string command = "TASK:RESult? " + resultId;

            AnalyseReturnValueHandler<DITResultInfo> analyseReturnValue = (string[] returnValue, out DITResultInfo result) =>
            {
                string[] vs = returnValue[0].Split(',');

                if (vs.Length > 1)
                {
                    // Payload in field 1 and checksum in field 2. There is no empty-payload
                    // shortcut.
                    char[] data = vs[1].ToCharArray();
                    byte[] s = Convert.FromBase64CharArray(data, 0, data.Length);
                    int crc = vs[2].ICStringToInt32();

                    CRCEntity cc = new CRCEntity(CRCCoding.CCITT);
                    if (cc.SumCcitt(s) == crc)
                    {
                        Stream sd = new MemoryStream(s);
                        result = (ProtoBuf.Serializer.Deserialize(typeof(DITResultInfo), sd) as DITResultInfo);
                        return true;
                    }
                    else
                    {
                        // The failure paths return an empty DITResultInfo instead of null, so
                        // Result is never null from this parser.
                        result = new DITResultInfo();
                        return false;
                    }
                }
                else
                {
                    result = new DITResultInfo();
                    return false;
                }
            };

            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        ///分页获取任务结果头
        /// </summary>
        /// <param name="taskId">任务ID</param>
        /// <param name="index">位置</param>
        /// <param name="count">数量</param>
        public iResponse<List<DITRsultInfoHeader>> GetTaskResultHeader(string taskId, int index, int count)
        {
            // Sends task id, index and count unchanged. Unlike the query overloads, count is not
            // clamped to 10.
            string command = string.Format("TASK:INSTrument:RESult:CATalog? {0},{1},{2}", taskId, index, count);

            AnalyseReturnValueHandler<List<DITRsultInfoHeader>> analyseReturnValue = (string[] returnValue, out List<DITRsultInfoHeader> result) =>
            {
                string[] vs = returnValue[0].Split(',');

                if (vs.Length > 1)
                {
                    char[] data = vs[1].ToCharArray();
                    // Decodes field 1 and checks it against field 2 before protobuf-net builds the
                    // header list.
                    byte[] s = Convert.FromBase64CharArray(data, 0, data.Length);
                    int crc = vs[2].ICStringToInt32();

                    CRCEntity cc = new CRCEntity(CRCCoding.CCITT);
                    if (cc.SumCcitt(s) == crc)
                    {
                        Stream sd = new MemoryStream(s);
                        result = (ProtoBuf.Serializer.Deserialize(typeof(List<DITRsultInfoHeader>), sd) as List<DITRsultInfoHeader>);
                        return true;
                    }
                    else
                    {
                        result = new List<DITRsultInfoHeader>();
                        return false;
                    }
                }
                else
                {
                    result = new List<DITRsultInfoHeader>();
                    return false;
                }
            };

            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// 分页获取查询条件下任务结果头列表
        /// </summary>
        /// <param name="resultIds">任务结果ID列表</param>
        public iResponse<List<DITRsultInfoHeader>> GetQueryResultHeader(List<string> resultIds)
        {
            // "Result, " selects result headers for the listed ids, for example "TASK:LIST?
            // Result, r1,r2".
            string command = "TASK:LIST? Result, " + string.Join(",", resultIds);

            AnalyseReturnValueHandler<List<DITRsultInfoHeader>> analyseReturnValue = (string[] returnValue, out List<DITRsultInfoHeader> result) =>
            {

                string[] vs = returnValue[0].Split(',');

                if (vs.Length > 1)
                {
                    // There is no empty-payload shortcut, so an empty field goes straight to
                    // decoding and the checksum test.
                    char[] data = vs[1].ToCharArray();
                    byte[] s = Convert.FromBase64CharArray(data, 0, data.Length);
                    int crc = vs[2].ICStringToInt32();

                    CRCEntity cc = new CRCEntity(CRCCoding.CCITT);
                    if (cc.SumCcitt(s) == crc)
                    {
                        Stream sd = new MemoryStream(s);
                        result = (ProtoBuf.Serializer.Deserialize(typeof(List<DITRsultInfoHeader>), sd) as List<DITRsultInfoHeader>);
                        return true;
                    }
                    else
                    {
                        // Both failure paths below give null, matching the task-id-list overload.
                        result = null;
                        return false;
                    }
                }
                else
                {
                    result = null;
                    return false;
                }
            };

            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// 分页获取查询条件下任务结果头列表
        /// </summary>
        /// <param name="conditionList">条件列表</param>
        /// <param name="index">位置</param>
        /// <param name="count">数量</param>
        public iResponse<List<DITRsultInfoHeader>> GetQueryResultHeader(Dictionary<int, string> conditionList, int index, int count)
        {
            string conditionStr;
            AnalysisCondition(conditionList, out conditionStr);
            // Page size is clamped to 10 as in the task query. An empty condition set still leaves
            // the leading comma before the index.
            string command = "TASK:Query:Result? " + conditionStr + "," + index.ToString() + "," + (count > 10 ? "10" : count.ToString());
            AnalyseReturnValueHandler<List<DITRsultInfoHeader>> analyseReturnValue = (string[] returnValue, out List<DITRsultInfoHeader> result) =>
            {
                string[] vs = returnValue[0].Split(',');

                if (vs.Length > 1)
                {
                    char[] data = vs[1].ToCharArray();
                    byte[] s = Convert.FromBase64CharArray(data, 0, data.Length);
                    int crc = vs[2].ICStringToInt32();

                    CRCEntity cc = new CRCEntity(CRCCoding.CCITT);
                    if (cc.SumCcitt(s) == crc)
                    {
                        Stream sd = new MemoryStream(s);
                        result = (ProtoBuf.Serializer.Deserialize(typeof(List<DITRsultInfoHeader>), sd) as List<DITRsultInfoHeader>);
                        return true;
                    }
                    else
                    {
                        // A checksum mismatch gives null, so callers must null-check before
                        // iterating.
                        result = null;
                        return false;
                    }
                }
                else
                {
                    result = null;
                    return false;
                }
            };

            return OnExecute(analyseReturnValue, command);
        }

        /// <summary>
        /// 删除任务结果条目
        /// </summary>
        /// <param name="resultId">任务结果ID</param>
        public iResponse DeleteResult(string resultId)
        {
            // Deletes one result, with the id unquoted after the RESULT selector.
            string command = "TASK:DELete RESULT," + resultId;
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 删除多个任务结果条目
        /// </summary>
        /// <param name="resultIds">任务结果ID列表</param>
        public iResponse DeleteResults(List<string> resultIds)
        {
            // Quotes the comma-joined id list so that it travels as a single argument.
            string command = "TASK:DELete RESULT,\"" + string.Join(",", resultIds) + "\"";
            return OnExecuteCheckError(command);
        }


        /// <summary>
        /// 删除所有的任务结果条目
        /// </summary>
        public iResponse DeleteResultAll()
        {
            // The literal All removes every result record.
            string command = "TASK:DELete RESULT,All";
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 删除指定任务的所有结果
        /// </summary>
        /// <param name="taskId">任务ID</param>
        public iResponse DeleteTaskAllResults(string taskId)
        {
            // Clears the results of one task through its own command, not through TASK:DELete.
            string command = "TASK:INSTrument:RESult:CLEar " + taskId;
            return OnExecuteCheckError(command);
        }


        /// <summary>
        /// 添加任务结果
        /// </summary>
        /// <param name="resultData">任务结果数据值</param>
        /// <returns>如果正确返回则表示设置成功，否则发生了错误</returns>
        public iResponse AddTaskResult(DITResultData resultData)
        {
            // With a null resultData the command ends after the header and a space, with an empty
            // payload.
            string sendMessage = string.Empty;
            if (resultData != null)
            {
                using (System.IO.MemoryStream memoryStream1 = new System.IO.MemoryStream())
                {
                    // Serialization and read-back work as in AddTaskInstrument: write, rewind,
                    // copy into body, then encode as Base64.
                    ProtoBuf.Serializer.Serialize<DITResultData>(memoryStream1, resultData);
                    byte[] body = new byte[memoryStream1.Length];
                    memoryStream1.Seek(0, System.IO.SeekOrigin.Begin);
                    memoryStream1.Read(body, 0, body.Length);
                    sendMessage = Convert.ToBase64String(body);
                }
            }

            // This command carries only the payload after the header, with no category field, and
            // it is sent without the USB length adjustment.
            string command = "TASK:ADD:INSTrument " + sendMessage;

            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 打开24V电源
        /// </summary>
        /// <returns></returns>
        iResponse I24VStateChangable.Open24V()
        {
            // Passes Power24VState.Open24V to Set24VState, so it follows the same command path as
            // any other state.
            return Set24VState(Power24VState.Open24V);
        }
        /// <summary>
        /// 关闭24V电源
        /// </summary>
        /// <returns></returns>
        iResponse I24VStateChangable.Close24V()
        {
            // Passes Power24VState.Close24V to Set24VState.
            return Set24VState(Power24VState.Close24V);
        }

        #endregion


        #region
        /// <summary>
        /// 是否是校验仪
        /// </summary>
        /// <param name="versionPrefix"></param>
        /// <returns></returns>
        public bool IsDPC2(string versionPrefix)
        {
            // The match is case-insensitive and may appear anywhere in the string, so "xdpc2"
            // passes and a null versionPrefix throws.
            if (versionPrefix.ToUpper().Contains("DPC"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 格式化查询条件
        /// </summary>
        /// <param name="conditionList">查询条件</param>
        /// <param name="conditionString">查询条件字符串</param>
        private bool AnalysisCondition(Dictionary<int, string> conditionList, out string conditionString)
        {
            // A null or empty dictionary yields an empty string and false. The query methods
            // ignore the flag and send the empty argument.
            if (conditionList == null || conditionList.Count == 0)
            {
                conditionString = string.Empty;
                return false;
            }
            else
            {
                conditionString = "";
                foreach (var item in conditionList)
                {
                    // Each pair becomes "key,value;" in the dictionary's enumeration order, for
                    // example {1:"abc",2:"x"} builds "1,abc;2,x;".
                    conditionString += string.Format("{0},{1};", item.Key, item.Value);
                }

                // Drops the trailing ';' so that the list ends after the last pair.
                conditionString = conditionString.Substring(0, conditionString.Length - 1);
                // Wraps the whole list in double quotes so that its commas and semicolons stay one
                // argument ahead of the index and count fields.
                conditionString = string.Format("\"{0}\"", conditionString);

                return true;
            }
        }


        #endregion
    }
}
