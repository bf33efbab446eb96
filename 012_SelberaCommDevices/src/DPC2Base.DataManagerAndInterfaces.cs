/*
 * Reads stored test files and live data from a DPC2 device and exposes its identity, clock,
 * keyboard, language and calibrator settings through common device interfaces, all by sending SCPI
 * text commands. Data logger, leak test and PSV test files share one read path: ask for the file
 * length, fetch that many bytes from offset 0, Base64-decode the first comma-separated field, then
 * split the text into a header line and numbered records. Images use the same fetch path but
 * decode the bytes into a picture. Most other members wrap a single command, or forward to another
 * DPC2Base method that does.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Devices.DPC2.PB;
using Selbera.Comm.Devices.Interface;
using Selbera.Domain;
using Selbera.Domain.CalculateUtils;
using Selbera.Domain.DataProcessing;
using RTDSensorType = Selbera.Comm.Devices.DPC2.RTDSensorType;
using System;
using Selbera.Comm.Core.Exceptions;

namespace Selbera.Comm.Devices
{
    public partial class DPC2Base : SCPI_ECHO_BaseDevice, IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IDevGUIDModifiable, IManufactureDateModifiable, ISystemDateTimeModifiable, IKeyboardLockable, ILanguageModifiable, IRestartable, IShutDownable
    {
        #region IDataManagerDevice

        /// <summary>
        /// Rebuilds a data logger file as a header list plus one time-stamped row of doubles per
        /// record. The length query must come before the data fetch, because the fetch asks for
        /// exactly that many bytes starting at offset 0. Text is decoded as UTF-8, or as UTF-16
        /// (Encoding.Unicode) with a tab separator when DecimalSymbolIndex is "44"; otherwise the
        /// separator is a comma.
        /// </summary>
        public DataLoggerStruct GetDataLoggerDatas(DataLoggerFileInfo fileInfo)
        {
            try
            {
                var DataLoggerObj = new DataLoggerStruct();
                DataLoggerObj.DataLoggerFileInfo = fileInfo;
                DataLoggerObj.DataLoggerHeader = new List<DataLoggerHeader>();
                DataLoggerObj.DataLoggerFileData = new List<DataLoggerFileData>();
                int length = GetFileDataLength(DataManagerType.DataLogger, FileType.Data, fileInfo.JsonLoggerInfo.Guid).Result;
                var r = GetFileData(DataManagerType.DataLogger, FileType.Data, fileInfo.JsonLoggerInfo.Guid, 0, length);
                string[] ReturanResult = r.Result.Split(',');
                // The reply is comma-separated and only its first field holds the Base64 file
                // content, so any later fields are ignored here.
                byte[] result = System.Convert.FromBase64String(ReturanResult[0]);
                string ChannelStr = System.Text.Encoding.UTF8.GetString(result);
                if (fileInfo.JsonLoggerInfo.DecimalSymbolIndex.Equals("44"))
                {
                    ChannelStr = System.Text.Encoding.Unicode.GetString(result);
                }
                // NUL characters are removed, the text is trimmed, and line feeds are dropped, so
                // splitting on carriage returns gives one entry per line: "A\r\nB" becomes ["A",
                // "B"].
                var ChannelStr_List = ChannelStr.Replace("\0", "").Trim().Replace("\n", "").Split('\r').ToList<string>();
                char sit = ',';
                if (fileInfo.JsonLoggerInfo.DecimalSymbolIndex.Equals("44"))
                {
                    sit = '\t';
                }
                var datalistObj = ChannelStr_List[0].Split(sit).ToList<string>();
                foreach (var item in datalistObj)
                {
                    // The first column is the time column, so its text is kept whole and is never
                    // split into range and unit.
                    if (DataLoggerObj.DataLoggerHeader.Count == 0)
                    {
                        DataLoggerObj.DataLoggerHeader.Add(new DataLoggerHeader { HeaderText = item });
                    }
                    else
                    {
                        // Each later column title is split on spaces. One part gives a title only.
                        // Three parts give title, range and unit. Two parts are split after the
                        // first ")": "P1 (0~100)kPa" gives title "P1", range "(0~100)" and unit
                        // "kPa". Titles with any other part count add no header.
                        var itemObj = item.Split(' ').ToList<string>();
                        if (itemObj.Count == 1)
                        {
                            DataLoggerObj.DataLoggerHeader.Add(new DataLoggerHeader { HeaderText = itemObj[0] });
                        }
                        if (itemObj.Count == 2)
                        {
                            var index = itemObj[1].IndexOf(")");
                            if (index >= 0)
                            {
                                DataLoggerObj.DataLoggerHeader.Add(new DataLoggerHeader { HeaderText = itemObj[0], HeaderRange = itemObj[1].Substring(0, index + 1), HeaderUnit = itemObj[1].Substring(index + 1) });
                            }
                        }
                        else if (itemObj.Count == 3)
                        {
                            DataLoggerObj.DataLoggerHeader.Add(new DataLoggerHeader { HeaderText = itemObj[0], HeaderRange = itemObj[1], HeaderUnit = itemObj[2] });
                        }
                    }
                }

                int ActualCount = DataConverter.ICStringToInt32(fileInfo.JsonLoggerInfo.ActualCount);
                for (int i = 1; i <= ActualCount; i++)
                {
                    var recordItem = ChannelStr_List[i].Split(sit).ToList<string>();
                    var ChnnelDatas = new List<double>();
                    // Column 0 becomes ChannelTime. Columns 1 up to the header count minus one are
                    // parsed as values, so each row has one value fewer than the header list has
                    // entries.
                    for (int j = 1; j < DataLoggerObj.DataLoggerHeader.Count; j++)
                    {
                        if (fileInfo.JsonLoggerInfo.DecimalSymbolIndex.Equals("44"))
                        {
                            // In "44" mode, decimal commas are turned into dots before parsing, so
                            // "1,5" is parsed as "1.5". An empty cell is passed on as an empty
                            // string.
                            ChnnelDatas.Add(DataConverter.ICStringToDouble(string.IsNullOrEmpty(recordItem[j]) ? string.Empty : recordItem[j].Replace(",", ".")));
                        }
                        else
                        {
                            ChnnelDatas.Add(DataConverter.ICStringToDouble(recordItem[j]));
                        }
                    }
                    DataLoggerObj.DataLoggerFileData.Add(new DataLoggerFileData { ChannelTime = recordItem[0], ChnnelDatas = ChnnelDatas });
                }

                return DataLoggerObj;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Fetches the live-data reply and, only when the response reports IsCorrect, deserializes
        /// its string with DeserializeFromString_PB into a Livedata object. A reply that is not
        /// correct yields null rather than an exception.
        /// </summary>
        public Livedata GetLiveData()
        {
            try
            {

                var result = GetLiveDataCom();
                if (result.IsCorrect)
                {
                    var str = result.Result;
                    var dd = str.DeserializeFromString_PB<Livedata>();
                    return dd;
                }
                else { return null; }
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Sends the live-data query and parses the reply with the HartFastReadhardwareVersion
        /// analyser.
        /// </summary>
        public iResponse<string> GetLiveDataCom()
        {
            var scCommand = "Data:Live?";
            return OnExecute<string>(HartFastReadhardwareVersion, scCommand);
        }

        /// <summary>
        /// 获取泄漏测试文件列表
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public iResponse<List<LeakTestFileInfo>> GetLeakTestInfos(int index, int count)
        {
            // The DataManagerType enum is formatted by its name, giving a command of the form
            // "DATamanager:INFo? LeakTest,index,count". The reply is parsed into file-info entries
            // by AnalyDATamanagerINFo.
            var scCommand = string.Format("DATamanager:INFo? {0},{1},{2}",DataManagerType.LeakTest, index, count);
            return OnExecute<List<LeakTestFileInfo>>(new AnalyseReturnValueHandler<List<LeakTestFileInfo>>(DPC2ValueAnalyser.AnalyDATamanagerINFo), scCommand);
        }

        /// <summary>
        /// 获取泄漏测试数据
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        public LeakTestStruct GetLeakTestDatas(LeakTestFileInfo fileInfo)
        {
            // Follows the same fetch, decode and split steps as GetDataLoggerDatas, but keeps the
            // header line as raw strings without splitting out range or unit.
            try
            {
                var LeakTestObj = new LeakTestStruct();
                LeakTestObj.LeakTestFileInfo = fileInfo;
                LeakTestObj.LeakTestDatas = new List<LeakTestData>();
                int length = GetFileDataLength(DataManagerType.LeakTest, FileType.Data, fileInfo.Guid).Result;
                var r = GetFileData(DataManagerType.LeakTest, FileType.Data, fileInfo.Guid, 0, length);
                string[] ReturanResult = r.Result.Split(',');
                byte[] result = System.Convert.FromBase64String(ReturanResult[0]);
                string ChannelStr = System.Text.Encoding.UTF8.GetString(result);
                if (fileInfo.DecimalSymbolIndex.Equals("44"))
                {
                    ChannelStr = System.Text.Encoding.Unicode.GetString(result);
                }
                var ChannelStr_List = ChannelStr.Replace("\0", "").Trim().Replace("\n", "").Split('\r');
                char sit = ',';
                if (fileInfo.DecimalSymbolIndex.Equals("44"))
                {
                    sit = '\t';
                }

                // The raw header fields set the column count: every record contributes the columns
                // from 1 up to the header count minus one.
                LeakTestObj.LeakTestHeader.LeakHeaders = ChannelStr_List[0].Split(sit).ToList<string>();

                int count = DataConverter.ICStringToInt32(fileInfo.ActualCount);

                // Reads records 1 through ActualCount from the split lines. Column 0 of each
                // record is stored as ChannelTime.
                for (int i = 1; i <= count; i++)
                {
                    var recordItem = ChannelStr_List[i].Split(sit).ToList<string>();
                    var ChnnelDatas = new List<double>();
                    for (int j = 1; j < LeakTestObj.LeakTestHeader.LeakHeaders.Count; j++)
                    {
                        if (fileInfo.DecimalSymbolIndex.Equals("44"))
                        {
                            double dd = DataConverter.ICStringToDouble(string.IsNullOrEmpty(recordItem[j]) ? string.Empty : recordItem[j].Replace(",", "."));
                            ChnnelDatas.Add(dd);
                        }
                        else
                        {
                            ChnnelDatas.Add(DataConverter.ICStringToDouble(recordItem[j]));
                        }
                    }
                    LeakTestObj.LeakTestDatas.Add(new LeakTestData { ChannelTime = recordItem[0], ChnnelDatas = ChnnelDatas });
                }
                return LeakTestObj;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        ///  获取PSV泄放阀文件列表
        /// </summary>
        /// <param name="index"></param>
        /// <param name="count"></param>
        /// <returns></returns>
        public iResponse<List<PSVTestFileInfo>> GetPSVTestInfos(int index, int count)
        {
            // Same file-list query as GetLeakTestInfos, with the PSVTest manager type and the same
            // reply analyser.
            var scCommand = string.Format("DATamanager:INFo? {0},{1},{2}",DataManagerType.PSVTest, index, count);
            return OnExecute<List<PSVTestFileInfo>>(new AnalyseReturnValueHandler<List<PSVTestFileInfo>>(DPC2ValueAnalyser.AnalyDATamanagerINFo), scCommand);
        }

        /// <summary>
        /// 获取PSV泄放阀数据
        /// </summary>
        /// <param name="fileInfo"></param>
        /// <returns></returns>
        public PSVTestStruct GetPSVTestDatas(PSVTestFileInfo fileInfo)
        {
            // Repeats the leak-test decoding steps for PSV test files. The raw header strings are
            // stored directly in PSVTestHeader.
            try
            {
                var PSVTestObj = new PSVTestStruct();
                PSVTestObj.PSVTestFileInfo = fileInfo;
                PSVTestObj.PSVTestDatas = new List<PSVTestData>();
                int length = GetFileDataLength(DataManagerType.PSVTest, FileType.Data, fileInfo.Guid).Result;
                var r = GetFileData(DataManagerType.PSVTest, FileType.Data, fileInfo.Guid, 0, length);
                string[] ReturanResult = r.Result.Split(',');
                byte[] result = System.Convert.FromBase64String(ReturanResult[0]);
                string ChannelStr = System.Text.Encoding.UTF8.GetString(result);
                if (fileInfo.DecimalSymbolIndex.Equals("44"))
                {
                    ChannelStr = System.Text.Encoding.Unicode.GetString(result);
                }
                var ChannelStr_List = ChannelStr.Replace("\0", "").Trim().Replace("\n", "").Split('\r');
                char sit = ',';
                if (fileInfo.DecimalSymbolIndex.Equals("44"))
                {
                    sit = '\t';
                }

                PSVTestObj.PSVTestHeader = ChannelStr_List[0].Split(sit).ToList<string>();
                int count = DataConverter.ICStringToInt32(fileInfo.ActualCount);

                for (int i = 1; i <= count; i++)
                {
                    var recordItem = ChannelStr_List[i].Split(sit).ToList<string>();
                    var ChnnelDatas = new List<double>();
                    for (int j = 1; j < PSVTestObj.PSVTestHeader.Count; j++)
                    {
                        if (fileInfo.DecimalSymbolIndex.Equals("44"))
                        {
                            // In "44" mode, decimal commas become dots before parsing, and an
                            // empty cell is passed on as an empty string.
                            double dd = DataConverter.ICStringToDouble(string.IsNullOrEmpty(recordItem[j]) ? string.Empty : recordItem[j].Replace(",", "."));
                            ChnnelDatas.Add(dd);
                        }
                        else
                        {
                            ChnnelDatas.Add(DataConverter.ICStringToDouble(recordItem[j]));
                        }
                    }
                    PSVTestObj.PSVTestDatas.Add(new PSVTestData { ChannelTime = recordItem[0], ChnnelDatas = ChnnelDatas });
                }
                return PSVTestObj;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 读取图片数据
        /// </summary>
        /// <param name="managerType">动作类型</param>
        /// <param name="fileGuid">图片路径</param>
        /// <returns></returns>
        public System.Drawing.Image GetDataManagerImage(DataManagerType managerType, string fileGuid)
        {
            // Uses the same length-then-fetch sequence as the data readers, but with
            // FileType.Image. The decoded bytes are turned into a System.Drawing.Image.
            try
            {
                int length = GetFileDataLength(managerType, FileType.Image, fileGuid).Result;
                var r = GetFileData(managerType, FileType.Image, fileGuid, 0, length);
                string[] ReturanResult = r.Result.Split(',');
                byte[] result = System.Convert.FromBase64String(ReturanResult[0]);
                // The MemoryStream is left open, because Image.FromStream needs its source stream
                // for as long as the image is used.
                var m = new MemoryStream(result, 0, result.Length);
                var image = System.Drawing.Image.FromStream(m);
                return image;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }




        #endregion

        #region IVersionReader Members

        /// <summary>
        /// The parameterless version queries report the application version.
        /// </summary>
        public iResponse<iVersion> GetiVersion()
        {
            return GetiVersion(VersionType.APPLication);
        }

        public bool IsNewESHardware()
        {
            var sDataVersion = new iVersion
            {
                BuildNumber = 0,
                MajorVersion = 1,
                MinorVersion = 0,
                Prefix = "ES-EX",
                Revision = 0,
                Suffix = string.Empty,
            };
            var devVersion = GetiVersion(VersionType.ES_HARDware).Result;
            return devVersion >= sDataVersion;
        }

        public iResponse<string> GetVersion()
        {
            return GetVersion(VersionType.APPLication);
        }

        #endregion

        #region IDevTypeModifiable members

        /// <summary>
        /// Device type is read and written through the diagnostic model commands.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            return GetDiagnosticModel();
        }

        public iResponse SetDevType(string type)
        {
            return SetDiagnosticModel(type);
        }

        #endregion

        #region ISerialNumberModifiable members

        /// <summary>
        /// Serial number is read and written through the diagnostic IDN commands.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            return GetDiagnosticIDN();
        }

        public iResponse SetSerialNumber(string code)
        {
            return SetDiagnosticIDN(code);
        }

        #endregion

        #region IDevGUIDModifiable members

        /// <summary>
        /// Device GUID is read and written through the diagnostic GUID commands.
        /// </summary>
        public iResponse<DeviceGUID> GetDevGuid()
        {
            return GetDiagnosticGuid();
        }

        public iResponse SetDevGuid(DeviceGUID guid)
        {
            return SetDiagnosticGuid(guid);
        }

        #endregion

        #region IManufactureDateModifiable members

        /// <summary>
        /// Manufacture date maps to the diagnostic MFR date commands.
        /// </summary>
        public iResponse<DateTime> GetManufactureDate()
        {
            return GetDiagnosticMFRDate();
        }

        public iResponse SetManufactureDate(DateTime date)
        {
            return SetDiagnosticMFRDate(date);
        }

        #endregion

        #region ISystemDateTimeModifiable members

        /// <summary>
        /// System date and time map to the diagnostic LFR date commands, not to the MFR date used
        /// for the manufacture date.
        /// </summary>
        public iResponse<DateTime> GetSystemDateTime()
        {
            return GetDiagnosticLFRDate();
        }

        public iResponse SetSystemDateTime(DateTime dateTime)
        {
            return SetDiagnosticLFRDate(dateTime);
        }

        #endregion

        #region IKeyboardLockable members

        /// <summary>
        /// Keyboard locking uses the lock state: Close locks the keyboard and Open unlocks it.
        /// </summary>
        public iResponse SetKeyboardState(OpenCloseState state)
        {
            return SetLockState(state);
        }

        public iResponse LockKeyboard()
        {
            return SetLockState(OpenCloseState.Close);
        }

        public iResponse UnlockKeyboard()
        {
            return SetLockState(OpenCloseState.Open);
        }

        #endregion

        #region ILanguageModifiable members

        public iResponse<Languages> GetLanguage()
        {
            return GetSystemLanguage();
        }

        /// <summary>
        /// The language is written with the extra argument of SetSystemLanguage fixed to true.
        /// </summary>
        public iResponse SetLanguage(Languages language)
        {
            return SetSystemLanguage(language, true);
        }

        #endregion

        #region IRestartable members

        public iResponse Restart()
        {
            // Restart is carried out by the diagnostic system reboot command.
            return DiagnosticSystemReboot();
        }

        #endregion

        #region IShutDownable members

        public iResponse ShutDown()
        {
            // This device offers no shutdown through this interface, so callers always get
            // NotSupportedException.
            throw new NotSupportedException();
        }

        #endregion

        #region Calibrator

        /// <summary>
        /// 进入校验模式
        /// </summary>
        /// <returns></returns>
        public iResponse EnterCalibratorMode()
        {
            // Calibrator mode is switched on and off with SetCalibratorMode true and false.
            return SetCalibratorMode(true);
        }

        /// <summary>
        /// 退出校验模式
        /// </summary>
        /// <returns></returns>
        public iResponse ExitCalibratorMode()
        {
            return SetCalibratorMode(false);
        }

        /// <summary>
        /// Each of these measure switches only selects a MeasureChannelType and sets no further
        /// configuration.
        /// </summary>
        public iResponse ChangeToMeasure_mA()
        {
            return SetCalibratorMeasureFunction(MeasureChannelType.EM_mA);
        }

        public iResponse ChangeToMeasure_V()
        {
            return SetCalibratorMeasureFunction(MeasureChannelType.EM_V);
        }

        public iResponse ChangeToMeasure_mV()
        {
            return SetCalibratorMeasureFunction(MeasureChannelType.EM_mV);
        }

        public iResponse ChangeToMeasure_Switch()
        {
            return SetCalibratorMeasureFunction(MeasureChannelType.EM_Switch);
        }

        public iResponse ChangeToMeasure_Pulse()
        {
            return SetCalibratorMeasureFunction(MeasureChannelType.EM_Pulse);
        }

        public iResponse ChangeToMeasure_Hz()
        {
            return SetCalibratorMeasureFunction(MeasureChannelType.EM_Hz);
        }

        public iResponse ChangeToMeasure_TC(TCConfig config)
        {
            // Thermocouple measurement needs two commands in order: first select the TC function,
            // then send the sensor type, unit value, resolution, CJC type as an integer, and CJC
            // value. Both are passed to OnExecuteCheckError together.
            string commandA = "CALibrator:MEASure:FUNCtion TM_TC";
            string commandB = string.Format("CALibrator:MEASure:TCConfig {0},{1},{2},{3},{4}", config.TCSensorType, config.TCUnit.Value, config.Resolution, (int)config.CJCType, config.CJCValue);
            return OnExecuteCheckError(commandA, commandB);
        }

        public iResponse ChangeToMeasure_RTD()
        {
            return SetCalibratorMeasureFunction(MeasureChannelType.TM_RTD);
        }

        public iResponse ChangeToMeasure_OHM(OhmWires wireType)
        {
            // Ohm measurement reuses the RTD function. It selects RTD, reads the current RTD
            // configuration from the device, changes only the sensor type to Ω_400 and the wire
            // type, and writes it back, so the unit and resolution stay as the device had them.
            ChangeToMeasure_RTD();
            RTDConfig config = GetCalibrationMeasureRTDConfig().Result;
            config.RTDSensorType = RTDSensorType.Ω_400;
            config.WireType = wireType;
            return SetCalibrationMeasureRTDConfig(config);
        }

        public iResponse ChangeToMeasure_KOHM(OhmWires wireType)
        {
            // Same read-modify-write as ChangeToMeasure_OHM, but with the Ω_4000 sensor type for
            // the kilo-ohm range.
            ChangeToMeasure_RTD();
            RTDConfig config = GetCalibrationMeasureRTDConfig().Result;
            config.RTDSensorType = RTDSensorType.Ω_4000;
            config.WireType = wireType;
            return SetCalibrationMeasureRTDConfig(config);
        }

        public iResponse ChangeToMeasure_HART()
        {
            return SetCalibratorMeasureFunction(MeasureChannelType.EM_HART);
        }

        public iResponse ChangeToMeasure_PA()
        {
            return SetCalibratorMeasureFunction(MeasureChannelType.PA);
        }

        public iResponse ChangeToMeasure_FF()
        {
            return SetCalibratorMeasureFunction(MeasureChannelType.FF);
        }

        public iResponse ChangeToMeasure_ACDCV()
        {
            return SetCalibratorMeasureFunction(MeasureChannelType.ACDC_Volt);
        }

        public iResponse ChangeToMeasure_ExA()
        {
            return SetCalibratorMeasureFunction(MeasureChannelType.PM_ExtA);
        }

        public iResponse ChangeToMeasure_ExB()
        {
            return SetCalibratorMeasureFunction(MeasureChannelType.PM_ExtB);
        }

        public iResponse ChangeToMeasure_Diff()
        {
            return SetCalibratorMeasureFunction(MeasureChannelType.PM_Diff);
        }

        public iResponse ChangeToSource_Hz()
        {
            return SetCalibratorOutputFunction(SourceChannelType.ES_Hz);
        }

        public iResponse ChangeToSource_mA()
        {
            return SetCalibratorOutputFunction(SourceChannelType.ES_mA);
        }

        public iResponse ChangeToSource_V()
        {
            iResponse iResult = null;
            // On hardware that IsNewESHardware accepts, the voltage source uses the ES_V_H
            // function. Otherwise it uses ES_V.
            if (IsNewESHardware())
                iResult = ChangeToSource_V_H();
            else
                iResult = SetCalibratorOutputFunction(SourceChannelType.ES_V);
            return iResult;
        }

        public iResponse ChangeToSource_V_H()
        {
            return SetCalibratorOutputFunction(SourceChannelType.ES_V_H);
        }

        /// <summary>
        /// Selects the ES_V_L source function directly, with no hardware check.
        /// </summary>
        public iResponse ChangeToSource_V_L()
        {
            return SetCalibratorOutputFunction(SourceChannelType.ES_V_L);
        }

        public iResponse ChangeToSource_mV()
        {
            iResponse iResult = null;
            // On hardware that IsNewESHardware accepts, the mV source uses ES_mV. Otherwise the
            // ES_V function is selected.
            if (IsNewESHardware())
                iResult = SetCalibratorOutputFunction(SourceChannelType.ES_mV);
            else
                iResult = SetCalibratorOutputFunction(SourceChannelType.ES_V);
            return iResult;

        }

        public iResponse ChangeToSource_Pulse(PluseConfig config)
        {
            // The commands run in list order: select the pulse function, then, only when a config
            // is given, set amplitude and frequency and then the value. A null config only
            // switches the function.
            var pCommand = new List<string>();
            pCommand.Add("CALibrator:OUTPut:FUNCtion ES_Pulse");
            if (config != null)
            {
                pCommand.Add(string.Format("CALibrator:OUTPut:PULSeconfig {0},{1}", config.Amplitude, config.Herz));
                pCommand.Add(string.Format("CALibrator:OUTPut:VALUE {0}", config.SetValue));
            }
            return this.OnExecuteCheckError(pCommand.ToArray());
        }

        public iResponse ChangeToSource_ExA()
        {
            return SetCalibratorOutputFunction(SourceChannelType.PM_ExtAS);
        }

        public iResponse ChangeToSource_ExB()
        {
            return SetCalibratorOutputFunction(SourceChannelType.PM_ExtBS);
        }

        public iResponse ChangeToSource_Diff()
        {
            return SetCalibratorOutputFunction(SourceChannelType.PM_DiffS);
        }

        public iResponse ChangeToSource_OHM()
        {
            // Builds a fresh RTD config for ohm sourcing instead of reading the device's config:
            // sensor type Ω_400 converted from its name, unit parsed from code 1281, resolution 3,
            // and the tree wire type.
            RTDConfig config = new RTDConfig();
            config.RTDSensorType = RTDSensorTypeHelper.Converter(RTDSensorType.Ω_400.ToString());
            config.RTDUnit = Selbera.Domain.Unit.Parse(1281);
            config.Resolution = 3;
            config.WireType = OhmWires.tree;
            return SetCalibratorRTDOutputFunction(config);
        }

        public iResponse ChangeToSource_KOHM()
        {
            // Same as ChangeToSource_OHM, but the sensor type is Ω_4000.
            RTDConfig config = new RTDConfig();
            config.RTDSensorType = RTDSensorTypeHelper.Converter(RTDSensorType.Ω_4000.ToString());
            config.RTDUnit = Selbera.Domain.Unit.Parse(1281);
            config.Resolution = 3;
            config.WireType = OhmWires.tree;
            return SetCalibratorRTDOutputFunction(config);
        }

        /// <summary>
        /// ON or OFF
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            // Reads the measured value and parses it with TryParseMeasJumperSwitch into an
            // OpenCloseState.
            var scCommand = "CALibrator:MEASure:VALUE?";
            return OnExecute<OpenCloseState>(new AnalyseReturnValueHandler<OpenCloseState>(TryParseMeasJumperSwitch), scCommand);
        }

        #endregion

        #region Diagnostic
        /// <summary>
        /// 打开24v供电
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse Set24VState(Power24VState state)
        {
            // Open is sent as "1" and every other state as "0".
            string scCommand = string.Format("Diagnosis:24V {0}", state == Power24VState.Open ? "1" : "0");
            return OnExecuteCheckError(scCommand);
        }

        public iResponse Open24V()
        {
            return Set24VState(Selbera.Comm.Data.Common.Power24VState.Open);
        }

        public iResponse Close24V()
        {
            return Set24VState(Selbera.Comm.Data.Common.Power24VState.Close);
        }

        /// <summary>
        /// 查询24V供电状态
        /// </summary>
        /// <returns></returns>
        public iResponse<Power24VState> Get24VState()
        {
            // The query uses the DIAGnostic prefix, while the setter uses Diagnosis. The reply is
            // parsed by AnalyDIAGnostic24V.
            var scCommand = "DIAGnostic:24V?";
            return OnExecute<Power24VState>(new AnalyseReturnValueHandler<Power24VState>(DPC2ValueAnalyser.AnalyDIAGnostic24V), scCommand);
        }

        /// <summary>
        /// 气压双位置传感器四点测试校验
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetAutomDUALdata()
        {
            // Sends a fixed barometric-sensor data query and returns the raw reply string, with no
            // analyser.
            var scCommand = "CALibration:BARosensor:DATA? 3721,2";
            return OnExecute(scCommand);
        }

        public iResponse SetAutoSleep(int type)
        {
            // The integer is sent unchanged as the auto-sleep setting, with no range check in this
            // method.
            string scCommand = string.Format("SYSTem:BATTery:ASLeep {0}", (int)type);
            return OnExecuteCheckError(scCommand);
        }

        public iResponse SetAutoShutDown(int type)
        {
            // The integer is sent unchanged as the power-off time setting.
            string scCommand = string.Format("SYSTem:BATTery:POTime {0}", (int)type);
            return OnExecuteCheckError(scCommand);
        }

        public iResponse SetAutoCloseBackLight(Selbera.Comm.Devices.DPC2.BackLightOFFTime time)
        {
            // The backlight-off time is sent as the integer value of the enum member.
            string scCommand = string.Format("SYSTem:BATTery:BLOFf {0}", (int)time);
            return OnExecuteCheckError(scCommand);
        }

        public iResponse<BackLightOFFTime> GetAutoCloseBackLightTime()
        {
            string command = "SYSTem:BATTery:BLOFf?";
            // Parses the reply back into a BackLightOFFTime with AnalyseAutoCloseBackLightTime.
            var r = OnExecute<Selbera.Comm.Devices.DPC2.BackLightOFFTime>(new AnalyseReturnValueHandler<Selbera.Comm.Devices.DPC2.BackLightOFFTime>(DPC2ValueAnalyser.AnalyseAutoCloseBackLightTime), command);
            return r;
        }



        public iResponse<List<double>> GetBMPOrgValue()
        {
            var szCommand = "DIAGnostic:ATM:RAW?";
            // Requests the raw ATM readings and parses them into a list of doubles with
            // AnalyDIAGnosticATMRAW.
            return OnExecute<List<double>>(new AnalyseReturnValueHandler<List<double>>(DPC2ValueAnalyser.AnalyDIAGnosticATMRAW), szCommand);
        }
        #region Module

        private iResponse<string> GetModuleInfo(int address)
        {
            // The module address is placed into the command text, so address 3 gives
            // "DIAGnostic:MODule:COMMand 3:R:OVER". The raw reply string is returned unparsed.
            string command = string.Format("DIAGnostic:MODule:COMMand {0}:R:OVER", address);
            var r = OnExecute(command);
            return r;
        }
        #endregion

        #endregion
    }
}
