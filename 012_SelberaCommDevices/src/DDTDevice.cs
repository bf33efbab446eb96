/*
 * Drives a DDT measuring instrument over a text command protocol, with the transport and command
 * execution inherited from DPC2Base. Each public method builds a command string, usually
 * "MEASure:..." with a channel argument. Setting commands go to OnExecuteCheckError. Queries go to
 * OnExecute with a parser lambda that reads returnValue[0], splits it on ';' between entries and
 * ',' between fields, fills a typed result and returns false when the reply is unusable. Unit
 * fields arrive as integer ids that Unit.Parse turns into Unit objects. The static VID and PID
 * feed the USB device search, and IsExist checks the connected device by its version string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.HartProtocal;
using Selbera.Comm.Data.Common;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Devices.DPC2;
using Selbera.Domain.Thermology;
using Selbera.Domain.Mechanics;
using Selbera.Domain;
using Selbera.IO.USB;
using CJCType = Selbera.Comm.Devices.DPC2.CJCType;


namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Holds no instance fields of its own; every call runs over the DPC2Base connection chosen by
    /// the constructor. The only state the class adds is the static VID/PID pair, which every
    /// instance shares.
    /// </summary>
    [Serializable]
    public class DDTDevice : DPC2Base
    {
        #region Construct

        /// <summary>
        /// The constructors only choose the transport (network address and port, USB by vid, pid
        /// and location, serial port, prepared settings, or an existing ICommClient) and pass their
        /// arguments to DPC2Base unchanged.
        /// </summary>
        public DDTDevice(System.Net.IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented) { }

        public DDTDevice(System.Net.IPAddress ipAddress, int port)
            : base(ipAddress, port) { }

        /// <summary>
        /// These vid and pid arguments go straight to DPC2Base and are independent of the static
        /// VID and PID below, which only GetAllOnlineUSBDevices reads.
        /// </summary>
        public DDTDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location) { }

        /// <summary>
        /// The full serial framing is given here; the single-argument overload below leaves baud
        /// rate, data bits, stop bits and parity to DPC2Base.
        /// </summary>
        public DDTDevice(string serialPortName, int baudrate, int databits, System.IO.Ports.StopBits stopBits, System.IO.Ports.Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity) { }

        public DDTDevice(string serialPortName)
            : base(serialPortName) { }

        /// <summary>
        /// CommSettings carries the transport choice in one object instead of separate arguments.
        /// </summary>
        public DDTDevice(CommSettings settings)
            : base(settings) { }

        public DDTDevice(ICommClient commInstance)
            : base(commInstance) { }

        #endregion

        /// <summary>
        /// Sends the base GetVersion query. An incorrect response gives false without looking at
        /// the text; a correct one is judged by IsDDT. Because IsDDT is virtual, a derived class
        /// changes what IsExist accepts by overriding it.
        /// </summary>
        public override bool IsExist()
        {
            var response = base.GetVersion();
            if (response.IsCorrect)
            {
                // Example: a version reply "ddt-01" gives true through the case-insensitive test
                // in IsDDT; "ABC-01" gives false.
                if (IsDDT(response.Result))
                {
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }

        #region Measure

        /// <summary>
        /// Default USB vendor id used by GetAllOnlineUSBDevices. It is static, so one value is
        /// shared by all DDTDevice instances in the process.
        /// </summary>
        static int _vid = 0x2e19;
        /// <summary>
        /// Setting VID redirects every later GetAllOnlineUSBDevices call in the process. Instances
        /// already built from explicit vid/pid arguments are not affected.
        /// </summary>
        public static int VID
        {
            get
            {
                return _vid;
            }
            set
            {
                _vid = value;
            }
        }

        /// <summary>
        /// Default USB product id, paired with _vid in the device search. It is shared process-wide
        /// in the same way.
        /// </summary>
        static int _pid = 0x011a; //PID
        /// <summary>
        /// Like VID, a change here applies to every later search and to no existing connection.
        /// </summary>
        public static int PID
        {
            get
            {
                return _pid;
            }
            set
            {
                _pid = value;
            }
        }

        /// <summary>
        /// Starts from an empty list and lets USBDevice.Find fill it through the ref parameter with
        /// devices matching the current _vid and _pid. The caller gets back whatever list Find
        /// leaves in that variable.
        /// </summary>
        public static List<DeviceProperties> GetAllOnlineUSBDevices()
        {
            List<DeviceProperties> deviceProperties = new List<DeviceProperties>();
            USBDevice.Find(_vid, _pid, ref deviceProperties);
            return deviceProperties;
        }

        /// <summary>
        /// Upper-cases the version text and looks for "DDT" anywhere inside it, not only at the
        /// start. So "xddt2" matches as well as "DDT-1".
        /// </summary>
        public virtual bool IsDDT(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("DDT"))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Get all channel measure data
        /// </summary>
        /// <returns></returns>
        public iResponse<ChannelData[]> GetAllChannelData()
        {
            // The reply carries one entry per channel, each holding a channel name, test item,
            // value and unit id.
            string command = "MEASure:VALUE?";
            // The lambda receives the reply lines and returns true once an array has been built,
            // even if some of its slots stayed null.
            return OnExecute<ChannelData[]>((string[] returnValue, out ChannelData[] result) =>
            {

                // Dropping the final character removes the closing ';' so the split yields no
                // empty trailing entry. For example, "<ch>,<item>,1.5,7;<ch>,<item>,2.0,7;" gives
                // two entries.
                string[] objs = returnValue[0].Remove(returnValue[0].Length - 1, 1).Split(';');
                // The array length equals the entry count, including entries that turn out too
                // short to parse.
                int count = objs.Length;
                result = new ChannelData[count];
                for (int i = 0; i < count; i++)
                {
                    string[] datas = objs[i].Split(',');
                    // Entries with three or fewer fields leave their slot null, so callers must
                    // handle null elements in the returned array.
                    if (datas.Length > 3)
                    {
                        result[i] = new ChannelData();
                        // Enum.Parse throws when the first field names no DDTChannelName member,
                        // which aborts the whole parse instead of skipping that entry.
                        result[i].ChannelName = (DDTChannelName)Enum.Parse(typeof(DDTChannelName), datas[0]);
                        result[i].TestItem = datas[1];
                        double vd;
                        // A value that does not parse becomes NaN rather than failing. The unit id
                        // uses Int32.Parse, which throws on non-integer text.
                        result[i].MeasureValue = double.TryParse(datas[2], out vd) ? vd : double.NaN;
                        result[i].Unit = Unit.Parse(Int32.Parse(datas[3]));
                    }
                }
                return true;
            }, command);
        }


        /// <summary>
        /// Change Measure Function to Measures_TC
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public iResponse ChangeToMeasure_TC(DDTChannelName channelName, TCConfig config)
        {
            // Both commands go out in one OnExecuteCheckError call, in this order: first the
            // channel's function is switched to TC, then the TC configuration follows.
            var cmd1 = string.Format("MEASure:FUNCtion {0},TC", channelName);
            // All six fields are always sent, including CJCValue when CJCType is not Fixed, unlike
            // SetMeasureTCConfig, which varies its argument count. CJCType is sent as its integer
            // code and the unit as Unit.Value.
            var cmd2 = string.Format("MEASure:TCConfig {0},{1},{2},{3},{4},{5}", channelName, config.TCSensorType, config.TCUnit.Value, config.Resolution, (int)config.CJCType, config.CJCValue);
            return OnExecuteCheckError(cmd1, cmd2);
        }


        /// <summary>
        /// Change Measure Function to Measures_RTD
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public iResponse ChangeToMeasure_RTD(DDTChannelName channelName, RTDConfig config)
        {
            // Follows the same two-command pattern as ChangeToMeasure_TC.
            var cmd1 = string.Format("MEASure:FUNCtion {0},RTD", channelName);
            // The RTD sensor type is sent in its Converter() form, the same text that
            // RTDSensorTypeHelper.Converter maps back in GetMeasureRTDConfig.
            var cmd2 = string.Format("MEASure:RTDConfig {0},{1},{2},{3}", channelName, config.RTDSensorType.Converter(), config.RTDUnit.Value, config.Resolution);
            return OnExecuteCheckError(cmd1, cmd2);
        }



        /// <summary>
        /// Measure Function : RTD or SPRT
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<RTDValue> GetRTDMeasureValue(DDTChannelName channelName)
        {
            // Single-channel query; channelName is formatted by its enum name, unlike the commands
            // further down that use DDTChannelNameHelper.ChannelNameConvert.
            string command = string.Format("MEASure:VALUE? {0}", channelName);

            return OnExecute<RTDValue>((string[] returnValue, out RTDValue result) =>
            {
                // result is assigned before any check, so a failed parse still hands back a
                // default RTDValue rather than null.
                result = new RTDValue();

                // An empty first reply line fails the parse.
                if (string.IsNullOrEmpty(returnValue[0])) return false;

                string[] datas = returnValue[0].Split(',');
                // Five fields carry item, temperature, temperature unit, resistance and resistance
                // unit. Three fields carry the item and the resistance pair only. Any other count
                // fails.
                if (datas.Length != 5 && datas.Length != 3) return false;

                // Absent fields stay as empty strings, so in the three-field case the temperature
                // conversions below fail and Temperature and Unit keep RTDValue's defaults.
                string tempValue = string.Empty, tempUnit = string.Empty, ohmValue = string.Empty, ohmUnit = string.Empty;

                if (datas.Length == 5)
                {
                    tempValue = datas[1];
                    tempUnit = datas[2];
                    ohmValue = datas[3];
                    ohmUnit = datas[4];
                }
                else if (datas.Length == 3)
                {
                    ohmValue = datas[1];
                    ohmUnit = datas[2];
                }

                double v;
                // Each property is set only if its own field converts, so one bad field leaves
                // that property at its default while the parse still reports success.
                if (iAnalyzer.ICStringToDouble(tempValue, out v)) result.Temperature = v;

                // Unit ids are converted as doubles and then truncated to int: "7" gives 7.0 and
                // then Unit.Parse(7).
                if (iAnalyzer.ICStringToDouble(tempUnit, out v)) result.Unit = Unit.Parse((int)v);

                if (iAnalyzer.ICStringToDouble(ohmValue, out v)) result.ElectricValue = v;

                if (iAnalyzer.ICStringToDouble(ohmUnit, out v)) result.ElectricUnit = Unit.Parse((int)v);

                return true;
            }, command);
        }

        /// <summary>
        /// Measure Function : TC
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<TCValue> GetTCMeasureValue(DDTChannelName channelName)
        {
            // Sends the same command text as GetRTDMeasureValue; only the expected reply layout
            // differs.
            string command = string.Format("MEASure:VALUE? {0}", channelName);
            return OnExecute<TCValue>((string[] returnValue, out TCValue result) =>
            {
                // result is created before validation so that a failure still returns an object.
                result = new TCValue();

                if (string.IsNullOrEmpty(returnValue[0])) return false;

                string[] datas = returnValue[0].Split(',');
                // Exactly seven fields are required: item, temperature, unit, electric value,
                // unit, cold-junction value, unit. Field 0 is not read.
                if (datas.Length != 7) return false;

                double v;
                if (iAnalyzer.ICStringToDouble(datas[1], out v)) result.Temperature = v;
                // Unit fields here use Int32.Parse, so, unlike GetRTDMeasureValue, a non-integer
                // unit id throws instead of being skipped.
                result.Unit = Unit.Parse(Int32.Parse(datas[2]));

                if (iAnalyzer.ICStringToDouble(datas[3], out v)) result.ElectricValue = v;
                result.ElectricUnit = Unit.Parse(Int32.Parse(datas[4]));

                if (iAnalyzer.ICStringToDouble(datas[5], out v)) result.CJCValue = v;
                result.CJCUnit = Unit.Parse(Int32.Parse(datas[6]));
                return true;
            }, command);
        }

        /// <summary>
        /// Get ALL 2 CHANNEL MEASURE DATA
        /// </summary>
        /// <returns></returns>
        public iResponse<ChannelValue[]> GetAllChannelsData()
        {
            // Reads the ALL reply but keeps only its first two entries, one per slot of the result
            // array.
            string command = "MEASure:VALUE? ALL";
            return OnExecute<ChannelValue[]>((string[] returnValue, out ChannelValue[] results) =>
            {
                var items = returnValue[0].Split(';');
                // The array always has exactly two slots. A slot stays null when its entry is
                // neither TC nor RTD or has the wrong field count.
                results = new ChannelValue[2];
                for (int i = 0; i < 2; ++i)
                {
                    // Indexing items[i] expects the reply to hold at least two ';'-separated
                    // entries; any entries after the second are ignored.
                    var item = items[i];
                    var data = item.Split(',');

                    //TC
                    if (MeasureItemHelper.IsTC(data[0]))
                    {
                        // MeasureItemHelper classifies the entry by its first field, and TC is
                        // tested before RTD; IsTC tags the result with IsTC = true.
                        var result = new ChannelValue();
                        result.IsTC = true;

                        // continue leaves results[i] null and moves on to the next slot.
                        if (data.Length != 7) continue;
                        // ChannelNo comes from the item name via MeasureItemHelper.GetChannelNo,
                        // not from the loop index, so slot order and channel number may differ.
                        result.ChannelNo = MeasureItemHelper.GetChannelNo(data[0]);

                        double v;
                        if (iAnalyzer.ICStringToDouble(data[1], out v))
                            result.Temperature = v;
                        result.Unit = Unit.Parse(Int32.Parse(data[2]));

                        if (iAnalyzer.ICStringToDouble(data[3], out v))
                            result.ElectricValue = v;
                        result.ElectricUnit = Unit.Parse(Int32.Parse(data[4]));

                        if (iAnalyzer.ICStringToDouble(data[5], out v))
                            result.CJCValue = v;
                        result.CJCUnit = Unit.Parse(Int32.Parse(data[6]));
                        results[i] = result;
                    }
                    //RTD
                    else if (MeasureItemHelper.IsRTD(data[0]))
                    {
                        // RTD entries are marked IsTC = false and use the same 5- or 3-field
                        // layouts as GetRTDMeasureValue.
                        var result = new ChannelValue();
                        result.IsTC = false;

                        if (data.Length != 5 && data.Length != 3) continue;

                        string tempValue = string.Empty, tempUnit = string.Empty, ohmValue = string.Empty, ohmUnit = string.Empty;
                        if (data.Length == 5)
                        {
                            tempValue = data[1];
                            tempUnit = data[2];
                            ohmValue = data[3];
                            ohmUnit = data[4];
                        }
                        else if (data.Length == 3)
                        {
                            ohmValue = data[1];
                            ohmUnit = data[2];
                        }

                        // As in the TC branch, the channel number is derived from the entry's
                        // first field.
                        result.ChannelNo = MeasureItemHelper.GetChannelNo(data[0]);

                        double v;
                        // Each field is applied only if it converts, the same tolerant handling as
                        // GetRTDMeasureValue; unit ids are truncated from double to int.
                        if (iAnalyzer.ICStringToDouble(tempValue, out v))
                            result.Temperature = v;
                        if (iAnalyzer.ICStringToDouble(tempUnit, out v))
                            result.Unit = Unit.Parse((int)v);

                        if (iAnalyzer.ICStringToDouble(ohmValue, out v))
                            result.ElectricValue = v;
                        if (iAnalyzer.ICStringToDouble(ohmUnit, out v))
                            result.ElectricUnit = Unit.Parse((int)v);

                        results[i] = result;
                    }
                }

                // Returns true even when both slots stayed null.
                return true;
            }, command);
        }


        /// <summary>
        /// Get Channel Measure Data(Max 9 channels),include TC and SPRT
        /// </summary>
        /// <returns></returns>
        public iResponse<DDTMeasure> GetMeasureValue()
        {
            // Sends the same ALL query as GetAllChannelsData, but routes each entry by substring
            // of its first field into a named DDTMeasure property. The covered items are the two
            // RTD and two TC channels, the difference temperature, external pressure and humidity,
            // and atmosphere.
            var cmd = "MEASure:VALUE? ALL";
            return OnExecute<DDTMeasure>((string[] returnValue, out DDTMeasure result) =>
            {
                // result is created first, so every path hands back a DDTMeasure whose unmatched
                // properties keep their defaults.
                result = new DDTMeasure();
                if (String.IsNullOrEmpty(returnValue[0]) && returnValue[0].Split(';').Length < 1)
                {
                    return false;
                }
                // Trim(';') strips separators at both ends, so no empty entry is produced before
                // the first or after the last.
                var datas = returnValue[0].Trim(';').Split(';');
                for (int i = 0; i < datas.Length; i++)
                {
                    // Fields are positional: field 0 is the item name, and value and unit-id pairs
                    // follow.
                    var testData = datas[i].Split(',');
                    // The tests run in order with Contains, so an entry is caught by the first
                    // substring it holds. "RTD1" and "RTD2" are checked before "TC1" and "TC2".
                    if (testData[0].Contains("RTD1"))
                    {
                        result.RTDMeasureValueA = new RTDMeasureResult();
                        // The item name is parsed into the RTD result's own DDTMeasureItem field;
                        // on failure TryParse sets it to default(DDTMeasureItem).
                        Enum.TryParse<DDTMeasureItem>(testData[0], out result.RTDMeasureValueA.DDTMeasureItem);
                        // Three fields mean resistance only, and five mean temperature plus
                        // resistance. Other counts leave only the item set.
                        if (testData.Length == 3)
                        {
                            result.RTDMeasureValueA.OhmValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])).Symbol);
                            // Channel A always becomes RTDMeasureResult when its entry is used.
                            result.RTDMeasureResult = result.RTDMeasureValueA;
                        }
                        else if (testData.Length == 5)
                        {
                            double returnV = 0.0;
                            // The five-field branch is taken only when field 1 parses as a double.
                            // Otherwise the new RTDMeasureValueA keeps just its item, and
                            // RTDMeasureResult is not pointed at it.
                            bool isOK = double.TryParse(testData[1], out returnV);
                            if (isOK)
                            {
                                result.RTDMeasureValueA.TempValueAndUnit = new Temperature(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])));
                                result.RTDMeasureValueA.OhmValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[3]), Unit.Parse(DataConverter.ICStringToInt32(testData[4])).Symbol);
                                result.RTDMeasureResult = result.RTDMeasureValueA;
                            }
                        }
                    }
                    else if (testData[0].Contains("RTD2"))
                    {
                        // Channel B has its own slot, filled the same way as channel A.
                        result.RTDMeasureValueB = new RTDMeasureResult();
                        Enum.TryParse<DDTMeasureItem>(testData[0], out result.RTDMeasureValueB.DDTMeasureItem);
                        if (testData.Length == 3)
                        {
                            result.RTDMeasureValueB.OhmValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])).Symbol);
                            // Channel B is the fallback: it becomes RTDMeasureResult only while
                            // the current one has item Unknown. Because channel A always
                            // overwrites, A wins whichever order the two entries arrive in.
                            if (result.RTDMeasureResult.DDTMeasureItem == DDTMeasureItem.Unknown)
                            {
                                result.RTDMeasureResult = result.RTDMeasureValueB;
                            }
                        }
                        else if (testData.Length == 5)
                        {
                            double returnV = 0.0;
                            bool isOK = double.TryParse(testData[1], out returnV);
                            if (isOK)
                            {
                                result.RTDMeasureValueB.TempValueAndUnit = new Temperature(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])));
                                result.RTDMeasureValueB.OhmValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[3]), Unit.Parse(DataConverter.ICStringToInt32(testData[4])).Symbol);
                                if (result.RTDMeasureResult.DDTMeasureItem == DDTMeasureItem.Unknown)
                                {
                                    result.RTDMeasureResult = result.RTDMeasureValueB;
                                }
                            }
                        }
                    }
                    else if (testData[0].Contains("TC1"))
                    {
                        // TC channel A: three fields give only the Mv pair, and seven give the
                        // temperature, Mv and cold-junction pairs in that order.
                        result.TCMeasureValueA = new TCMeasureResult();
                        Enum.TryParse<DDTMeasureItem>(testData[0], out result.TCMeasureValueA.DDTMeasureItem);
                        if (testData.Length == 3)
                        {
                            // Like RTD channel A, a usable TC channel A entry always becomes
                            // TCMeasureResult.
                            result.TCMeasureValueA.MvValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])).Symbol);
                            result.TCMeasureResult = result.TCMeasureValueA;
                        }
                        else if (testData.Length == 7)
                        {
                            double returnV = 0.0;
                            // The seven-field branch is used only when field 1 parses as a double;
                            // otherwise just the item is kept.
                            bool isOK = double.TryParse(testData[1], out returnV);
                            if (isOK)
                            {
                                result.TCMeasureValueA.ValueAndUnit = new Temperature(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])));
                                result.TCMeasureValueA.MvValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[3]), Unit.Parse(DataConverter.ICStringToInt32(testData[4])).Symbol);
                                result.TCMeasureValueA.CJCValueAndUnit = new Temperature(DataConverter.ICStringToDouble(testData[5]), Unit.Parse(DataConverter.ICStringToInt32(testData[6])));
                                result.TCMeasureResult = result.TCMeasureValueA;
                            }
                        }
                    }
                    else if (testData[0].Contains("TC2"))
                    {
                        // TC channel B mirrors channel A but never displaces it.
                        result.TCMeasureValueB = new TCMeasureResult();
                        Enum.TryParse<DDTMeasureItem>(testData[0], out result.TCMeasureValueB.DDTMeasureItem);

                        if (testData.Length == 3)
                        {
                            result.TCMeasureValueB.MvValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])).Symbol);
                            // Channel B fills TCMeasureResult only while that result's item is
                            // still Unknown.
                            if (result.TCMeasureResult.DDTMeasureItem == DDTMeasureItem.Unknown)
                            {
                                result.TCMeasureResult = result.TCMeasureValueB;
                            }
                        }
                        else if (testData.Length == 7)
                        {
                            double returnV = 0.0;
                            bool isOK = double.TryParse(testData[1], out returnV);
                            if (isOK)
                            {
                                result.TCMeasureValueB.ValueAndUnit = new Temperature(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])));
                                result.TCMeasureValueB.MvValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[3]), Unit.Parse(DataConverter.ICStringToInt32(testData[4])).Symbol);
                                result.TCMeasureValueB.CJCValueAndUnit = new Temperature(DataConverter.ICStringToDouble(testData[5]), Unit.Parse(DataConverter.ICStringToInt32(testData[6])));
                                if (result.TCMeasureResult.DDTMeasureItem == DDTMeasureItem.Unknown)
                                {
                                    result.TCMeasureResult = result.TCMeasureValueB;
                                }
                            }
                        }
                    }
                    else if (testData[0].Contains("TM_Diff"))
                    {
                        // Difference temperature: field 1 is the value and field 2 the unit id.
                        result.DifferenceTemperature = new Temperature(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])));
                    }
                    else if (testData[0].Contains("PM_ExtA"))
                    {
                        // External pressure A and B each carry one value and unit-id pair in
                        // fields 1 and 2.
                        result.PressureValueA = new Pressure(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])));
                    }
                    else if (testData[0].Contains("PM_ExtB"))
                    {
                        result.PressureValueB = new Pressure(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])));
                    }
                    else if (testData[0].Contains("HM_ExtA"))
                    {
                        // Humidity unit ids 1681 and 1243 are rewritten to 1375 before Unit.Parse,
                        // so all three ids yield the same Unit; other ids pass through unchanged.
                        int unitId = DataConverter.ICStringToInt32(testData[2]);
                        if (unitId == 1681 || unitId == 1243)
                        { unitId = 1375; }
                        result.HumidityA = new Humidity(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(unitId));
                    }
                    else if (testData[0].Contains("HM_ExtB"))
                    {
                        // Same unit-id rewrite as for humidity A.
                        int unitId = DataConverter.ICStringToInt32(testData[2]);
                        if (unitId == 1681 || unitId == 1243)
                        { unitId = 1375; }
                        result.HumidityB = new Humidity(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(unitId));
                    }
                    else if (testData[0].Contains("PM_ATM"))
                    {
                        // The atmosphere entry carries two pairs: pressure in fields 1-2 and
                        // temperature in fields 3-4.
                        result.AtmosphereValue = new Pressure(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])));
                        result.AtmTemperature = new Temperature(DataConverter.ICStringToDouble(testData[3]), Unit.Parse(DataConverter.ICStringToInt32(testData[4])));
                    }
                }
                // Entries matching none of the substrings are skipped, and the parse reports
                // success once past the guard.
                return true;
            }, cmd);
        }


        /// <summary>
        /// Get the measure function of the channels
        /// </summary>
        /// <returns></returns>
        public iResponse<List<DDTMeasureItem>> GetMeasureFunction()
        {
            // The reply lists one measure item per channel, separated by ';'.
            var cmd = "MEASure:FUNCtion?";

            return OnExecute<List<DDTMeasureItem>>((string[] returnValue, out List<DDTMeasureItem> result) =>
            {
                // The list is created before any check, so callers get an empty list rather than
                // null on failure.
                result = new List<DDTMeasureItem>();
                if (String.IsNullOrEmpty(returnValue[0]) || returnValue[0].Split(';').Length < 1)
                {
                    return false;
                }
                else
                {
                    var datas = returnValue[0].Split(';');
                    for (int i = 0; i < datas.Length; i++)
                    {
                        // Each token must be a DDTMeasureItem name or numeral, or Enum.Parse
                        // throws. The list order follows the reply order.
                        result.Add((DDTMeasureItem)Enum.Parse(typeof(DDTMeasureItem), datas[i]));
                    }

                    return true;
                }
            }, cmd);
        }

        /// <summary>
        /// Set TC or RTD measure function according to measureItem
        /// </summary>
        /// <param name="measureItem"></param>
        /// <returns></returns>
        public iResponse SetMeasureFunction(DDTMeasureItem measureItem)
        {
            // Only the four TC/RTD items on channels 1 and 2 add arguments. Any other item sends
            // the bare command with no channel or function.
            string cmd = "MEASure:FUNCtion ";

            if (measureItem == DDTMeasureItem.TM_TC1)
            {
                // Combined with the trailing space in the base string, the text becomes
                // "MEASure:FUNCtion  CH1,TC", with two spaces.
                cmd += " CH1,TC";
            }
            else if (measureItem == DDTMeasureItem.TM_TC2)
            {
                cmd += " CH2,TC";
            }
            else if (measureItem == DDTMeasureItem.TM_RTD1)
            {
                cmd += " CH1,RTD";
            }
            else if (measureItem == DDTMeasureItem.TM_RTD2)
            {
                cmd += " CH2,RTD";
            }
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// Get TC Config
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<TCConfig> GetMeasureTCConfig(DDTChannelName channelName)
        {
            // Reply fields, in order: sensor type name, unit id, resolution, CJC type, and the CJC
            // value when the type is fixed.
            string cmd = string.Format("MEASure:TCCOnfig? {0}", channelName);

            return OnExecute<TCConfig>((string[] returnValue, out TCConfig result) =>
            {
                // result starts as a new TCConfig, so fields not in the reply keep their TCConfig
                // defaults.
                result = new TCConfig();
                if (String.IsNullOrEmpty(returnValue[0]) && returnValue[0].Split(',').Length < 1)
                {
                    return false;
                }
                else
                {
                    var datas = returnValue[0].Split(new char[] { ',' });

                    TCSensorType tcsensorType = TCSensorType.Unknown;
                    // A sensor type that fails TryParse becomes default(TCSensorType) through the
                    // out parameter, which may not be Unknown.
                    Enum.TryParse<TCSensorType>(datas[0], out tcsensorType);
                    result.TCSensorType = tcsensorType;

                    // Resolution is read as an integer from field 2.
                    result.TCUnit = Unit.Parse(DataConverter.ICStringToInt32(datas[1]));
                    result.Resolution = DataConverter.ICStringToInt32(datas[2]);

                    CJCType cjcType = CJCType.Inner;
                    // This TryParse overload is case-sensitive and accepts member names or
                    // numerals. After it fails, "Auto" and "Ext" are matched in any case by hand,
                    // with "Auto" mapped to Inner. Any other text fails the whole parse.
                    if (!Enum.TryParse<CJCType>(datas[3], out cjcType))
                    {
                        if (datas[3].Equals("Auto", StringComparison.OrdinalIgnoreCase))
                        {
                            cjcType = CJCType.Inner;
                        }
                        else if (datas[3].Equals("Ext", StringComparison.OrdinalIgnoreCase))
                        {
                            cjcType = CJCType.Ext;
                        }
                        else
                        {
                            return false;
                        }
                    }

                    result.CJCType = cjcType;
                    // The fifth field is read only for Fixed; for other types CJCValue keeps
                    // TCConfig's default.
                    if (result.CJCType == CJCType.Fixed)
                    {
                        result.CJCValue = DataConverter.ICStringToDouble(datas[4]);
                    }

                    return true;
                }
            }, cmd);
        }

        /// <summary>
        /// Set TC config according to ChannelName
        /// </summary>
        /// <param name="channelName">channel name</param>
        /// <param name="sensorType">TC sensor type</param>
        /// <param name="unit">Sensor measurement unit</param>
        /// <param name="resolution">Measures the resolution of the sensor</param>
        /// <param name="cjcType">The type of cold junction compensation sensor</param>
        /// <param name="cjcValue">Cold end of the temperature value</param>
        /// <returns></returns>
        public iResponse SetMeasureTCConfig(DDTChannelName channelName, TCSensorType sensorType, Unit unit, Int32 resolution,
                                     CJCType cjcType = CJCType.Inner, double cjcValue = double.NaN)
        {
            // The argument count depends on cjcType. Inner adds its integer code (five fields),
            // and Fixed adds the code plus cjcValue (six fields). Any other type sends this
            // four-field form with no CJC data.
            string cmd = string.Format("MEASure:TCCOnfig {0},{1},{2},{3}", channelName, sensorType, unit.Value, resolution);
            if (cjcType == CJCType.Inner)
            {
                cmd = string.Format("MEASure:TCCOnfig {0},{1},{2},{3},{4}", channelName, sensorType, unit.Value, resolution, (int)cjcType);
            }
            else if (cjcType == CJCType.Fixed)
            {
                // The Fixed form has a space after the fifth comma. If cjcValue is left at its NaN
                // default, string.Format writes "NaN" into the command.
                cmd = string.Format("MEASure:TCCOnfig {0},{1},{2},{3},{4}, {5}", channelName, sensorType, unit.Value, resolution, (int)cjcType, cjcValue);
            }
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// Get RTD Config
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<RTDConfig> GetMeasureRTDConfig(DDTChannelName channelName)
        {
            // Reply fields: sensor type in Converter text form, unit id and resolution. Any fields
            // after the third are ignored.
            string cmd = string.Format("MEASure:RTDCOnfig? {0}", channelName);
            return OnExecute<RTDConfig>((string[] returnValue, out RTDConfig result) =>
            {
                result = new RTDConfig();
                if (String.IsNullOrEmpty(returnValue[0]) && returnValue[0].Split(',').Length < 1)
                {
                    return false;
                }
                else
                {
                    var datas = returnValue[0].Split(new char[] { ',' });
                    // RTDSensorTypeHelper.Converter is the inverse of the Converter() extension
                    // used by the setters.
                    result.RTDSensorType = RTDSensorTypeHelper.Converter(datas[0]);
                    result.RTDUnit = Unit.Parse(DataConverter.ICStringToInt32(datas[1]));
                    result.Resolution = DataConverter.ICStringToInt32(datas[2]);
                    return true;
                }
            }, cmd);
        }

        /// <summary>
        /// Set RTD Config
        /// </summary>
        /// <param name="channelName">Channel name</param>
        /// <param name="sensorType">RTD sensor type</param>
        /// <param name="unit">Sensor measurement unit</param>
        /// <param name="resolution">Sensor resolution</param>
        /// <returns></returns>
        public iResponse SetMeasureRTDConfig(DDTChannelName channelName, RTDSensorType sensorType, Unit unit, Int32 resolution)
        {
            // The sensor type is sent in Converter() text form, matching what GetMeasureRTDConfig
            // reads back.
            string cmd = string.Format("MEASure:RTDCOnfig {0},{1},{2},{3}", channelName, sensorType.Converter(), unit.Value, resolution);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// Zero corrected temperature
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse SetMeasureZero(DDTChannelName channelName)
        {
            // The channel argument here comes from DDTChannelNameHelper.ChannelNameConvert rather
            // than the enum name used by the TC/RTD commands above. The filter, min/max and
            // pressure commands below use the same converter.
            string cmd = "MEASure:ZERO " + DDTChannelNameHelper.ChannelNameConvert(channelName);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// Cold set zero
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse SetMeasureCZero(DDTChannelName channelName)
        {
            // Same form as SetMeasureZero with the CZERo keyword.
            string cmd = "MEASure:CZERo " + DDTChannelNameHelper.ChannelNameConvert(channelName);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// Get the state of filter
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetMeasureFilterEnable(DDTChannelName channelName)
        {
            string cmd = "MEASure:FILTer:ENABle? " + DDTChannelNameHelper.ChannelNameConvert(channelName);

            return OnExecute<OpenCloseState>((string[] returnValue, out OpenCloseState result) =>
            {
                // UnKnown is the value returned when the reply is empty.
                result = OpenCloseState.UnKnown;
                if (String.IsNullOrEmpty(returnValue[0]))
                {
                    return false;
                }
                else
                {
                    // Only the exact reply "1" counts as Open. Any other non-empty text, such as
                    // "0" or "1 ", is Close.
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
            }, cmd);
        }

        /// <summary>
        /// Set the state of filter
        /// </summary>
        /// <param name="channelName">Channel name</param>
        /// <param name="state">Enable filtering (1 = open, 0 = close)</param>
        /// <returns></returns>
        public iResponse SetMeasureFilterEnable(DDTChannelName channelName, OpenCloseState state)
        {
            // The state is sent as its integer value, and GetMeasureFilterEnable reads it back by
            // comparing against "1".
            string cmd = string.Format("MEASure:FILTer:ENABle {0},{1}", DDTChannelNameHelper.ChannelNameConvert(channelName), (int)state);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// Get the filter parameters
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<FilterConfig> GetMeasureFilter(DDTChannelName channelName)
        {
            // Reply fields: the mode first, then either one coefficient or two counts, depending
            // on the mode.
            string cmd = "MEASure:FILTer? " + DDTChannelNameHelper.ChannelNameConvert(channelName);

            return OnExecute<FilterConfig>((string[] returnValue, out FilterConfig result) =>
            {
                result = new FilterConfig();
                if (String.IsNullOrEmpty(returnValue[0]) || returnValue[0].Split(',').Length < 1)
                {
                    return false;
                }
                else
                {
                    var datas = returnValue[0].Split(',');
                    // The mode field is parsed by name or numeral into result.FilterMode; a failed
                    // parse leaves default(FilterMode).
                    Enum.TryParse<FilterMode>(datas[0], out result.FilterMode);

                    // FIRST_ORDER reads one coefficient from field 1. Every other mode reads the
                    // sample count and extremum count from fields 1 and 2.
                    if (result.FilterMode == FilterMode.FIRST_ORDER)
                    {
                        result.FirstFilterCoefficient = DataConverter.ICStringToDouble(datas[1]);
                    }
                    else
                    {
                        result.SampleQuantity = DataConverter.ICStringToInt32(datas[1]);
                        result.ExtremumQuantity = DataConverter.ICStringToInt32(datas[2]);
                    }

                    return true;
                }
            }, cmd);
        }

        /// <summary>
        /// Set the filter parameters
        /// </summary>
        /// <param name="channelName">Channel name</param>
        /// <param name="mode">Filtering mode (1 = first-order filtering, 2 = mean value filtering)</param>
        /// <param name="officent">When [mode = 1], the desired setting of a first-order filter coefficient, resolution: 0.1. scope:(0,1] When [mode=2], (Sample value) is set to the actual sampling value</param>
        /// <param name="number">When [mode=1], there is no need to set this value; but[mode =2], we need to set number to the number of averages(0,100]. (No more than defined by [officent])</param>
        /// <returns></returns>
        public iResponse SetMeasureFilter(DDTChannelName channelName, FilterMode mode, double officent, Int32 number = 0)
        {
            // officent is always the third field. Only AVERAGE appends number, so for other modes
            // the number argument is not sent.
            string cmd = string.Format("MEASure:FILTer {0},{1},{2}", DDTChannelNameHelper.ChannelNameConvert(channelName), (int)mode, officent);
            if (mode == FilterMode.AVERAGE)
            {
                cmd = string.Format("MEASure:FILTer {0},{1},{2},{3}", DDTChannelNameHelper.ChannelNameConvert(channelName), (int)mode, officent, number);
            }
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// Get the state of MINMax
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetMeasureMinMaxEnable(DDTChannelName channelName)
        {
            string cmd = "MEASure:MINMax:ENABle? " + DDTChannelNameHelper.ChannelNameConvert(channelName);

            // Parsed the same way as the filter enable query: only "1" means Open.
            return OnExecute<OpenCloseState>((string[] returnValue, out OpenCloseState result) =>
            {
                result = OpenCloseState.UnKnown;
                if (String.IsNullOrEmpty(returnValue[0]))
                {
                    return false;
                }
                else
                {
                    result = returnValue[0].Equals("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
            }, cmd);
        }

        /// <summary>
        /// Set the state of MINMax
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetMeasureMinMaxEnable(DDTChannelName channelName, OpenCloseState state)
        {
            // The state is sent as its integer code, as in SetMeasureFilterEnable.
            string cmd = string.Format("MEASure:MINMax:ENABle {0},{1}", DDTChannelNameHelper.ChannelNameConvert(channelName), (int)state);
            return OnExecuteCheckError(cmd);

        }

        /// <summary>
        /// Query Measure range
        /// </summary>
        /// <param name="measureItem">if this param equals DDTMeasureItem.ALL, the device will returns all ranges, otherwise that will returns specified item.</param>
        /// <returns></returns>
        public iResponse<DDTMeasureConfig> GetMeasureRange(DDTMeasureItem measureItem)
        {
            // ALL, or an item whose value is 0, sends the bare query for every range.
            string cmd = "MEASure:RANGe?";
            if (measureItem != DDTMeasureItem.ALL && (int)measureItem != 0)
            {
                // Channel items map to CH1 or CH2 whether TC or RTD, and the external humidity and
                // pressure items map to EMHA, EMHB, EMPA and EMPB. Items outside this switch also
                // send the bare query.
                switch (measureItem)
                {
                    case DDTMeasureItem.TM_RTD1:
                    case DDTMeasureItem.TM_TC1:
                        cmd += " CH1";
                        break;
                    case DDTMeasureItem.TM_RTD2:
                    case DDTMeasureItem.TM_TC2:
                        cmd += " CH2";
                        break;
                    case DDTMeasureItem.HM_ExtA:
                        cmd += " EMHA";
                        break;
                    case DDTMeasureItem.HM_ExtB:
                        cmd += " EMHB";
                        break;
                    case DDTMeasureItem.PM_ExtA:
                        cmd += " EMPA";
                        break;
                    case DDTMeasureItem.PM_ExtB:
                        cmd += " EMPB";
                        break;
                }
            }

            return OnExecute<DDTMeasureConfig>((string[] returnValue, out DDTMeasureConfig result) =>
            {
                result = new DDTMeasureConfig();
                // ATMConfig and both of its range objects are created up front so the parse can
                // write into them. ATMTConfig is not filled here and stays a fresh
                // TemperatureRange.
                result.ATMConfig = new ATMConfig() { ATMPConfig = new PressureRange(), ATMTConfig = new TemperatureRange() };
                if (String.IsNullOrEmpty(returnValue[0]) || returnValue[0].Split(';').Length < 1)
                {
                    return false;
                }
                else
                {
                    // Each ';' entry is checked separately; every entry except the ATM one is left
                    // unread.
                    var datas = returnValue[0].Split(';');
                    foreach (var s in datas)
                    {
                        var ss = s.Split(',');
                        // Only entries containing "ATM" are read: lower bound, upper bound and
                        // unit id from fields 1-3, all parsed as integers. A later ATM entry
                        // overwrites an earlier one.
                        if (s.Contains("ATM"))
                        {
                            result.ATMConfig.ATMPConfig.LowerValue = DataConverter.ICStringToInt32(ss[1]);
                            result.ATMConfig.ATMPConfig.UpperValue = DataConverter.ICStringToInt32(ss[2]);
                            result.ATMConfig.ATMPConfig.Unit = Unit.Parse(DataConverter.ICStringToInt32(ss[3]));

                        }
                    }

                    return true;
                }
            }, cmd);
        }

        /// <summary>
        /// Get the unit of measure pressure
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<Unit> GetMeasurePressureUnit(DDTChannelName channelName)
        {
            // The whole reply line is a single unit id.
            string cmd = "MEASure:PRESsure:UNIT? " + DDTChannelNameHelper.ChannelNameConvert(channelName);
            return OnExecute<Unit>((string[] returnValue, out Unit result) =>
            {
                result = new Unit();
                if (String.IsNullOrEmpty(returnValue[0]))
                {
                    return false;
                }
                else
                {
                    // DataConverter.ICStringToInt32 turns the reply into the id that Unit.Parse
                    // looks up.
                    result = Unit.Parse(DataConverter.ICStringToInt32(returnValue[0]));
                    return true;
                }
            }, cmd);
        }

        /// <summary>
        /// Set the unit of measure pressure
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="unit"></param>
        /// <returns></returns>
        public iResponse SetMeasurePressureUnit(DDTChannelName channelName, Unit unit)
        {
            // The unit is sent as its integer Value, the same id the getter parses back.
            string cmd = string.Format("MEASure:PRESsure:UNIT {0},{1}", DDTChannelNameHelper.ChannelNameConvert(channelName), unit.Value);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// Get the resolution of measure pressure
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<Int32> GetMeasurePressureResolution(DDTChannelName channelName)
        {
            // The reply is one integer resolution.
            string cmd = "MEASure:PRESsure:RESolution? " + DDTChannelNameHelper.ChannelNameConvert(channelName);
            return OnExecute<Int32>((string[] returnValue, out Int32 result) =>
            {
                result = 0;
                if (String.IsNullOrEmpty(returnValue[0]))
                {
                    return false;
                }
                else
                {
                    result = DataConverter.ICStringToInt32(returnValue[0]);
                    return true;
                }
            }, cmd);
        }

        /// <summary>
        /// Set the resolution of measure pressure
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="resolution"></param>
        /// <returns></returns>
        public iResponse SetMeasurePressureResolution(DDTChannelName channelName, Int32 resolution)
        {
            string cmd = string.Format("MEASure:PRESsure:RESolution {0},{1}", DDTChannelNameHelper.ChannelNameConvert(channelName), resolution);
            return OnExecuteCheckError(cmd);

        }

        /// <summary>
        /// Get the measure pressure type
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<PressureType> GetMeasurePressurePType(DDTChannelName channelName)
        {
            // The reply is a pressure type given by enum name or numeral.
            string cmd = "MEASure:PRESsure:PTYPe? " + DDTChannelNameHelper.ChannelNameConvert(channelName);
            return OnExecute<PressureType>((string[] returnValue, out PressureType result) =>
            {
                result = PressureType.UnKnown;
                if (String.IsNullOrEmpty(returnValue[0]))
                {
                    return false;
                }
                else
                {
                    // A failed TryParse sets result to default(PressureType) instead of keeping
                    // UnKnown, and the method still returns true.
                    Enum.TryParse(returnValue[0], out result);
                    return true;
                }
            }, cmd);
        }

        /// <summary>
        /// Set the measure pressure type
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse SetMeasurePressurePType(DDTChannelName channelName, PressureType type)
        {
            // The type is sent by its enum name here, while the enable setters send integer codes.
            string cmd = string.Format("MEASure:PRESsure:PTYPe {0},{1}", DDTChannelNameHelper.ChannelNameConvert(channelName), type);
            return OnExecuteCheckError(cmd);

        }

        /// <summary>
        /// Set pressure zero calibration
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse SetMeasurePressureZero(DDTChannelName channelName)
        {
            // Pressure zeroing takes only the channel argument.
            string cmd = "MEASure:PRESsure:ZERO " + DDTChannelNameHelper.ChannelNameConvert(channelName);
            return OnExecuteCheckError(cmd);

        }

        /// <summary>
        /// Get pressure stable state
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetMeasurePressureStable(DDTChannelName channelName)
        {
            // The reply is a state given by enum name or numeral.
            string cmd = "MEASure:PRESsure:STABle? " + DDTChannelNameHelper.ChannelNameConvert(channelName);
            return OnExecute<OpenCloseState>((string[] returnValue, out OpenCloseState result) =>
            {
                result = OpenCloseState.UnKnown;
                if (String.IsNullOrEmpty(returnValue[0]))
                {
                    return false;
                }
                else
                {
                    // Enum.TryParse accepts numerals, so the reply "1" becomes the OpenCloseState
                    // whose underlying value is 1. That is the same encoding the setters send with
                    // (int)state.
                    Enum.TryParse<OpenCloseState>(returnValue[0], out result);
                    return true;
                }
            }, cmd);
        }

        /// <summary>
        /// Get pressure stable enable state
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetMeasurePressureStableEable(DDTChannelName channelName)
        {
            // Parsed like GetMeasurePressureStable: enum name or numeral, and UnKnown only when
            // the reply is empty.
            string cmd = "MEASure:PRESsure:STABle:ENABle? " + DDTChannelNameHelper.ChannelNameConvert(channelName);
            return OnExecute<OpenCloseState>((string[] returnValue, out OpenCloseState result) =>
            {
                result = OpenCloseState.UnKnown;
                if (String.IsNullOrEmpty(returnValue[0]))
                {
                    return false;
                }
                else
                {
                    Enum.TryParse<OpenCloseState>(returnValue[0], out result);
                    return true;
                }
            }, cmd);


        }

        /// <summary>
        /// Set pressure stable enable
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse<OpenCloseState> SetMeasurePressureStableEnable(DDTChannelName channelName, OpenCloseState state)
        {
            // Unlike most setters, this one runs through OnExecute and parses the reply into an
            // OpenCloseState. An empty reply therefore counts as a failure.
            string cmd = string.Format("MEASure:PRESsure:STABle:ENABle {0},{1}", DDTChannelNameHelper.ChannelNameConvert(channelName), (int)state);
            return OnExecute<OpenCloseState>((string[] returnValue, out OpenCloseState result) =>
            {
                result = OpenCloseState.UnKnown;
                if (String.IsNullOrEmpty(returnValue[0]))
                {
                    return false;
                }
                else
                {
                    Enum.TryParse<OpenCloseState>(returnValue[0], out result);
                    return true;
                }
            }, cmd);
        }

        /// <summary>
        /// Get pressure stable config
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<StableConfig> GetMeasurePressureStableConfig(DDTChannelName channelName)
        {
            // Reply fields: the stability time as an integer, then the tolerance as a double.
            string cmd = "MEASure:PRESsure:STABle:CONFigure? " + DDTChannelNameHelper.ChannelNameConvert(channelName);
            return OnExecute<StableConfig>((string[] returnValue, out StableConfig result) =>
            {
                result = new StableConfig();
                if (String.IsNullOrEmpty(returnValue[0]) || returnValue[0].Split(',').Length < 1)
                {
                    return false;
                }
                else
                {
                    var datas = returnValue[0].Split(',');
                    // Fields beyond the second are ignored.
                    result.Time = DataConverter.ICStringToInt32(datas[0]);
                    result.Tolerance = DataConverter.ICStringToDouble(datas[1]);

                    return true;
                }
            }, cmd);
        }

        /// <summary>
        /// Set pressure config
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public iResponse SetMeasurePressureStableConfig(DDTChannelName channelName, StableConfig config)
        {
            // Time and Tolerance are sent in that order. Tolerance is formatted by string.Format
            // under the current culture.
            string cmd = string.Format("MEASure:PRESsure:STABle:CONFigure {0},{1},{2}", DDTChannelNameHelper.ChannelNameConvert(channelName), config.Time, config.Tolerance);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// Get pressure tare enable state
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetMeasurePressureTareEnable(DDTChannelName channelName)
        {
            // Parsed like the other state queries: enum name or numeral.
            string cmd = "MEASure:PRESsure:TARE:ENABle? " + DDTChannelNameHelper.ChannelNameConvert(channelName);
            return OnExecute<OpenCloseState>((string[] returnValue, out OpenCloseState result) =>
            {
                result = OpenCloseState.UnKnown;
                if (String.IsNullOrEmpty(returnValue[0]))
                {
                    return false;
                }
                else
                {
                    Enum.TryParse<OpenCloseState>(returnValue[0], out result);
                    return true;
                }
            }, cmd);

        }

        /// <summary>
        /// Set pressure tare enable state
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse<OpenCloseState> SetMeasurePressureTareEnable(DDTChannelName channelName, OpenCloseState state)
        {
            // Like SetMeasurePressureStableEnable, it uses OnExecute and parses the reply as a
            // state rather than using OnExecuteCheckError.
            string cmd = string.Format("MEASure:PRESsure:TARE:ENABle {0},{1}", DDTChannelNameHelper.ChannelNameConvert(channelName), (int)state);
            return OnExecute<OpenCloseState>((string[] returnValue, out OpenCloseState result) =>
            {
                result = OpenCloseState.UnKnown;
                if (String.IsNullOrEmpty(returnValue[0]))
                {
                    return false;
                }
                else
                {
                    Enum.TryParse<OpenCloseState>(returnValue[0], out result);
                    return true;
                }
            }, cmd);
        }

        /// <summary>
        /// Get pressure tare config
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<TareConfig> GetMeasurePressureTareConfig(DDTChannelName channelName)
        {
            // Reply fields: the tare value, then its unit id.
            string cmd = "MEASure:PRESsure:TARE:CONFigure? " + DDTChannelNameHelper.ChannelNameConvert(channelName);
            return OnExecute<TareConfig>((string[] returnValue, out TareConfig result) =>
            {
                result = new TareConfig();
                if (String.IsNullOrEmpty(returnValue[0]) || returnValue[0].Split(',').Length < 1)
                {
                    return false;
                }
                else
                {
                    var datas = returnValue[0].Split(',');
                    result.Value = DataConverter.ICStringToDouble(datas[0]);
                    result.Unit = Unit.Parse(DataConverter.ICStringToInt32(datas[1]));
                    return true;
                }
            }, cmd);
        }

        /// <summary>
        /// Set pressure tare config
        /// </summary>
        /// <param name="channelName"></param>
        /// <param name="config"></param>
        /// <returns></returns>
        public iResponse SetMeasurePressureTareConfig(DDTChannelName channelName, TareConfig config, bool changeId = false)
        {
            // By default only the value is sent. The unit id follows only when changeId is true.
            string cmd = string.Format("MEASure:PRESsure:TARE:CONFigure {0},{1}", DDTChannelNameHelper.ChannelNameConvert(channelName), config.Value);
            if (changeId)
            {
                cmd = string.Format("MEASure:PRESsure:TARE:CONFigure {0},{1},{2}", DDTChannelNameHelper.ChannelNameConvert(channelName), config.Value, config.Unit.Value);
            }
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// Get the smart sensor information of the channels
        /// </summary>
        /// <returns></returns>
        public iResponse<List<TemperatureSensorInfoData>> GetChannelSmartSensorInfo()
        {
            // Both public sensor-info queries share one private parser and differ only in command
            // text.
            return GetChannelSensorInfo("SENSor:SMART:INFOmations?");
        }

        /// <summary>
        /// Get the sensor information of the channels
        /// </summary>
        /// <returns></returns>
        public iResponse<List<TemperatureSensorInfoData>> GetChannelSensorInfo()
        {
            // Plain sensor info, parsed exactly like the smart variant.
            return GetChannelSensorInfo("SENSor:INFOmations?");
        }


        private iResponse<List<TemperatureSensorInfoData>> GetChannelSensorInfo(string cmd )
        {
            return OnExecute<List<TemperatureSensorInfoData>>((string[] returnValue, out List<TemperatureSensorInfoData> sensors) =>
            {
                // The list exists before parsing begins, so a failure still returns the entries
                // collected up to that point.
                sensors = new List<TemperatureSensorInfoData>();

                // CH1,10,1,标准铂电阻,0,1, ...............................................6E0000000000000062, 9A4F;
                TemperatureSensorInfoData s = null;
                // Entries are ';'-separated. A trailing ';' yields an empty last entry, which has
                // one field and is skipped by the length test.
                List<string> channelSensors = new List<string>(returnValue[0].Split(';'));

                // Any exception while parsing, such as invalid base64 in field 6, makes the parse
                // return false. sensors then holds the entries added before the failure.
                try
                {
                    foreach (var d in channelSensors)
                    {
                        var dd = d.Split(',');
                        // Entries with fewer than eight fields are skipped without error, and
                        // fields after the eighth are ignored.
                        if (dd.Length >= 8)
                        {
                            s = new TemperatureSensorInfoData();

                            //Channel 
                            s.ChannelName = dd[0];

                            // Fields 0 to 4 are copied as raw text: channel, type name, ID, name
                            // and serial number.
                            s.TypeName = dd[1];

                            //ID
                            s.ID = dd[2];

                            s.Name = dd[3];

                            s.SerialNumber = dd[4];

                            //0-normal sensor 1-smart sensor
                            if (dd[5] == "1")
                                s.IsSmart = true;
                            else
                                s.IsSmart = false;

                            // Field 6 is base64. Its bytes are deserialized into a
                            // TemperatureSensorInfo, whose TMin, TMax and temperature unit id give
                            // MeasureRange when an object comes back.
                            byte[] data = Convert.FromBase64String(dd[6]);
                            s.Base64Data = TemperatureSensorInfo.DeserializeTemperatureSensorInfo("TemperatureSensorInfo", data);

                            //Sensor info
                            if (s.Base64Data != null)
                                s.MeasureRange = new TemperatureRange(s.Base64Data.TMin, s.Base64Data.TMax, Unit.Parse(s.Base64Data.TemperatureUnitId));

                            //CRC-16
                            s.CRC16 = dd[7];

                            sensors.Add(s);
                        }
                    }

                    return true;
                }
                catch
                {
                    return false;
                }
            }, cmd);
        }

        /// <summary>
        /// get the measure data of specific channel by code
        /// </summary>
        /// <param name="channelName"></param>
        /// <returns></returns>
        public iResponse<DDTMeasure> GetMeasureData(DDTChannelName channelName)
        {
            // A diagnostic query whose entries carry original values beside the processed ones.
            // The channel is formatted by enum name.
            var cmd = string.Format("DIAGnostic:UPPEr:VALUe? {0}", channelName);

            return OnExecute<DDTMeasure>((string[] returnValue, out DDTMeasure result) =>
            {
                result = new DDTMeasure();
                if (String.IsNullOrEmpty(returnValue[0]) && returnValue[0].Split(';').Length < 1)
                {
                    return false;
                }
                // As in GetMeasureValue, Trim(';') avoids empty entries at either end.
                var datas = returnValue[0].Trim(';').Split(';');
                for (int i = 0; i < datas.Length; i++)
                {
                    var testData = datas[i].Split(',');
                    // An entry is classified as RTD or TC by substring, with RTD tested first.
                    // Each matching entry replaces the earlier result of its kind, so the last one
                    // in the reply wins.
                    if (testData[0].Contains("RTD"))
                    {
                        result.RTDMeasureResult = new RTDMeasureResult();
                        Enum.TryParse<DDTMeasureItem>(testData[0], out result.RTDMeasureResult.DDTMeasureItem);

                        // RTD layouts: five fields give the ohm and original ohm pairs, and seven
                        // give the temperature, ohm and original ohm pairs. Other counts leave
                        // only the item set.
                        if (testData.Length == 5)
                        {
                            result.RTDMeasureResult.OhmValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])).Symbol);
                            result.RTDMeasureResult.OhmOriginalValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[3]), Unit.Parse(DataConverter.ICStringToInt32(testData[4])).Symbol);
                        }
                        if (testData.Length == 7)
                        {
                            result.RTDMeasureResult.TempValueAndUnit = new Temperature(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])));
                            result.RTDMeasureResult.OhmValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[3]), Unit.Parse(DataConverter.ICStringToInt32(testData[4])).Symbol);
                            result.RTDMeasureResult.OhmOriginalValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[5]), Unit.Parse(DataConverter.ICStringToInt32(testData[6])).Symbol);
                        }

                    }
                    else if (testData[0].Contains("TC"))
                    {
                        result.TCMeasureResult = new TCMeasureResult();
                        Enum.TryParse<DDTMeasureItem>(testData[0], out result.TCMeasureResult.DDTMeasureItem);

                        // TC layouts: five fields give the Mv and original Mv pairs. Eleven give
                        // the temperature, CJC, original temperature, Mv and original Mv pairs, in
                        // that order.
                        if (testData.Length == 5)
                        {
                            result.TCMeasureResult.MvValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])).Symbol);
                            result.TCMeasureResult.MvOriginalValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[3]), Unit.Parse(DataConverter.ICStringToInt32(testData[4])).Symbol);
                        }
                        if (testData.Length == 11)
                        {
                            result.TCMeasureResult.ValueAndUnit = new Temperature(DataConverter.ICStringToDouble(testData[1]), Unit.Parse(DataConverter.ICStringToInt32(testData[2])));
                            result.TCMeasureResult.CJCValueAndUnit = new Temperature(DataConverter.ICStringToDouble(testData[3]), Unit.Parse(DataConverter.ICStringToInt32(testData[4])));
                            result.TCMeasureResult.OriginalValueAndUnit = new Temperature(DataConverter.ICStringToDouble(testData[5]), Unit.Parse(DataConverter.ICStringToInt32(testData[6])));
                            result.TCMeasureResult.MvValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[7]), Unit.Parse(DataConverter.ICStringToInt32(testData[8])).Symbol);
                            result.TCMeasureResult.MvOriginalValueAndUnit = new ValueAndUnit(DataConverter.ICStringToDouble(testData[9]), Unit.Parse(DataConverter.ICStringToInt32(testData[10])).Symbol);
                        }

                    }
                }
                // Returns true whatever entries were found, so callers should check the result's
                // item fields.
                return true;
            }, cmd);
        }

        /// <summary>
        /// cal data setting
        /// </summary>
        /// <param name="calData"></param>
        /// <returns></returns>
        public iResponse SetCalibrationData(CalibrationDataDTM calData)
        {
            // The first argument is the fixed value 3721, followed by the item's integer code and
            // the point count. The point and standard lists are wrapped in single quotes, and the
            // calibration date is sent as separate year, month and day numbers.
            var cmd = string.Format("CALibration:DTM:DATA 3721,{0},{1},'{2}','{3}',{4},{5},{6}", (int)calData.CalibrationItem, calData.Count, calData.PointListStr, calData.STDListStr, calData.CalDate.Year, calData.CalDate.Month, calData.CalDate.Day);
            return OnExecuteCheckError(cmd);
        }

        public iResponse<OpenCloseState> GetDDTDiagnosticProfile(FeatureDDTEnum feature)
        {
            // The feature is sent by its enum name.
            string cmd = string.Format("DIAGnostic:FEATures:ENABle? {0}", feature);

            return OnExecute<OpenCloseState>((string[] returnValue, out OpenCloseState result) =>
            {
                // Close is also the value returned for a blank reply.
                result = OpenCloseState.Close;
                if (!string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    // Any reply containing "1" anywhere counts as Open, so "10" does too. A blank
                    // or whitespace-only reply fails.
                    result = returnValue[0].Contains("1") ? OpenCloseState.Open : OpenCloseState.Close;
                    return true;
                }
                else
                    return false;
            }, cmd);
        }

        public iResponse SetDDTDiagnosticProfile(FeatureDDTEnum feature, bool isEnable)
        {
            // The feature is sent by enum name, with 1 for enable and 0 for disable.
            string cmd = isEnable ? string.Format("DIAGnostic:FEATures:ENABle {0},1", feature) : string.Format("DIAGnostic:FEATures:ENABle {0},0", feature);
            return OnExecuteCheckError(cmd);
        }

        public iResponse IsSPRTHaveValue(DDTChannelName channelType)
        {
            string cmd = string.Format("Test:SmartSensor:Info? {0}", channelType);
            // The handler gets the reply lines plus the comparison value passed to OnExecute
            // below.
            AnalyseReturnValueHandler_Check<string> analyseReturnValue = new AnalyseReturnValueHandler_Check<string>((returnValues, paramter) =>
            {
                // A null or empty reply array fails instead of being indexed.
                if (returnValues == null || returnValues.Length == 0)
                    return false;
                // Success only when the first reply line exactly equals the passed parameter.
                if (returnValues[0].Equals(paramter))
                    return true;
                return false;

            });
            // "0" is the expected reply, so the check succeeds only when the device answers
            // exactly "0".
            return OnExecute(analyseReturnValue, "0", cmd);
        }

        public iResponse<string> IsSPRTHaveValue1(DDTChannelName channelType)
        {
            string cmd = string.Format("Test:SmartSensor:Info? {0}", channelType);
            // Sends the same query but returns the raw reply text through the single-argument
            // OnExecute, leaving interpretation to the caller.
            return OnExecute(cmd);
        }

        public override iResponse<OnOFFLineState> GetBMPOnlineState()
        {
            // Overrides the base online query with this module-specific command.
            string cmd = "PRESsure:MODule5:ONLine?";

            return OnExecute<OnOFFLineState>((string[] returnValue, out OnOFFLineState result) =>
            {
                // "1" maps to Online and "0" to NoSelected. Any other reply, including an empty
                // one, gives Unknow and a failed parse.
                switch (returnValue[0])
                {

                    case "1":
                        result = OnOFFLineState.Online;
                        return true;
                    case "0":
                        result = OnOFFLineState.NoSelected;
                        return true;
                    default:
                        result = OnOFFLineState.Unknow;
                        return false;
                }
            }, cmd);
        }

        #endregion
    }
}
