/*
 * Sends text commands to the device through TransferString, with a caller-supplied wait in
 * milliseconds, and turns each reply into typed results. The results cover data-logger, leak-test
 * and PSV-test file catalogues, switch and 24 V states, the backlight timeout, min/max readings,
 * calibration records, program-function checks and AC/DC meter values. Most public methods first
 * set their out value to a default, send one command and return false if the transfer fails. They
 * then parse only the first reply string and return false when it is empty or does not have the
 * expected shape. The catalogue queries split the reply into JSON records and deserialise each one
 * with Newtonsoft.Json. No state is kept between calls, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Attrib;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;
using Newtonsoft.Json;
using UserCalibrationData = Selbera.Comm.Devices.PGC2.UserCalibrationData;
using UserCalibrationPoint = Selbera.Comm.Devices.PGC2.UserCalibrationPoint;

namespace Selbera.Comm.Devices
{
    public partial class DPC2Base : SCPI_ECHO_BaseDevice,
                          IVersionReadable,
                          IVersionStringReadable,
                          IDevTypeModifiable,
                          ISerialNumberModifiable,
                          IDevGUIDModifiable,
                          IManufactureDateModifiable,
                          ISystemDateTimeModifiable,
                          IKeyboardLockable,
                          ILanguageModifiable,
                          IRestartable,
                          IShutDownable
    {
        /// <summary>
        /// Lists the data-logger files in the "DLOG" memory catalogue. When the transfer fails,
        /// result stays an empty list and false is returned. Otherwise ParseDataLoggerFiles builds
        /// the records and decides the return value.
        /// </summary>
        public bool QueryDataLoggerFiles(int waitInMilliSecs, out IList<DataLoggerFileInfo> result)
        {
            result = new List<DataLoggerFileInfo>();
            string[] returnValue;

            if (
              TransferString(waitInMilliSecs, out returnValue, "FMEMory:CAT? \"DLOG\"")
                  .Failed)
                return false;

            List<DataLoggerFileInfo> files;
            // When the first reply string is empty, files is an empty list and parsed is false.
            bool parsed = ParseDataLoggerFiles(returnValue, out files);
            // Assigned whether or not parsing succeeded, so the caller always receives a non-null
            // list from the parser.
            result = files;
            return parsed;
        }

        /// <summary>
        /// The data-logger records of a catalogue or DATamanager:INFo? reply.
        /// </summary>
        private static bool ParseDataLoggerFiles(string[] returnValue, out List<DataLoggerFileInfo> result)
        {
            // Starts empty, so a false return still leaves the caller with a usable list.
            result = new List<DataLoggerFileInfo>();
            // Only the first reply element is examined. A null or empty one gives false with no
            // records.
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                string pattern = string.Format(",{0}", (Char)160);
                string[] resultStrings = Regex.Split(returnValue[0], pattern,
                                                     RegexOptions.IgnoreCase);
                StringReader reader;
                foreach (string resultString in resultStrings)
                {
                    // Each split piece must be one complete JSON object for JsonLoggerInfo. A
                    // fresh reader is used per record.
                    reader = new StringReader(resultString);
                    // The three lists are created empty here and filled from the flat strings that
                    // the JSON record carries.
                    DataLoggerFileInfo di =
                        new DataLoggerFileInfo
                        {
                            Channels = new List<string>(),
                            ChannelColors = new List<string>(),
                            ChannelMinMaxs = new List<ChannelRange>()
                        };
                    di.JsonLoggerInfo =
                        JsonSerializer.Create().Deserialize<JsonLoggerInfo>(
                            new JsonTextReader(reader));
                    // Channel names, colours and the fields inside each min/max group share one
                    // separator. It is a tab when DecimalSymbolIndex is the string "44", and a
                    // comma otherwise.
                    char sp = ',';
                    if (di.JsonLoggerInfo.DecimalSymbolIndex.Equals("44"))
                        sp = '\t';
                    var ChannelsArray =
                        di.JsonLoggerInfo.Channels.Split(new[] { sp }).ToList();
                    var ChannelColorsList =
                        di.JsonLoggerInfo.ChannelColors.Split(new[] { sp }).ToList
                            ();
                    // Channel groups are always separated by ';', whatever the field separator is.
                    // For example, with sp ',' the string "1,5,3,5,0.2,kPa;2,4,3,4,0.1,V" gives
                    // one group per channel.
                    var ChannelMinMaxsList =
                        di.JsonLoggerInfo.ChannelMinMaxs.Split(new[] { ';' }).
                            ToList();
                    // The channel count drives the loop. Colours and ranges beyond it are ignored,
                    // and missing ones are skipped, so ChannelColors and ChannelMinMaxs can end up
                    // shorter than Channels.
                    for (int i = 0; i < ChannelsArray.Count; i++)
                    {
                        // The channel name is added before the try block, so it is kept even when
                        // its colour or range cannot be read.
                        di.Channels.Add(ChannelsArray[i]);
                        // If this block throws, that channel loses only its range entry. A colour
                        // already added for the same index stays in the list.
                        try
                        {
                            if (ChannelColorsList.Count() > i)
                                di.ChannelColors.Add(ChannelColorsList[i]);
                            if (ChannelMinMaxsList.Count() > i)
                            {
                                // A group must have six fields in the order min, max, average,
                                // peak, standard deviation, unit. For example, "1,5,3,5,0.2,kPa"
                                // gives Min 1, Max 5, Avg 3, Peak 5, StandardDeviation 0.2 and
                                // unit "kPa".
                                var minMax =
                                    ChannelMinMaxsList[i].Split(new[] { sp }).
                                        ToList();
                                di.ChannelMinMaxs.Add
                                    (new ChannelRange
                                         {
                                             MinValue =
                                                 DataConverter.
                                                 ICStringToDouble(minMax[0]),
                                             MaxValue =
                                                 DataConverter.
                                                 ICStringToDouble(minMax[1]),
                                             AvgValue =
                                                 DataConverter.
                                                 ICStringToDouble(minMax[2]),
                                             PeakValue =
                                                 DataConverter.
                                                 ICStringToDouble(minMax[3]),
                                             StandardDeviation =
                                                 DataConverter.
                                                 ICStringToDouble(minMax[4]),
                                             ChannelUnit = minMax[5]
                                         });
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }

                    // The record is added even when some of its ranges or colours were skipped.
                    result.Add(di);
                }

                // Returns true once the first reply string is non-empty, however many records it
                // held.
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Reads the name of the active data-logger file. The reply is comma-separated, and its
        /// second field is taken as the name. For example, "1,LOG01" gives "LOG01".
        /// </summary>
        public bool ReadActiveDataLoggerFilename(int waitInMilliSecs, out string result)
        {
            result = string.Empty;
            string[] returnValue;

            if (TransferString(waitInMilliSecs, out returnValue, DPC2ConstCmd.ReadDataLogActiveFilename).Failed)
            {
                return false;
            }

            // An empty or null reply leaves result as string.Empty and returns false.
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                var resultsValues = returnValue[0].Split(new[] { ',' });
                result = resultsValues[1];
                return true;
            }
            return false;
        }


        /// <summary>
        /// Lists leak-test files from the "LEAKTEST" catalogue. Records are separated by comma plus
        /// char 160, as in the data-logger catalogue. Each record is deserialised directly into
        /// LeakTestFileInfo, with no further splitting of its fields.
        /// </summary>
        public bool QueryLeakTestFiles(int waitInMilliSecs, out IList<LeakTestFileInfo> result)
        {
            result = new List<LeakTestFileInfo>();
            string[] returnValue;

            if (
              TransferString(waitInMilliSecs, out returnValue, "FMEMory:CAT? \"LEAKTEST\"")
                  .Failed)
                return false;

            // An empty first reply string returns false with an empty list.
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                string pattern = string.Format(",{0}", (Char)160);
                string[] resultStrings = Regex.Split(returnValue[0], pattern,
                                                     RegexOptions.IgnoreCase);
                StringReader reader;
                foreach (string resultString in resultStrings)
                {
                    reader = new StringReader(resultString);
                    LeakTestFileInfo di =
                        JsonSerializer.Create().Deserialize<LeakTestFileInfo>(
                            new JsonTextReader(reader));
                    result.Add(di);
                }

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Lists PSV-test files from the "PSVT" catalogue, with the same record separation and
        /// direct deserialisation as the leak-test query.
        /// </summary>
        public bool QueryPsvTestFiles(int waitInMilliSecs, out IList<PSVTestFileInfo> result)
        {
            result = new List<PSVTestFileInfo>();
            string[] returnValue;

            if (
              TransferString(waitInMilliSecs, out returnValue, "FMEMory:CAT? \"PSVT\"")
                  .Failed)
                return false;

            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                string pattern = string.Format(",{0}", (Char)160);
                string[] resultStrings = Regex.Split(returnValue[0], pattern,
                                                     RegexOptions.IgnoreCase);
                StringReader reader;
                foreach (string resultString in resultStrings)
                {
                    reader = new StringReader(resultString);
                    PSVTestFileInfo di =
                        JsonSerializer.Create().Deserialize<PSVTestFileInfo>(
                            new JsonTextReader(reader));
                    result.Add(di);
                }

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Queries the EM switch. The command is the external-sense query with ":EM?" appended. The
        /// reply is "channel,state", and its first field must name EM_Switch.
        /// </summary>
        public bool QueryEMState(int waitInMilliSecs, out OpenCloseState result)
        {
            // The out-of-range value -1 stands for no valid state whenever false is returned.
            result = (OpenCloseState)(-1);
            string[] returnValue; ;

            if (TransferString(waitInMilliSecs, out returnValue, DPC2ConstCmd.QuerySenseExtValue + ":EM?").Failed)
            {
                return false;
            }

            if (string.IsNullOrEmpty(returnValue[0])) return false;

            var resultArray = returnValue[0].Split(new[] { ',' });
            MeasureChannelType emChannel;
            // Enum.TryParse accepts either the member name or its numeric value. Any other channel
            // type makes the reply count as invalid.
            if(!Enum.TryParse<MeasureChannelType>(resultArray[0],out emChannel))return false;
            if (emChannel != MeasureChannelType.EM_Switch) return false;

            // The state "Open" in any letter case, or "0", means Open. Every other value means
            // Close, so "EM_Switch,1" gives Close.
            result = resultArray[1].Equals("Open", StringComparison.OrdinalIgnoreCase) || resultArray[1] == "0" ? OpenCloseState.Open : OpenCloseState.Close;
            return true;
        }

        /// <summary>
        /// Reads the 24 V state. A reply of exactly "1" means Pressed. Any other non-null reply,
        /// including an empty string, means Released.
        /// </summary>
        public bool Query24VState(int waitInMilliSecs, out Power24VState result)
        {
            // The value -1 marks no valid state when false is returned.
            result = (Power24VState)(-1);
            string[] returnValue; ;

            if (TransferString(waitInMilliSecs, out returnValue, DPC2ConstCmd.Query24VState).Failed)
                return false;

            if (returnValue[0] == null) return false;

            result = returnValue[0] == "1" ? Power24VState.Pressed : Power24VState.Released;
            return true;
        }

        /// <summary>
        /// Maps the device's digit codes 0 to 5 onto BackLightOFFTime values. Any other reply
        /// leaves result as UnKnown and returns false.
        /// </summary>
        public bool QueryBackLightOFFTime(int waitInMilliSecs, out BackLightOFFTime result)
        {
            var isSuccess = false;
            result = BackLightOFFTime.UnKnown;
            string[] returnValue; ;

            if (TransferString(waitInMilliSecs, out returnValue, DPC2ConstCmd.QueryBackLightOffTime).Failed)
            {
                return false;
            }

            // A null reply matches no case, so it also ends with UnKnown and false.
            switch (returnValue[0])
            {
                case "0":
                    result = BackLightOFFTime.Never;
                    isSuccess = true;
                    break;
                case "1":
                    result = BackLightOFFTime._30Second;
                    isSuccess = true;
                    break;
                case "2":
                    result = BackLightOFFTime._1Minutes;
                    isSuccess = true;
                    break;
                case "3":
                    result = BackLightOFFTime._5Minutes;
                    isSuccess = true;
                    break;
                case "4":
                    result = BackLightOFFTime._15Minutes;
                    isSuccess = true;
                    break;
                case "5":
                    result = BackLightOFFTime._30Minutes;
                    isSuccess = true;
                    break;
            }
            return isSuccess;
        }

        /// <summary>
        /// Reads min and max from input 1. The reply must start with two comma-separated numbers,
        /// so "1.5,3.2" gives [1.5, 3.2].
        /// </summary>
        public bool QueryMinMax(int waitInMilliSecs, out List<double> result)
        {
            string[] returnValue;

            if (TransferString(waitInMilliSecs, out returnValue, "INPut[1]:MINMax?").Failed)
            {
                // On transfer failure result is null. When the numbers do not parse, result is
                // instead an empty list.
                result = null; return false;
            }

            var resultValues = returnValue[0].Split(new[] { ',' });


            result = new List<double>();

            double resultValue_one = 0;
            double resultValue_two = 0;
            // Both values must parse before either is added, so result never holds just one value.
            if (DataConverter.ICStringToDouble(resultValues[0], out resultValue_one) && DataConverter.ICStringToDouble(resultValues[1], out resultValue_two))
            {
                result.Add(resultValue_one);
                result.Add(resultValue_two);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Reads the calibration record for item, putting the item's integer value into the
        /// command. After quotes are removed, the reply is: count, count points, count standard
        /// values, then year, month and day. The field count must be exactly 2 × count + 4.
        /// </summary>
        public bool QueryCalibrationData(int waitInMilliSecs, CalibrationItem item, out CalibrationData result)
        {
            result = new CalibrationData();
            result.CalibrationItem = item;
            result.PointList = new List<double>();
            result.STDList = new List<double>();
            string[] returnValue;

            // When the transfer fails, result keeps the item and its empty lists, and false is
            // returned.
            if (TransferString(waitInMilliSecs, out returnValue, string.Format(DPC2ConstCmd.QueryCalibrationData, (int)item)).Success)
            {
                if (returnValue != null && !string.IsNullOrEmpty(returnValue[0]))
                {
                    var results = returnValue[0].Replace("\"", "").Split(new[] { ',' });
                    int count;
                    if (!DataConverter.ICStringToInt32(results[0], out count))
                    {
                        return false;
                    }

                    result.Count = count;
                    // Here count 2 needs 8 fields. Points are at 1–2, standard values at 3–4, and
                    // the date at 5–7.
                    int effectiveDate = result.Count * 2 + 4;
                    if (results.Length != effectiveDate) return false;
                    for (int i = 1; i <= count; i++)
                    {
                        double point;
                        if (!DataConverter.ICStringToDouble(results[i], out point)) return false;
                        double std;
                        // The standard value for point i sits count places after it, at index
                        // count + i.
                        if (!DataConverter.ICStringToDouble(results[count + i], out std)) return false;
                        result.PointList.Add(point);
                        result.STDList.Add(std);
                    }
                    // The last three fields are the year, month and day. Values that are not valid
                    // 16-bit unsigned numbers, or not a real date, throw here instead of returning
                    // false.
                    result.CalDate = new DateTime((int)Convert.ToUInt16(results[effectiveDate - 3]), (int)Convert.ToUInt16(results[effectiveDate - 2]), (int)Convert.ToUInt16(results[effectiveDate - 1]));

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the ATM calibration, sending the same command for both calibration types. A reply
        /// containing "No Data" returns false.
        /// </summary>
        public bool QueryCalibrationDataForATM(int waitInMilliSecs, ATMCalType type, out CalibrationDataATM result)
        {
            result = new CalibrationDataATM();
            string[] returnValue;
            if (TransferString(waitInMilliSecs, out returnValue, DPC2ConstCmd.QueryATMCalibrationData).Success)
            {
                if (returnValue != null && !returnValue[0].Contains("No Data"))
                {
                    var results = returnValue[0].Split(new[] { ',' });
                    // For a one-point calibration the reply is reference, measured, year, month,
                    // day.
                    if (type == ATMCalType.One)
                    {
                        if (results.Length >= 5)
                        {
                            result.STDList = new List<double> { Convert.ToDouble(results[0]) };
                            result.MeaList = new List<double> { Convert.ToDouble(results[1]) };
                            result.CalDate = new DateTime((int)Convert.ToUInt16(results[2]), (int)Convert.ToUInt16(results[3]), (int)Convert.ToUInt16(results[4]));
                            result.CalType = type;
                        }
                    }
                    else if (type == ATMCalType.Two)
                    {
                        if (results.Length >= 7)
                        {
                            result.STDList = new List<double> { Convert.ToDouble(results[0]), Convert.ToDouble(results[2]) };
                            result.MeaList = new List<double> { Convert.ToDouble(results[1]), Convert.ToDouble(results[3]) };
                            result.CalDate = new DateTime((int)Convert.ToUInt16(results[4]), (int)Convert.ToUInt16(results[5]), (int)Convert.ToUInt16(results[6]));
                            result.CalType = type;
                        }
                    }

                    // Reached whenever the reply has no "No Data", even if the field count was too
                    // short for the requested type. In that case result keeps its default fields.
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the same ATM calibration reply as QueryCalibrationDataForATM and converts it into
        /// user calibration points with kPa pressures. The field count must be exactly 7 for type
        /// Two or exactly 5 for type One. Otherwise result stays null and false is returned.
        /// </summary>
        public bool QueryUserCalibrationData(int waitInMilliSecs, ATMCalType type, out UserCalibrationData result)
        {
            result = null;
            string[] returnValue;

            if (TransferString(waitInMilliSecs, out returnValue, DPC2ConstCmd.QueryATMCalibrationData).Failed)
            {
                return false;
            }
            if (!string.IsNullOrWhiteSpace(returnValue[0]))
            {
                var resultValues = returnValue[0].Split(new[] { ',' });
                // The date comes from fields 4 to 6. The two points come from pairs 0/1 and 2/3,
                // where the first field of each pair is the reference pressure and the second is
                // the actual pressure.
                if (type == ATMCalType.Two && resultValues.Length == 7)
                {
                    int year = DateTime.Now.Year;
                    int.TryParse(resultValues[4], out year);
                    int month = DateTime.Now.Month;
                    int.TryParse(resultValues[5], out month);
                    int day = DateTime.Now.Day;
                    int.TryParse(resultValues[6], out day);

                    DateTime calDate = new DateTime(year, month, day);
                    var calDatas = new List<UserCalibrationPoint>{
                        new UserCalibrationPoint{Index = 1,ActualPressure = new Pressure(DataConverter.ICStringToDouble(resultValues[1]),PressureUnit.kPa), ReferencePressure =new Pressure(DataConverter.ICStringToDouble(resultValues[0]),PressureUnit.kPa)},
                        new UserCalibrationPoint{Index = 2,ActualPressure = new Pressure(DataConverter.ICStringToDouble(resultValues[3]),PressureUnit.kPa), ReferencePressure =new Pressure(DataConverter.ICStringToDouble(resultValues[2]),PressureUnit.kPa)}};

                    result = new UserCalibrationData
                    {
                        CalDate = calDate,
                        CalDatas = calDatas
                    };
                    return true;
                }
                // For type One there is a single point from fields 0/1, and the date comes from
                // fields 2 to 4.
                if (type == ATMCalType.One && resultValues.Length == 5)
                {
                    int year = DateTime.Now.Year;
                    int.TryParse(resultValues[2], out year);
                    int month = DateTime.Now.Month;
                    int.TryParse(resultValues[3], out month);
                    int day = DateTime.Now.Day;
                    int.TryParse(resultValues[4], out day);

                    DateTime calDate = new DateTime(year, month, day);
                    var calDatas = new List<UserCalibrationPoint>{
                        new UserCalibrationPoint{Index = 1,ActualPressure = new Pressure(DataConverter.ICStringToDouble(resultValues[1]),PressureUnit.kPa), ReferencePressure =new Pressure(DataConverter.ICStringToDouble(resultValues[0]),PressureUnit.kPa)}
                        };

                    result = new UserCalibrationData
                    {
                        CalDate = calDate,
                        CalDatas = calDatas
                    };
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Checks whether a program function is enabled. The reply lists one result per function,
        /// and the function's enum value is its 1-based position. For example, a function with
        /// value 3 reads resultValues[2].
        /// </summary>
        public bool ProgramFunctionCheck(int waitInMilliSecs, ProgramFunction function, out ProgramFunctionCheckResult result)
        {
            result = ProgramFunctionCheckResult.Unknow;
            string[] returnValue;

            if (TransferString(waitInMilliSecs, out returnValue, "SYSTem:PFUNction:CHeck?").Success)
            {
                var resultValues = returnValue[0].Split(new[] { ',' });
                var position = (int)function;
                // A function value of 0, or one beyond the reply length, returns false with result
                // left as Unknow.
                if (position != 0 && resultValues.Length >= position)
                {
                    var aResultValue = resultValues[position - 1];
                    // The integer code is cast straight to ProgramFunctionCheckResult, without
                    // checking whether the enum defines it.
                    result = (ProgramFunctionCheckResult)Convert.ToInt32(aResultValue);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the AC/DC meter. The reply must have six fields, and the first must name the
        /// ACDC_Volt channel. The order of fields 1 to 4 depends on the configuration in
        /// iResponse.Result. AC/AC and DC/DC send value and unit first, then frequency and unit.
        /// AC/Hz sends frequency first. The sixth field is not read.
        /// </summary>
        public bool QueryACMValue(int waitInMilliSecs, iResponse<ACMConfig> iResponse, out ACMValue result)
        {
            result = new ACMValue();
            string[] returnValue;

            if (TransferString(waitInMilliSecs, out returnValue, DPC2ConstCmd.QueryEACDC).Failed)
            {
                return false;
            }
            if (string.IsNullOrEmpty(returnValue[0]))
            {
                return false;
            }

            var resultArray = returnValue[0].Split(new[] { ',' });
            if (resultArray.Length != 6) return false;
            MeasureChannelType emChannel;
            if (!Enum.TryParse<MeasureChannelType>(resultArray[0], out emChannel)) return false;
            if (emChannel != MeasureChannelType.ACDC_Volt) return false;
            double value;
            // A value that fails to parse leaves its property at the default. A unit field that is
            // not an integer makes int.Parse throw.
            if (iResponse.Result.ACMType == ACMType.AC && iResponse.Result.ACMPV == ACMPV.AC)
            {
                if (iAnalyzer.ICStringToDouble(resultArray[1].Trim(), out value))
                    result.ACValue = value;
                result.ACUnit = Unit.Parse(int.Parse(resultArray[2].Trim()));
                if (iAnalyzer.ICStringToDouble(resultArray[3].Trim(), out value))
                    result.Frequency = value;
                result.FrequencyUnit = Unit.Parse(int.Parse(resultArray[4].Trim()));
            }
            else if (iResponse.Result.ACMType == ACMType.AC && iResponse.Result.ACMPV == ACMPV.Hz)
            {
                if (iAnalyzer.ICStringToDouble(resultArray[1].Trim(), out value))
                    result.Frequency = value;
                result.FrequencyUnit = Unit.Parse(int.Parse(resultArray[2].Trim()));
                if (iAnalyzer.ICStringToDouble(resultArray[3].Trim(), out value))
                    result.ACValue = value;
                result.ACUnit = Unit.Parse(int.Parse(resultArray[4].Trim()));
            }
            else if (iResponse.Result.ACMType == ACMType.DC && iResponse.Result.ACMPV == ACMPV.DC)
            {
                if (iAnalyzer.ICStringToDouble(resultArray[1].Trim(), out value))
                    result.ACValue = value;
                result.ACUnit = Unit.Parse(int.Parse(resultArray[2].Trim()));
                if (iAnalyzer.ICStringToDouble(resultArray[3].Trim(), out value))
                    result.Frequency = value;
                result.FrequencyUnit = Unit.Parse(int.Parse(resultArray[4].Trim()));
            }
            else
            {
                // Any other pairing of ACMType and ACMPV returns false, even though the reply was
                // valid.
                return false;
            }
            return true;
        }
    }
}
