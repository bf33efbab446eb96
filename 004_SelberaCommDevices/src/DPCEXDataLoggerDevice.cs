/*
 * Talks to a data-logger instrument over a text command protocol, on top of DPCEXBase, which holds
 * the transport chosen by the constructor: network, USB, serial, a settings object or an existing
 * client. Each query builds a command string and passes it to OnExecute together with a lambda
 * that parses the first reply string. Most replies hold records separated by ';' with fields
 * separated by ','. Channels travel as ChannelType enum names, and units travel as integer codes
 * that Unit.Parse turns into Unit values. Setters go through OnExecuteCheckError or through
 * base.Execute with an iPolicy. ConvertChannelValue sorts each measurement record into its
 * MeasureStruct field, and isDPCEXData decides the device check made by IsExist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.IO.Ports;

using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Metrology;
using Selbera.Domain.Thermology;

using Selbera.Comm.Commander;
using Selbera.Comm.Common;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Comm.Devices.Interface;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Every constructor only forwards its transport parameters to DPCEXBase, so all connection
    /// state lives in the base class; this class adds only commands and reply parsing.
    /// </summary>
    [Serializable]
    public class DPCEXDataLoggerDevice : DPCEXBase, IPressureUnitModifiable
    {

        #region 构造函数

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ipAddress">网络传输参数:ip地址</param>
        /// <param name="port">网络传输参数:端口</param>
        /// <param name="isConnectionOriented">网络传输参数:连接方式</param>
        public DPCEXDataLoggerDevice(IPAddress ipAddress, int port, Boolean isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="ipAddress">网络传输参数:ip地址</param>
        /// <param name="port">网络传输参数:端口</param>
        public DPCEXDataLoggerDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port) { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="vid">USB传输参数:VID</param>
        /// <param name="pid">USB传输参数:PID</param>
        /// <param name="location">USB传输参数:Location</param>
        public DPCEXDataLoggerDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location) { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serialPortName">串口传输参数:串口名</param>
        /// <param name="baudrate">串口传输参数:波特率</param>
        /// <param name="databits">串口传输参数:数据位</param>
        /// <param name="stopBits">串口传输参数:停止位</param>
        /// <param name="parity">串口传输参数:校验位</param>
        public DPCEXDataLoggerDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="serialPortName">串口名称</param>
        public DPCEXDataLoggerDevice(string serialPortName)
            : base(serialPortName) { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="settings">参数设置</param>
        public DPCEXDataLoggerDevice(CommSettings settings)
            : base(settings) { }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="commInstance">已创建的参数实例</param>
        public DPCEXDataLoggerDevice(ICommClient commInstance)
            : base(commInstance) { }

        /// <summary>
        /// 查询所用通道的量程与单位
        /// </summary>
        /// <param name="channelTypes">在测量列表中的测量通道</param>
        /// <returns>返回使用该函数的响应结果有：通道的测量值，通道的单位，是否合格，错误记录(包含错误码与文本)。
        /// 我们将接收的数据解析成通道类型ChannelType，测量值Value，单位Unit，所以返回值 
        /// result.Value[0] = ChannelType,result.Value[1] = Value,result.Value[2] = Unit</returns>
        public iResponse<List<MeasureStruct>> GetMeasureRange(List<ChannelType> channelTypes)
        {
            // With no channel filter the bare query is sent, and the reply covers every channel
            // the device reports.
            string command = "MEASure:RANGe?";
            if (channelTypes != null && channelTypes.Count > 0)
            {
                // string.Join over enum values writes their names, so a list [V, mV] becomes V,mV
                // inside the quotes.
                string str_channelTypes = string.Join(",", channelTypes);
                command = "MEASure:RANGe? \"" + str_channelTypes + "\"";          // parameter-> "V,mV"
            }
            // Each ';'-separated record is read as "name,low,high,unitCode". For example
            // "V,-10,10,n" gives a V entry with RangeDown -10, RangeUpper 10 and the unit from
            // code n.
            AnalyseReturnValueHandler<List<MeasureStruct>> handle = (string[] returnValue, out List<MeasureStruct> result) =>
            {
                result = new List<MeasureStruct>();
                // An empty first reply string counts as a parse failure, not as an empty list. The
                // array itself is indexed without a null check.
                if (!String.IsNullOrEmpty(returnValue[0]))
                {
                    List<String> lst_values = returnValue[0].Split(';').ToList();
                    for (int i = 0; i < lst_values.Count; i++)
                    {
                        MeasureStruct r;
                        r = new MeasureStruct();
                        string[] str_chann = lst_values[i].Split(',');
                        // Enum.Parse throws on a name that is no ChannelType member, and a record
                        // with fewer than four fields throws IndexOutOfRangeException. Either way,
                        // one malformed record stops the whole parse.
                        r.ChannelType = (ChannelType)Enum.Parse(typeof(ChannelType), str_chann[0]);
                        r.ChannelRange = new ChannelRange
                        {
                            RangeDown = DataConverter.ICStringToDouble(str_chann[1]),
                            RangeUpper = DataConverter.ICStringToDouble(str_chann[2]),
                            RangeUnit = Unit.Parse(DataConverter.ICStringToInt32(str_chann[3]))
                        };
                        result.Add(r);
                    }
                    return true;
                }
                else
                    return false;
            };
            // OnExecute from the base class sends the command and is given the handler that turns
            // the reply into the List<MeasureStruct> result.
            return OnExecute(handle, command);
        }

        /// <summary>
        /// 查询RTD1的配置信息
        /// </summary>
        /// <returns>返回使用该函数的响应结果中通过result.Value可以得到查询的结果。
        /// result.result.RTDSensorTypes[0]为传感器的类型。
        /// result.result.OhmWires[1]传感器线制方式。
        /// rResult.result.RTDUnit[3]RTD传感器单位。
        /// result.result.DecimalDigits[4]RTD传感器显示的小数位数。</returns>
        public iResponse<RTDConfigStruct> GetRTD1Config()
        {
            string command = "MEASure:RTD1:CONFig?";
            AnalyseReturnValueHandler<RTDConfigStruct> handle = (string[] returnValue, out RTDConfigStruct result) =>
            {
                result = new RTDConfigStruct();
                // Unlike the value and range handlers, this guard checks the reply array itself
                // rather than whether its first string is empty.
                if (returnValue != null && returnValue.Length > 0)
                {
                    // Fields are read as sensor type, wiring, unit code and decimal digits.
                    // ConverterRTDSensorType turns the first field into an RTDSensorTypes value.
                    string[] retSplitValue = returnValue[0].Split(',').ToArray();
                    result.RTDSensorTypes = ConverterRTDSensorType(retSplitValue[0]);
                    // Int32.Parse throws on a non-numeric wiring field. The number is cast to
                    // OhmWires without a range check.
                    result.OhmWires = (OhmWires)Int32.Parse(retSplitValue[1]);

                    // For an ohm sensor only type and wiring are read here, so RTDUnit,
                    // DecimalDigits and OhmRanges keep the values of the freshly created
                    // RTDConfigStruct.
                    if (result.RTDSensorTypes != RTDSensorTypes.ohm)
                    {
                        result.RTDUnit = Unit.Parse(DataConverter.ICStringToInt32(retSplitValue[2]));
                        result.DecimalDigits = Convert.ToUInt16(retSplitValue[3]);
                    }
                    return true;
                }
                else
                    return false;
            };
            return OnExecute(handle, command);
        }

        /// <summary>
        /// 查询RTD2的配置信息
        /// </summary>
        /// <returns>返回使用该函数的响应结果中通过result.Value可以得到查询的结果。
        /// result.result.RTDSensorTypes[0]为传感器的类型。
        /// result.result.OhmWires[1]传感器线制方式。
        /// result.result.OhmRanges[2]传感器自动切换的量程范围。
        /// rResult.result.RTDUnit[3]RTD传感器单位。
        /// result.result.DecimalDigits[4]RTD传感器显示的小数位数。</returns>
        public iResponse<RTDConfigStruct> GetRTD2Config()
        {
            string command = "MEASure:RTD2:CONFig?";
            AnalyseReturnValueHandler<RTDConfigStruct> handle = (string[] returnValue, out RTDConfigStruct result) =>
            {
                result = new RTDConfigStruct();
                if (returnValue != null && returnValue.Length > 0)
                {

                    // The layout matches RTD1 except for ohm sensors. There, any third field other
                    // than exactly "0" (for example "1" or "2") becomes (OhmRanges)1.
                    string[] retSplitValue = returnValue[0].Split(',').ToArray();
                    result.RTDSensorTypes = ConverterRTDSensorType(retSplitValue[0]);
                    result.OhmWires = (OhmWires)Int32.Parse(retSplitValue[1]);
                    // The third field is the range for an ohm sensor, as SetRTD2Config writes it,
                    // and the unit for the others.
                    if (result.RTDSensorTypes != RTDSensorTypes.ohm)
                    {
                        result.RTDUnit = Unit.Parse(DataConverter.ICStringToInt32(retSplitValue[2]));
                        result.DecimalDigits = Convert.ToUInt16(retSplitValue[3]);
                    }
                    else
                        result.OhmRanges = (OhmRanges)(retSplitValue[2].Equals("0") ? 0 : 1);
                    return true;
                }
                else
                    return false;
            };
            return OnExecute(handle, command);
        }

        /// <summary>
        /// 设置RTD1传感器类型
        /// </summary>
        /// <param name="configStruct">设置RTD1传感器的类型和单位</param>
        /// <returns>返回使用该函数的响应结果有：是否合格，错误记录(包含错误码与文本)</returns>
        public iResponse SetRTD1Config(RTDConfigStruct configStruct)
        {

            // The argument list depends on the sensor. An ohm sensor sends type, wiring and range;
            // any other sensor sends type, wiring, unit and decimal digits. This mirrors the two
            // layouts the config queries parse back.
            if (configStruct.RTDSensorTypes == RTDSensorTypes.ohm)
            {
                string command = string.Format("MEASure:RTD1:CONFig {0}, {1}, {2}",
                                 (int)configStruct.RTDSensorTypes,
                                 (int)configStruct.OhmWires,
                                 (int)configStruct.OhmRanges);         // RTD1 = 1, Pt100 = 3, 0, 0  //两线制，量程：400ohm
                // Both RTD setters pass an explicit iPolicy(100, 10, 1) to OnExecuteCheckError.
                // MeasureZero and SetPressureUnit use the overload without a policy.
                return OnExecuteCheckError(new iPolicy(100, 10, 1), command);
            }
            else
            {
                // The two formatted pieces are joined, so the command reads "MEASure:RTD1:CONFig
                // t, w, u, d", where t and w are the enum integers, u is RTDUnit.Value and d is
                // DecimalDigits.
                string command = String.Format("MEASure:RTD1:CONFig {0}, {1}, ",
                                               (int)configStruct.RTDSensorTypes,
                                               (int)configStruct.OhmWires) +
                                                string.Format("{0}, {1}",
                                                               configStruct.RTDUnit.Value,
                                                               configStruct.DecimalDigits);         // RTD1 = 1, Pt100 = 3, , , , ℃, 3
                return OnExecuteCheckError(new iPolicy(100, 10, 1), command);
            }
        }

        /// <summary>
        /// 设置RTD2传感器类型
        /// </summary>
        /// <param name="configStruct">设置RTD2传感器的类型和单位</param>
        /// <returns>返回使用该函数的响应结果有：是否合格，错误记录(包含错误码与文本)</returns>
        public iResponse SetRTD2Config(RTDConfigStruct configStruct)
        {

            // Same as SetRTD1Config but with the RTD2 command. GetRTD2Config reads an ohm sensor's
            // range back from the third field, which GetRTD1Config does not.
            if (configStruct.RTDSensorTypes == RTDSensorTypes.ohm)
            {
                string command = string.Format("MEASure:RTD2:CONFig {0}, {1}, {2}",
                                 (int)configStruct.RTDSensorTypes,
                                 (int)configStruct.OhmWires,
                                 (int)configStruct.OhmRanges);         // RTD1 = 1, Pt100 = 3, 0, 0  //两线制，量程：400ohm
                return OnExecuteCheckError(new iPolicy(100, 10, 1), command);
            }
            else
            {
                // Non-ohm form: type, wiring, RTDUnit.Value and DecimalDigits, in that order,
                // separated by ", ".
                string command = String.Format("MEASure:RTD2:CONFig {0}, {1}, ",
                                               (int)configStruct.RTDSensorTypes,
                                               (int)configStruct.OhmWires) +
                                                string.Format("{0}, {1}",
                                                               configStruct.RTDUnit.Value,
                                                               configStruct.DecimalDigits);         // RTD1 = 1, Pt100 = 3, , , , ℃, 3
                return OnExecuteCheckError(new iPolicy(100, 10, 1), command);
            }
        }

        /// <summary>
        /// 读取所有通道的测量值 （仅限校准端口）从MeasList 查询
        /// </summary>
        /// <param name="channelTypes">在测量列表中的测量通道</param>
        /// <returns>返回使用该函数的响应结果有：通道的测量值，通道的单位，是否合格，错误记录(包含错误码与文本)。
        /// 我们将接收的数据解析成通道类型ChannelType，测量值Value，单位Unit，所以返回值 
        /// result.Value[0] = ChannelType,result.Value[1] = Value,result.Value[2] = Unit</returns>
        public iResponse<MeasureStruct> GetMeasureValue(List<ChannelType> channelTypes)
        {
            // Without channels the query asks for the whole measurement list. With channels, their
            // names are comma-joined inside quotes, as in GetMeasureRange.
            string command = "MEASure:VALUe?";
            if (channelTypes != null && channelTypes.Count > 0)
            {
                string str_channelTypes = string.Join(",", channelTypes);
                command += " \"" + str_channelTypes + "\"";          // parameter-> "V,mV"
            }

            AnalyseReturnValueHandler<MeasureStruct> handle = (string[] returnValue, out MeasureStruct result) =>
            {
                result = new MeasureStruct();
                if (!String.IsNullOrEmpty(returnValue[0]))
                {
                    // Records are ';'-separated. Each is "name,value,unitCode", and an ATM record
                    // adds a temperature value and a unit code.
                    string[] str_all = returnValue[0].Split(';');
                    const int Startid = 0;
                    for (int i = Startid; i < str_all.Length; i++)
                    {
                        // All records fill one MeasureStruct. ChannelType is overwritten on each
                        // pass and ends as the last record's type, while ConvertChannelValue
                        // writes each type into its own field. So "V,1.5,a;IPM,100,b" leaves both
                        // Electricity and PressureValueI set, and of two records for the same
                        // field only the later one survives.
                        List<string> str_one = str_all[i].Split(',').ToList();
                        result.ChannelType = (ChannelType)Enum.Parse(typeof(ChannelType), str_one[0]);
                        ConvertChannelValue(ref result, str_one);
                    }
                    return true;
                }
                else
                    return false;
            };
            return OnExecute(handle, command);
        }

        /// <summary>
        /// 获取在线值 （仅限业主模式）从MeasFunct 查询
        /// </summary>
        public LiveDataDataLogger GetLiveData()
        {
            try
            {
                // GetLiveDataCom returns the raw payload as a string, and DeserializeFromString_PB
                // turns that string into a LiveDataDataLogger.
                iResponse<string> response = GetLiveDataCom();
                // An incorrect response gives null rather than an exception, so callers must check
                // the return for null.
                if (response.IsCorrect)
                {
                    LiveDataDataLogger liveDataDataLogger = response.Result.DeserializeFromString_PB<LiveDataDataLogger>();
                    return liveDataDataLogger;

                }
                else
                    return null;
            }
            catch (Exception exe)
            {
                // Exceptions from the query or from deserialization are passed on to the caller
                // unchanged in type.
                throw exe;
            }

        }

        /// <summary>
        /// 测量单元测量归零 快速设置通道测量值为0
        /// </summary>
        /// <param name="channelType">要设置为归零的点的通道</param>
        /// <returns>返回使用该函数的响应结果有：是否合格，错误记录(包含错误码与文本)</returns>
        public iResponse MeasureZero(ChannelType channelType)
        {
            // The channel is written by its enum name; for example ChannelType.IPM gives
            // "MEASure:ZERO IPM". Only the reply's error state is checked.
            string command = string.Format("MEASure:ZERO {0}", channelType);
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 查询通道的测量值和单位  在2.6.13.10使用GetMeasureValue方法替代
        /// </summary>
        /// <param name="ChannelType">表示分拣仪测量选择模块可选的通道(单位通道)</param>
        /// <returns>返回使用该函数的响应结果有：该通道的测量值，通道的单位，是否合格，错误记录(包含错误码与文本)。
        /// result.Value.Value是测量值，result.Value.Unit是单位</returns>
        [Obsolete]
        public iResponse<ValueAndUnit> GetMeasureValueAndUnit(ChannelType ChannelType)
        {
            // Single-channel form of the value query. The reply is read as "name,value,unitCode",
            // and the name field is not parsed.
            string command = string.Format("MEASure:VALUe? {0}", ChannelType);
            AnalyseReturnValueHandler<ValueAndUnit> handle = (string[] returnValue, out ValueAndUnit result) =>
            {
                result = default(ValueAndUnit);
                if (!String.IsNullOrEmpty(returnValue[0]))
                {
                    string[] values = returnValue[0].Split(',');
                    // A value field containing "---" becomes double.NaN while the unit is still
                    // parsed, so "V,---,n" succeeds with Value NaN. Convert.ToInt32 throws on a
                    // non-numeric unit field.
                    if (values[1].Contains("---"))
                        result = new ValueAndUnit { Value = double.NaN, Unit = Unit.Parse(Convert.ToInt32(values[2])).Symbol };
                    else
                        result = new ValueAndUnit { Value = DataConverter.ICStringToDouble(values[1]), Unit = Unit.Parse(Convert.ToInt32(values[2])).Symbol };
                    return true;
                }
                else
                    return false;
            };
            return OnExecute(handle, command);
        }

        /// <summary>
        /// 选择进行测量的通道 目前暂时不支持
        /// </summary>
        /// <param name="ChannelType">需要转换到的通道类型</param>
        /// <returns>返回使用该函数的响应结果有：是否合格，错误记录(包含错误码与文本)</returns>
        [Obsolete]
        public iResponse ChangeMeasureChannel(ChannelType ChannelType)
        {
            // Sends the channel by enum name and returns only the error check of the reply.
            string command = string.Format("MEASure:FUNCtion:EM {0}", ChannelType);
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 查询目前通道类型 在2.6.13.10使用GetMeasureValue方法替代
        /// </summary>
        /// <returns>返回使用该函数的响应结果有：是否合格，错误记录(包含错误码与文本),查询的该通道的测量值，通道的单位，是否合格，错误记录(包含错误码与文本)。
        /// 我们将接收的数据解析成通道类型ChannelType，测量值Value，单位Unit，所以返回值 
        /// result.Value.ChannelType = ChannelType,result.Value.ChannelValues = Value,result.Value.ChannelValues = Unit</returns>
        [Obsolete]
        public iResponse<MeasureStruct> GetMeasureValueAndUnit()
        {
            string command = "MEASure:FUNCtion:EM?";
            AnalyseReturnValueHandler<MeasureStruct> handle = (string[] returnValue, out MeasureStruct result) =>
            {
                result = new MeasureStruct();
                if (!String.IsNullOrEmpty(returnValue[0]))
                {
                    // Unlike the ConvertChannelValue path, value and unit go into a one-element
                    // ChannelValues list, and the unit is stored as its Symbol string.
                    string[] values = returnValue[0].Split(',');
                    result.ChannelType = (ChannelType)Enum.Parse(typeof(ChannelType), values[0]);
                    result.ChannelValues = new List<ValueAndUnit> { new ValueAndUnit { Value = DataConverter.ICStringToDouble(values[1]), Unit = Unit.Parse(Convert.ToInt32(values[2])).Symbol } };
                    return true;
                }
                else
                    return false;
            };
            return OnExecute(handle, command);
        }

        /// <summary>
        /// 获取当前RTD1的测量值 在2.6.13.10使用GetMeasureValue方法替代
        /// </summary>
        /// <returns>返回使用该函数的响应结果有：是否合格，错误记录(包含错误码与文本),查询的该通道的测量值，通道的单位，是否合格，错误记录(包含错误码与文本)。
        /// 我们将接收的数据解析成通道类型ChannelType，测量值Value，单位Unit，所以返回值 
        /// result.Value.ChannelType = ChannelType,result.Value.ChannelValues = Value,result.Value.ChannelValues = Unit</returns>
        [Obsolete]
        public iResponse<MeasureStruct> GetMeasureRTD1ValueAndUnit()
        {
            string command = "MEASure:VALUe:RTD1?";
            AnalyseReturnValueHandler<MeasureStruct> handle = (string[] returnValue, out MeasureStruct result) =>
            {
                result = new MeasureStruct();
                if (!String.IsNullOrEmpty(returnValue[0]))
                {
                    // Same "name,value,unitCode" layout and one-element ChannelValues list as
                    // GetMeasureValueAndUnit(); only the command differs.
                    string[] values = returnValue[0].Split(',');
                    result.ChannelType = (ChannelType)Enum.Parse(typeof(ChannelType), values[0]);
                    result.ChannelValues = new List<ValueAndUnit> { new ValueAndUnit { Value = DataConverter.ICStringToDouble(values[1]), Unit = Unit.Parse(Convert.ToInt32(values[2])).Symbol } };
                    return true;
                }
                else
                    return false;
            };
            return OnExecute(handle, command);
        }

        /// <summary>
        /// 获取当前RTD2的测量值 在2.6.13.10使用GetMeasureValue方法替代
        /// </summary>
        /// <returns>返回使用该函数的响应结果有：是否合格，错误记录(包含错误码与文本),查询的该通道的测量值，通道的单位，是否合格，错误记录(包含错误码与文本)。
        /// 我们将接收的数据解析成通道类型ChannelType，测量值Value，单位Unit，所以返回值 
        /// result.Value.ChannelType = ChannelType,result.Value.ChannelValues = Value,result.Value.ChannelValues = Unit</returns>
        [Obsolete]
        public iResponse<MeasureStruct> GetMeasureRTD2ValueAndUnit()
        {
            string command = "MEASure:VALUe:RTD2?";
            AnalyseReturnValueHandler<MeasureStruct> handle = (string[] returnValue, out MeasureStruct result) =>
            {
                result = new MeasureStruct();
                if (!String.IsNullOrEmpty(returnValue[0]))
                {
                    // Same layout as the RTD1 query. The channel type comes from the reply's first
                    // field, not from the command.
                    string[] values = returnValue[0].Split(',');
                    result.ChannelType = (ChannelType)Enum.Parse(typeof(ChannelType), values[0]);
                    result.ChannelValues = new List<ValueAndUnit> { new ValueAndUnit { Value = DataConverter.ICStringToDouble(values[1]), Unit = Unit.Parse(Convert.ToInt32(values[2])).Symbol } };
                    return true;
                }
                else
                    return false;
            };
            return OnExecute(handle, command);
        }

        /// <summary>
        /// 获取IPM的测量值 在2.6.13.10使用GetMeasureValue方法替代
        /// </summary>
        /// <returns>返回使用该函数的响应结果有：是否合格，错误记录(包含错误码与文本),查询的该通道的测量值，通道的单位，是否合格，错误记录(包含错误码与文本)。
        /// 我们将接收的数据解析成通道类型ChannelType，测量值Value，单位Unit，所以返回值 
        /// result.Value.ChannelType = ChannelType,result.Value.ChannelValues = Value,result.Value.ChannelValues = Unit</returns>
        [Obsolete]
        public iResponse<MeasureStruct> GetMeasureIPMValueAndUnit()
        {
            string command = "MEASure:VALUe:IPM?";
            AnalyseReturnValueHandler<MeasureStruct> handle = (string[] returnValue, out MeasureStruct result) =>
            {
                result = new MeasureStruct();
                if (!String.IsNullOrEmpty(returnValue[0]))
                {
                    // This reply carries no channel name: the value is field 0 and the unit code
                    // is field 1, so the channel type is set to IPM directly.
                    string[] values = returnValue[0].Split(',');
                    result.ChannelType = ChannelType.IPM;
                    result.ChannelValues = new List<ValueAndUnit>();
                    result.ChannelValues.Add(new ValueAndUnit { Value = DataConverter.ICStringToDouble(values[0]), Unit = Unit.Parse(Convert.ToInt32(values[1])).Symbol });
                    return true;
                }
                else
                    return false;
            };
            return OnExecute(handle, command);
        }

        /// <summary>
        /// 获取IPM压力较零 在2.6.13.10使用MeasureZero方法替代
        /// </summary>
        /// <returns>返回为是否成功</returns>
        [Obsolete]
        public iResponse SetZeroIPM()
        {
            // Fixed-channel zeroing with no argument. MeasureZero sends the general form with a
            // channel name.
            string command = "MEASure:ZERO:IPM";
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 获取ATM的测量值 在2.6.13.10使用GetMeasureValue方法替代
        /// </summary>
        /// <returns>返回使用该函数的响应结果有：是否合格，错误记录(包含错误码与文本),查询的该通道的测量值，通道的单位，是否合格，错误记录(包含错误码与文本)。
        /// 我们将接收的数据解析成通道类型ChannelType，测量值Value，单位Unit，所以返回值 
        /// result.Value.ChannelType = ChannelType,result.Value.ChannelValues = Value,result.Value.ChannelValues = Unit</returns>
        [Obsolete]
        public iResponse<MeasureStruct> GetMeasureATMValueAndUnit()
        {
            string command = "MEASure:VALUe:ATM?";
            AnalyseReturnValueHandler<MeasureStruct> handle = (string[] returnValue, out MeasureStruct result) =>
            {
                result = new MeasureStruct();
                if (!String.IsNullOrEmpty(returnValue[0]))
                {
                    // This parser reads only fields 0 to 2. ConvertChannelValue reads an ATM
                    // record's fields 3 and 4 as the ambient temperature, and that is not done
                    // here.
                    string[] values = returnValue[0].Split(',');
                    result.ChannelType = (ChannelType)Enum.Parse(typeof(ChannelType), values[0]);
                    result.ChannelValues = new List<ValueAndUnit> { new ValueAndUnit { Value = DataConverter.ICStringToDouble(values[1]), Unit = Unit.Parse(Convert.ToInt32(values[2])).Symbol } };
                    return true;
                }
                else
                    return false;
            };
            return OnExecute(handle, command);
        }
        /// <summary>
        /// 获取压力单位
        /// </summary>
        /// <param name="pressureModelType">传感器类型</param>
        /// <returns>返回使用该函数的响应结果有：是否合格，错误记录(包含错误码与文本)，查询的通道的单位</returns>
        public iResponse<Unit> GetPressureUnit(PressureModelType pressureModelType)
        {
            // The sensor type is sent as its integer value. SprocessPressureUnitHandle takes the
            // unit code from the second reply field.
            string command = string.Format("PRESsure? {0}", (int)pressureModelType);
            return OnExecute<Unit>(SprocessPressureUnitHandle, command);
        }
        /// <summary>
        /// 获取压力单位（获取值)
        /// </summary>
        public iResponse<Unit> GetPressureUnit()
        {
            // The parameterless overload required by the unit interface queries the IPM sensor.
            return GetPressureUnit(PressureModelType.IPM);
        }

        /// <summary>
        /// 设置压力单位
        /// </summary>
        /// <param name="unit">要设置的压力单位</param>
        /// <returns>返回使用该函数的响应结果有：是否合格，错误记录(包含错误码与文本)</returns>
        public iResponse SetPressureUnit(Unit unit)
        {
            // A fixed leading 0 is followed by the unit formatted through its own ToString. The
            // value is not checked locally before sending.
            string command = String.Format("PRESsure:UNIT 0,{0}", unit);
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 读取上位机组件的序列号
        /// </summary>
        /// <returns>返回使用该函数的响应结果有：组件的序列号，是否合格，错误记录(包含错误码与文本)</returns>
        public iResponse<string> GetComponentSN()
        {
            // errorCode ends up holding the outcome of the last attempt, because AnalyseResult
            // writes it on every pass.
            iErrorCode errorCode = new iErrorCode();

            string command = "DIAGnostic:HostComponentSN?";
            List<iResult> resultList = new List<iResult>();
            // This loop replaces OnExecute so that the serial number text from AnalyseResult can
            // be returned directly while still retrying.
            int retry = 0;
            while (true)
            {
                // Every attempt's iResult is added to resultList, so the response carries the
                // whole retry history, not only the final reply.
                iResult result = base.Execute(command);
                resultList.Add(result);
                string codenumber = String.Empty;
                // On success codenumber is the reply text, and it is returned as the serial number
                // without further parsing.
                if (base.AnalyseResult(out codenumber, out errorCode, result))
                {
                    return new iResponse<string>(resultList, codenumber);
                }
                else
                {
                    // retry on timeout.
                    retry++;
                    // Any false from AnalyseResult triggers a retry. With RetryCount 2, for
                    // example, the command is sent three times with two RetryTimeSpan sleeps
                    // before giving up.
                    if (retry > RetryCount) break;      // 重发次数超过RetryCount后不再重发
                    System.Threading.Thread.Sleep(RetryTimeSpan);
                }
            }
            // Reached only after the retries run out. The response holds all attempts and the last
            // error code.
            return new iResponse<string>(resultList, errorCode);
        }

        /// <summary>
        /// 设置上位机组件的序列号
        /// </summary>
        /// <param name="code">组件的序列号</param>
        /// <returns>返回使用该函数的响应结果有：组件的序列号，是否合格，错误记录(包含错误码与文本)</returns>
        public iResponse SetComponentSN(string code)
        {
            // The code is inserted between double quotes exactly as given.
            string command = "DIAGnostic:HostComponentSN \"" + code + "\"";
            // Sent once with iPolicy(100, 10, 1) and no retry loop. The single result is wrapped
            // as is, without AnalyseResult.
            iResult result = base.Execute(new iPolicy(100, 10, 1), command);
            return new iResponse(new List<iResult> { result });
        }

        /// <summary>
        /// 用户查询分拣仪的原始测量值  在2.6.13.10使用GetMeasureValue方法替代
        /// </summary>
        /// <param name="ChannelType">表示分拣仪测量选择模块可选的通道(单位通道)</param>
        /// <returns>返回使用该函数的响应结果有：该通道的测量值，通道的单位，是否合格，错误记录(包含错误码与文本)。
        /// result.Value.Value是测量值，result.Value.Unit是单位</returns>
        public iResponse<ValueAndUnit> GetOrgMeasureValueAndUnit(ChannelType ChannelType)
        {
            // Raw-value query under DIAGnostic. It uses the same "name,value,unitCode" layout and
            // the same "---"-to-NaN rule as GetMeasureValueAndUnit(ChannelType).
            string command = string.Format("DIAGnostic:MEASure? {0}", ChannelType);
            AnalyseReturnValueHandler<ValueAndUnit> handle = (string[] returnValue, out ValueAndUnit result) =>
            {
                result = default(ValueAndUnit);
                if (!String.IsNullOrEmpty(returnValue[0]))
                {
                    string[] values = returnValue[0].Split(',');
                    if (values[1].Contains("---"))
                        result = new ValueAndUnit { Value = double.NaN, Unit = Unit.Parse(Convert.ToInt32(values[2])).Symbol };
                    else
                        result = new ValueAndUnit { Value = DataConverter.ICStringToDouble(values[1]), Unit = Unit.Parse(Convert.ToInt32(values[2])).Symbol };
                    return true;
                }
                else
                    return false;
            };
            return OnExecute(handle, command);
        }

        /// <summary>
        /// 配置分拣仪多功能测量模块的通道选择状态  在2.6.13.10使用ConfigMeasureChannelList方法替代
        /// </summary>
        /// <param name="channelTypes">用于测量列表选择测量通道</param>
        /// <returns>返回使用该函数的响应结果有：是否合格，错误记录(包含错误码与文本)</returns>
        [Obsolete]
        public iResponse ConfigMeasureChannelList(params ChannelType[] channelTypes)
        {
            // With params, callers can list channels inline. Calling it with none sends the list
            // command with empty quotes.
            var command = "CHANnel:LIST \"" + string.Join(",", channelTypes) + "\"";
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 设置测量列表
        /// </summary>
        /// <param name="channelTypes">可测量的通道集合</param>
        /// <returns>返回使用该函数的响应结果有：是否合格，错误记录(包含错误码与文本)</returns>
        public iResponse SetChannelList(List<ChannelType> channelTypes)
        {
            // More than six channels are rejected locally with Fault3003 and an empty result list,
            // so for example a seven-channel list never reaches the device.
            if (channelTypes.Count > 6)
            {
                return new iResponse(new List<iResult>(), iErrorCode.Fault3003);
            }
            else
            {
                var str = string.Join(",", channelTypes.ToArray());
                // Channels are written by enum name inside quotes, followed by a trailing space.
                string command = string.Format("CHANnel:LIST \"{0}\" ", str);
                // Sent once with iPolicy(100, 10, 1). The response wraps that single result
                // without parsing the reply.
                iResult result = base.Execute(new iPolicy(100, 10, 1), command);
                return new iResponse(new List<iResult> { result });
            }
        }

        /// <summary>
        /// 查询测量列表中的通道
        /// </summary>
        /// <returns>返回使用该函数的响应结果有：通道集合，是否合格，错误记录(包含错误码与文本)</returns>
        public iResponse<List<ChannelType>> GetChannelList()
        {
            string command = "CHANnel:LIST?";
            AnalyseReturnValueHandler<List<ChannelType>> handle = (string[] returnValue, out List<ChannelType> result) =>
            {
                result = new List<ChannelType>();
                if (!String.IsNullOrEmpty(returnValue[0]))
                {
                    // The reply is split on ',' and each piece goes to Enum.Parse without trimming
                    // or stripping quotes, so "V,mV" gives [V, mV] and any unknown name throws.
                    string[] values = returnValue[0].Split(',');
                    foreach (string value in values)
                    {
                        result.Add((ChannelType)Enum.Parse(typeof(ChannelType), value));
                    }
                    return true;
                }
                else
                    return false;
            };
            return OnExecute(handle, command);
        }

        /// <summary>
        /// 启动datalogger数据采样
        /// </summary>
        /// <param name="power24VState">电源（24V）开关</param>
        /// <param name="fileInfo">状态结构体</param>
        /// <returns>返回使用该函数的响应结果有：是否合格，错误记录(包含错误码与文本)</returns>
        public iResponse StartLogger(OpenCloseState power24VState, DataLoggerFileInfo fileInfo)
        {
            // Arguments go in this order: record interval, total record count, total time, 24 V
            // power state by enum name, file name, operator and remarks. The last three are
            // inserted as plain text without quotes.
            string command = "LOGGer:STARt " + fileInfo.RecordConfig.DataRecordInterval + ", " +
                fileInfo.RecordConfig.TotalRecordNum + ", " + fileInfo.RecordConfig.TotalTime + ", " +
                string.Format("{0}, {1}, {2}, {3}", power24VState, fileInfo.UserConfig.RecordFileName, fileInfo.UserConfig.OperatorName, fileInfo.UserConfig.Remarks);
            // Sent once with iPolicy(100, 10, 1). The response wraps the single result.
            iResult result = base.Execute(new iPolicy(100, 10, 1), command);
            return new iResponse(new List<iResult> { result });
        }

        /// <summary>
        /// 停止DataLogger数据采样
        /// </summary>
        /// <param name="isSave">是否保存csv文件 on/off</param>
        /// <param name="fileInfo">状态结构体</param>
        ///<returns>返回使用该函数的响应结果有：是否合格，错误记录(包含错误码与文本)</returns>
        public iResponse StopLogger(OpenCloseState isSave, DataLoggerFileInfo fileInfo)
        {
            // Uses the same user fields as StartLogger, preceded by the save switch written by its
            // enum name.
            string command = string.Format("LOGGer:STOP {0}, {1}, {2}, {3}",
                isSave, fileInfo.UserConfig.RecordFileName, fileInfo.UserConfig.OperatorName, fileInfo.UserConfig.Remarks);
            iResult result = base.Execute(new iPolicy(100, 10, 1), command);
            return new iResponse(new List<iResult> { result });
        }

        /// <summary>
        /// 判断是否为DPCEXDataLoggerDevice
        /// </summary>
        /// <returns>返回值为是否为此类</returns>
        public override bool IsExist()
        {
            // Both identification queries are sent before either result is checked.
            iResponse<Tuple<string, iVersion>> versionResult = GetDeviceIDN();
            iResponse<CategoryEnum> modelResult = GetCategory();
            // If either query fails the device counts as absent. Otherwise the IDN version prefix
            // and the reported category decide through isDPCEXData.
            if (versionResult.IsCorrect && modelResult.IsCorrect)
            {
                string str1 = versionResult.Result.Item2.Prefix;
                CategoryEnum c = modelResult.Result;
                bool istype = isDPCEXData(str1, c);
                return istype ? true : false;
            }
            return false;
        }

        /// <summary>
        /// 获得开关模块当前状态
        /// </summary>
        /// <returns>返回使用该函数的响应结果有：返回是打开状态OPEN还是关闭状态CLOSE，是否合格，错误记录(包含错误码与文本)</returns>
        public override iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            // Uses the unfiltered value query and scans the whole measurement list for the Switch
            // record.
            string command = "MEASure:VALUe?";
            AnalyseReturnValueHandler<OpenCloseState> handle = (string[] returnValue, out OpenCloseState result) =>
            {
                result = OpenCloseState.UnKnown;
                if (returnValue == null || returnValue.Length < 1)
                    return false;
                string[] channels = returnValue[0].Split(';');
                foreach (string channel in channels)
                {
                    string[] values = channel.Split(',');
                    if ((ChannelType)Enum.Parse(typeof(ChannelType), values[0]) == ChannelType.Switch)
                    {
                        // Only the exact text "1" means Open. Any other value, such as "0" or
                        // "1.0", gives Close.
                        result = values[1].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                        return true;
                    }
                }
                // If the list has no Switch record, the result stays UnKnown and the handler
                // reports failure.
                return false;
            };
            return OnExecute(handle, command);
        }

        /// <summary>
        /// 判断是可与该函数对象交换数据 返回为是否为我们需要与之交换数据对象
        /// </summary>
        /// <param name="versionPrefix">解析获取的型号头String 例如：DPC-EX</param>
        /// <param name="model">解析获取的枚举种类 例如：CategoryEnum.DataLogger</param>
        public bool isDPCEXData(string versionPrefix, CategoryEnum model)
        {
            // The prefix test is case-insensitive substring matching, so "ptr-ex 2" matches, but
            // the category must also be DataLogger. A null prefix throws NullReferenceException.
            if ((versionPrefix.ToUpper().Contains("DPC-EX") || versionPrefix.ToUpper().Contains("PTR-EX")) && model == CategoryEnum.DataLogger)
            {
                return true;
            }
            return false;
        }
        #endregion

        #region 解析
        /// <summary>
        /// 解析压力单位查询的返回值
        /// </summary>
        internal static bool SprocessPressureUnitHandle(string[] returnValue, out Unit result)
        {
            // The result starts as Unit.unknown, so every false return still leaves a defined
            // unit.
            result = Unit.unknown;
            if (!String.IsNullOrWhiteSpace(returnValue[0]))
            {
                string[] values = returnValue[0].Split(',');
                // At least two fields are needed because the unit code is the second one; for
                // example "x,n" parses code n and ignores the first field.
                if (values.Length < 2)
                    return false;
                int unitCode = DataConverter.ICStringToInt32(values[1]);
                result = Unit.Parse(unitCode);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Stores one measurement record into the field of result chosen by result.ChannelType,
        /// which the caller must set first. values is the record split on ',', with the value at
        /// index 1 and the unit code at index 2. Fields of other channel types are left untouched,
        /// which lets GetMeasureValue collect several channels in one struct.
        /// </summary>
        private void ConvertChannelValue(ref MeasureStruct result, List<string> values)
        {
            switch (result.ChannelType)
            {
                // All electrical and signal channels, including Switch and HART, share
                // Electricity, so when a reply holds more than one of them the last one wins.
                case ChannelType.V:
                case ChannelType.mV:
                case ChannelType.mA:
                case ChannelType.Hz:
                case ChannelType.Pulse:
                case ChannelType.Switch:
                case ChannelType.HART:
                    {
                        result.Electricity = new PhysicalQuantity(
                            values[1].ICStringToDouble(),
                            Unit.Parse(values[2].ICStringToInt32()));
                        break;
                    }
                case ChannelType.TC:
                    {
                        // A new TCMeasureResult is created for every TC record, replacing any
                        // earlier one with a fresh object that holds only ValueAndUnit.
                        result.TCMeasureResult = new TCMeasureResult();
                        result.TCMeasureResult.ValueAndUnit = new Temperature(values[1].ICStringToDouble(),
                                                                Unit.Parse(values[2].ICStringToInt32()));
                        break;
                    }
                case ChannelType.RTD:
                    {
                        // Likewise, each RTD record gets a fresh RTDMeasureResult holding only
                        // TempValueAndUnit.
                        result.RTDMeasureResult = new RTDMeasureResult();
                        result.RTDMeasureResult.TempValueAndUnit = new Temperature(values[1].ICStringToDouble(),
                                                                Unit.Parse(values[2].ICStringToInt32()));
                        break;
                    }
                // EPMA and EPMB go to separate pressure fields, so both survive in one reply.
                case ChannelType.EPMA:
                    {
                        result.PressureValueA = new Pressure(
                            values[1].ICStringToDouble(),
                            Unit.Parse(values[2].ICStringToInt32()));
                        break;
                    }
                case ChannelType.EPMB:
                    {
                        result.PressureValueB = new Pressure(
                            values[1].ICStringToDouble(),
                            Unit.Parse(values[2].ICStringToInt32()));
                        break;
                    }
                // DPM values are stored as a Pressure in DifferencePressure.
                case ChannelType.DPM:
                    {
                        result.DifferencePressure = new Pressure(
                            values[1].ICStringToDouble(),
                            Unit.Parse(values[2].ICStringToInt32()));
                        break;
                    }
                case ChannelType.IPM:
                    {
                        result.PressureValueI = new Pressure(values[1].ICStringToDouble(),
                                                            Unit.Parse(values[2].ICStringToInt32()));
                        break;
                    }
                // An ATM record carries two pairs, pressure at indices 1 and 2 and temperature at
                // 3 and 4, so it must have at least five fields or indexing throws.
                case ChannelType.ATM:
                    {
                        result.AtmosphereValue = new Pressure(values[1].ICStringToDouble(),
                                                             Unit.Parse(values[2].ICStringToInt32()));
                        result.AtmTemperature = new Temperature(values[3].ICStringToDouble(),
                                                                Unit.Parse(values[4].ICStringToInt32()));
                        break;
                    }
                // DRTD_CH1 and DRTD_CH2 fill their own Temperature fields, separate from the
                // RTDMeasureResult used by the RTD channel.
                case ChannelType.DRTD_CH1:
                    {
                        result.TemperatureRTD1 = new Temperature(values[1].ICStringToDouble(),
                                                                Unit.Parse(values[2].ICStringToInt32()));
                        break;
                    }
                case ChannelType.DRTD_CH2:
                    {
                        result.TemperatureRTD2 = new Temperature(values[1].ICStringToDouble(),
                                                                Unit.Parse(values[2].ICStringToInt32()));
                        break;
                    }
                // Unknown and any unlisted channel type leave result unchanged except for the
                // ChannelType set by the caller.
                case ChannelType.Unknown:
                default:
                    break;
            }
        }
        #endregion
    }
}
