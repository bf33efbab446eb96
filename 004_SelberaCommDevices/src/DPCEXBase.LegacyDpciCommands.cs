/*
 * Implements the older DPCI text-command set on DPCEXBase. Each public member builds a short ASCII
 * command, such as "MSMD 1,0" to set a channel or "MSMD? 1" to query one, and sends it with
 * RunCommandString, RunCommand or RunCommandLongTimeout. It then either returns the success flag
 * or turns the reply strings into domain values such as Pressure, Voltage, CalibrationDataStruct
 * or an enum state. Typed reads pass a CmdParser_dpci_* object to the generic RunCommand<T>, while
 * the rest take a string[] reply and split it inline on commas, spaces or double quotes. The
 * private Parse* helpers share one shape: they read a string[] reply, set the out value and return
 * whether a value was found. The only state kept between calls is the OnOffLineState cache, and
 * several properties send a command on every get or set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.IO.Ports;
using Selbera.Domain;
using Selbera.Domain.I_O;
using Selbera.Domain.Util;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Selbera.Domain.Light;
using Selbera.Domain.Other;
using Selbera.Comm.Common.Utils;
using Selbera.Comm.Core;
using Selbera.Comm.Interfaces;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.Account;
using Selbera.Comm.Data.Indicator;
using Selbera.Comm.Data.Storage;
using Selbera.Comm.Data.Report;
using Selbera.Comm.Commands.Executing;
using Selbera.Comm.Commands.Executing.Common;
using Selbera.Comm.Commands.Executing.DPI;
using Selbera.Comm.Util;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Devices.DPCEX;
using Newtonsoft.Json;

namespace Selbera.Comm.Devices
{
    public partial class DPCEXBase : Devices.SCPI_ECHO_BaseDevice,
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
        IShutDownable,
        IPressureMeasurementReadable,
        IExternalPressureModuleSupportable,
        IMeasureItemChangable_mA,
        IMeasureItemChangable_V,
        IMeasureItemChangable_mV,
        IMeasureItemChangable_Hz,
        IMeasureItemChangable_OHM,
        IMeasureItemChangable_kOHM,
        IMeasureItemChangable_Switch,
        ISourceItemChangable_mAByExternalPower,
        ISourceItemChangable_mAByInnerPower,
        ISourceItemChangable_mV,
        ISourceItemChangable_V,
        ISourceItemChangable_Hz,
        ISourceItemChangable_OHM,
        ISourceItemChangable_kOHM,
        IMeasureValueReadable,
        IMeasureValueReadable_mA,
        IMeasureValueReadable_mV,
        IMeasureValueReadable_V,
        IMeasureValueReadable_Hz,
        IMeasureValueReadable_OHM,
        IMeasureValueReadable_kOHM,
        IMeasureValueReadable_Switch,
        ISourceValueModifiable,
        ISourceValueModifiable_mA,
        ISourceValueModifiable_mV,
        ISourceValueModifiable_V,
        ISourceValueModifiable_Hz,
        ISourceValueModifiable_OHM,
        ISourceValueModifiable_kOHM,
        I24VStateChangable
    {       
        // Cached result of the last RUNST? or PWEN? read; only those two reads update it, and
        // nothing sends it to the device.
        private OnOFFLineState _onOffLineState;
        // Reading this property sends nothing to the device. It returns whatever value was last
        // stored, and before any store it holds the default value of OnOFFLineState.
        public OnOFFLineState OnOffLineState
        {
            get { return _onOffLineState; }
            // The setter is private, so outside code can read the cached state but cannot
            // overwrite it.
            private set { _onOffLineState = value; }
        }       
    
        #region IVersionReadable 成员
        /// <summary>
        /// 读取版本号信息
        /// </summary>
        /// <returns></returns>
        public bool ReadVersion(out iVersion result)
        {
            iVersion i;
            // The second out value from RunCommand is not used; only result is returned to the
            // caller.
            return RunCommand<iVersion>("DVNO", new CmdParser_dpci_DVNO(), out result, out i);
        }

        // Assumes returnValue has at least one element; an empty or null array throws instead of
        // returning false.
        private bool ParseVersion(string[] returnValue, out iVersion result)
        {
            // Only the first reply element is read, and iAnalyzer.CSTVersionToiVersion does the
            // conversion. The method then reports true whatever that conversion produced.
            result = iAnalyzer.CSTVersionToiVersion(returnValue[0]);
            return true;
        }
        #endregion

        #region IVersionStringReadable 成员
        // This sends the same DVNO query and the same parser type as ReadVersion. Only the generic
        // argument differs, asking RunCommand for a string instead of an iVersion.
        public bool ReadVersionString(out string result)
        {
            string i;
            return RunCommand< string>("DVNO", new CmdParser_dpci_DVNO(), out result, out i);
        }
        #endregion

        #region IDevTypeModifiable 成员
        // Both branches send the requested type; only the log text differs.
        public bool SetDevType(int type)
        {
            // result starts as true and is ANDed with the one command outcome, so it ends up equal
            // to that command's success.
            bool result = true;
            // Zero is written out as the literal "DVTP 0". Any other integer, including a negative
            // one, is appended as given, so SetDevType(5) sends "DVTP 5".
            if (type == 0)
            {
                result &= RunCommandString("DVTP 0");
                Log.Debug("Set Device type = " + Enum.GetName(typeof(DevType), DevType.DPCXV));
            }
            else
            {
                result &= RunCommandString("DVTP " + type);
                Log.Debug("Set Device type = Unknown");
            }
            return result;
        }

        // This six-argument overload writes the full device-type record in one DVTP command,
        // instead of the single number the int overload sends.
        public bool SetDevType(DevType type, bool b, bool withSource, bool usePower, ResorceMode restorceMode, ControllerPressureModule cpm)
        {
            bool result = true;
            // The field order is fixed by the device: type, flag b, source, power, restore mode,
            // controller pressure module. Booleans go as 1 or 0 and enums as their integer values,
            // so "DVTP 3,1,0,1,2,0" sets type 3.
            result &= RunCommandString("DVTP " + (int)(type) + "," + (b ? 1 : 0) + "," + (withSource ? 1 : 0) + "," + (usePower ? 1 : 0) + "," + (int)(restorceMode) + "," + (int)(cpm));
            // Enum.GetName returns null for a value with no named member, so the log line then
            // ends right after the equals sign.
            Log.Debug("Set Device type = " + Enum.GetName(typeof(DevType), type));
            return result;
        }
        #endregion

        #region ISerialNumberModifiable 成员
        // The serial number is appended after one space with no quoting, so sn "AB123" sends "SENO
        // AB123". A null sn sends "SENO " with nothing after it.
        public bool SetSerialNumber(string sn)
        {
            return RunCommandString("SENO " + sn);
        }

        // The query is the bare mnemonic "SENO" with no question mark, the same text as the write
        // but with nothing after it. The reply goes to the CmdParser_dpci_SENO object.
        public bool ReadSerialNumber(out string result)
        {
            string i;
            return RunCommand<string>("SENO", new CmdParser_dpci_SENO(), out result, out i);
        }
        #endregion

        #region IDevGUIDModifiable 成员
        // This follows the same pattern as SetSerialNumber: the GUID text is appended to "SECR "
        // unchanged, and no format check is made.
        public bool SetDevGUID(string guid)
        {
            return RunCommandString("SECR " + guid);
        }

        public bool ReadDevGUID(out string result)
        {
            string i;
            return RunCommand<string>("SECR", new CmdParser_dpci_SECR(), out result, out i);
        }
        #endregion

        #region IManufactureDateModifiable 成员
        // In a custom format string, "/" is replaced by the current culture's date separator, so
        // the separator sent depends on the machine's culture settings.
        public bool SetManufactureDate(DateTime dt)
        {
            // Month and day are not padded, so 5 March 2021 is sent as "2021/3/5".
            return RunCommandString("MNDT " + dt.ToString("yyyy/M/d"));
        }

        // This reads back with the same MNDT mnemonic used for the write, with no question mark,
        // through CmdParser_dpci_MNDT.
        public bool ReadManufactureDate(out DateTime result)
        {
            DateTime i;
            return RunCommand<DateTime>("MNDT", new CmdParser_dpci_MNDT(), out result, out i);
        }

        private bool ParseManufactureDate(string[] returnValue, out DateTime result)
        {
            // UtcNow is only a placeholder; callers should check the return value, because on a
            // failed parse TryParse resets the result to DateTime.MinValue.
            result = DateTime.UtcNow;
            // A null or empty reply skips parsing and returns false, so result keeps the UtcNow
            // placeholder.
            if (returnValue != null && returnValue.Length >= 1)
            {
                // The device replies with comma-separated fields, so "2021,3,5" becomes "2021/3/5"
                // for DateTime.TryParse.
                string strDT = returnValue[0].Replace(",", "/");//方便转换        
                // DateTime.TryParse follows the current culture. A year-first text such as
                // "2021/3/5" parses as 5 March 2021 when that culture accepts a year-first order.
                return DateTime.TryParse(strDT, out result);
            }
            return false;
        }
        #endregion

        #region ISystemDateTimeModifiable 成员
        public bool SetSystemTimeValue(DateTime dt)
        {
            // Only year, month and day are sent, each without leading zeros, so 5 March 2021 is
            // sent as "2021,3,5"; no time of day is sent.
            return RunCommandString("SYTM " + dt.Year + "," + dt.Month + "," + dt.Day);
            //用这种方式保存才可以保存为 1，1，1这种，不然会保存为 01，不符合格式规定
        }

        // This reads the SYTM value through CmdParser_dpci_SYTM, using the same bare mnemonic as
        // the write.
        public bool ReadSystemTimeValue(out DateTime result)
        {
            DateTime i;
            return RunCommand<DateTime>("SYTM", new CmdParser_dpci_SYTM(), out result, out i);
        }

        private bool ParseSystemTime(string[] returnValue, out DateTime result)
        {
            // If the reply is null or empty, result stays at the current UTC time and the method
            // returns false.
            result = DateTime.UtcNow;
            if (returnValue != null && returnValue.Length >= 1)
            {
                // The commas become colons, so "12,30,5" parses as the time 12:30:05 on today's
                // date.
                string strDT = returnValue[0].Replace(",", ":");//方便转换        
                return DateTime.TryParse(strDT, out result);
            }
            return false;
        }
        #endregion

        #region IKeyboardLockable 成员
        // On sends "KBLK 1". Off, Unknown or any other state sends "KBLK 0". The int cast is
        // applied to a value that is already an int, so it changes nothing.
        public bool SetKeyboardLockState(OpenCloseState state)
        {
            return RunCommandString("KBLK " + (int)(state == OpenCloseState.On ? 1 : 0));
        }

        public bool ReadKeyboardLockState(out OpenCloseState result)
        {
            OpenCloseState i;
            return RunCommand<OpenCloseState>("KBLK", new CmdParser_dpci_KBLK(), out result, out i);
        }

        // returnValue must hold at least one element, because element 0 is read with no null or
        // length check. A null or empty array throws instead of returning false.
        private bool ParseKeyboardLockState(string[] returnValue, out OpenCloseState result)
        {

            // Any non-empty value other than "1", including "0" and unexpected text, maps to Off
            // and still reports success.
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                result = (returnValue[0].Equals("1") ? OpenCloseState.On : OpenCloseState.Off);
                return true;
            }
            // Only a null or empty first element reaches here, and it gives Unknown with false.
            result = OpenCloseState.Unknown;
            return false;
        }
        #endregion
        #region ILanguageModifiable 成员
        // The enum value is lowered by one before it is sent, so the Languages member with value 1
        // goes out as "LANG 0". ParseLanguage adds the one back when the reply is read.
        public bool SetLanguage(Languages language)
        {
            return RunCommandString("LANG " + ((int)language - 1));
        }

        public bool ReadLanguage(out Languages result)
        {
            Languages i;
            return RunCommand<Languages>("LANG", new CmdParser_dpci_LANG(), out result, out i);
        }

        private bool ParseLanguage(string[] returnValue, out Languages result)
        {
            // result starts as Unknown, so an empty reply leaves Unknown and returns false.
            result = Languages.Unknown;
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                // The device index is shifted by one before the enum lookup, so a reply of "0"
                // maps to the Languages member whose value is 1. A value with no matching member
                // still parses through Enum.Parse, and non-numeric text throws.
                result = (Languages)Enum.Parse(typeof(Languages), (Convert.ToString(DataConverter.ICStringToInt32(returnValue[0]) + 1)));
                return true;
            }
            return false;
        }
        #endregion
        #region IRestartable 成员
        // RSTT is sent with no arguments. The return value reports only whether the command
        // exchange succeeded.
        public bool SetRestart()
        {
            return RunCommandString("RSTT");
        }
        #endregion
        #region IShutDownable 成员
        // SHDN is sent bare, like RSTT.
        public bool SetShutdown()
        {
            return RunCommandString("SHDN");
        }
        #endregion
        #region IPressureMeasurementReadable 成员
        /// <summary>
        /// 读取表类气压测量
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        public bool ReadPressureMeasurement(out Pressure result)
        {
            Pressure i;
            // MSMP is sent with no question mark or channel index. The reply is handled by
            // CmdParser_dpci_MSMP, and the second out value is not used.
            bool temp = RunCommand<Pressure>("MSMP", new CmdParser_dpci_MSMP(), out result, out i);
            return temp;
        }

        private bool ParsePressureMeasurement(string[] returnValue, out Pressure result)
        {
            // Pressure is a nullable reference type, since ExternalPressureValue can return null
            // for it. So default here leaves result null when the reply is missing.
            result = default(Pressure);
            if (returnValue != null && returnValue.Length >= 1)
            {
                // The unit is fixed to absolute kPa; the reply carries only the number.
                result = new Pressure(DataConverter.ICStringToDouble(returnValue[0]), Unit.Parse("kPa.a"));
                return true;
            }
            return false;
        }
        #endregion

        #region IExternalPressureModuleSupportable 成员
        // This returns a constant true with no device query, unlike SupportPressureModule and
        // SupportTemperatureModule, which ask the device each time.
        public bool SupportExternalPressureModule
        {
            get { return true; }
        }

        #region IExternalPressureModuleSupportable 成员


        // val is appended with plain string concatenation, which formats the double in the current
        // culture, not the invariant culture that SetSourceValue uses. An absolute value of 101.3
        // sends "EXPR 101.3,1".
        public bool SetExternalInterModuleMeasureValue(PressureType pType, double val)
        {
            // Only the absolute and gauge pressure types add a suffix; any other type sends the
            // value with no type field.
            string str = "EXPR " + val;
            if (pType == PressureType.AbsolutePressure)
            {
                str += ",1";//外接绝压模块
            }
            else if (pType == PressureType.GaugePressure)
            {
                str += ",0";//外接表压模块
            }
            return RunCommand(str);
        }
        #endregion

        #region IExternalPressureModuleSupportable 成员


        public bool SetExternalPressureModuleModel(PressureModuleModel pModuleModel, PressureRange pRange)
        {
            // This whitelist sets the allowed ranges: Silicon takes PG1 to PG5, Pt1000 takes PG1
            // to PG3, and UPG and UPA take PG1 to PG4. Any other pair returns false without
            // sending a command.
            if (
            (pModuleModel == PressureModuleModel.Silicon &&
            (pRange == PressureRange.PG1 ||
             pRange == PressureRange.PG2 ||
             pRange == PressureRange.PG3 ||
             pRange == PressureRange.PG4 ||
             pRange == PressureRange.PG5))
            ||
            (pModuleModel == PressureModuleModel.Pt1000 &&
            (pRange == PressureRange.PG1 ||
             pRange == PressureRange.PG2 ||
             pRange == PressureRange.PG3))
            ||
            (pModuleModel == PressureModuleModel.UPG &&
            (pRange == PressureRange.PG1 ||
             pRange == PressureRange.PG2 ||
             pRange == PressureRange.PG3 ||
             pRange == PressureRange.PG4))
            ||
            (pModuleModel == PressureModuleModel.UPA &&
            (pRange == PressureRange.PG1 ||
             pRange == PressureRange.PG2 ||
             pRange == PressureRange.PG3 ||
             pRange == PressureRange.PG4))
            )
            {
                // Both enums go as their integer values, so a model valued 2 with a range valued 3
                // sends "ESPM 2,3".
                return RunCommand("ESPM " + (int)(pModuleModel) + "," + (int)(pRange));
            }
            return false;
        }
        #endregion

        #region IExternalPressureModuleSupportable 成员


        // The date fields always come from the PC's local clock at call time, not from the date
        // fields in cs.
        public bool SetExternalPressureModuleCalibrationData(PressureModuleModel model, PressureRange range, PressureType type, CalibrationDataStruct cs)
        {
            // The command is built as "ECAL model,range,type,stand,indicator,year,month,day". The
            // first three fields are enum integers, and the two readings pass through
            // DataConverter.FormalizeDoubleString.
            string str = "ECAL ";
            str += (int)model + "," + (int)range + "," + (int)type + ",";
            str += DataConverter.FormalizeDoubleString(cs.StandValue) + ",";
            str += DataConverter.FormalizeDoubleString(cs.IndicatorValue) + ",";
            str += DataConverter.IntToICString(DateTime.Now.Year) + ",";
            str += DataConverter.IntToICString(DateTime.Now.Month) + ",";
            str += DataConverter.IntToICString(DateTime.Now.Day);
            return RunCommand(str);
        }

        // times is sent as the fourth argument of "ECAL?" through DataConverter.IntToICString.
        // result starts as a new CalibrationDataStruct, so a failure still hands back an empty
        // struct.
        public bool ReadExternalPressureModuleCalibrationData(PressureModuleModel model, PressureRange range, PressureType type, int times, out CalibrationDataStruct result)
        {
            result = new CalibrationDataStruct();
            string str = "ECAL? ";
            str += (int)model + "," + (int)range + "," + (int)type + ",";
            str += DataConverter.IntToICString(times);
            string[] returnValue;
            // r is tested first in the condition below, so a failed command returns false before
            // returnValue is indexed.
            bool r = RunCommand(str, out returnValue);
            // The reply is five comma-separated fields in this order: standard value, indicator
            // value, year, month, day. Fewer fields throw IndexOutOfRange.
            if (r && !string.IsNullOrEmpty(returnValue[0]) && !returnValue[0].Contains("No Calibration Data"))
            {
                string[] rs = returnValue[0].Split(new char[] { ',' });
                result.StandValue = DataConverter.ICStringToDouble(rs[0]);
                result.IndicatorValue = DataConverter.ICStringToDouble(rs[1]);
                result.Year = DataConverter.ICStringToInt32(rs[2]);
                result.Month = DataConverter.ICStringToInt32(rs[3]);
                result.Day = DataConverter.ICStringToInt32(rs[4]);
                return true;
            }
            return false;
        }

        // The reply is split on double quotes, so rs[1] and rs[3] keep their commas and each list
        // gets all of its values.
        private bool ParseMultiPointCalibrationData1(string[] returnValue, out CalibrationDataStruct result)
        {
            // result is created before any checks, so a reply with no data still returns a new,
            // empty struct along with false.
            result = new CalibrationDataStruct();
            if (!string.IsNullOrEmpty(returnValue[0]) && !returnValue[0].Contains("No Calibration Data"))
            {
                // For the reply 3,"1,2,3","10,20,30",2021,3,5 the split gives rs[0]="3,",
                // rs[1]="1,2,3", rs[2]=",", rs[3]="10,20,30" and rs[4]=",2021,3,5". Fewer than
                // four quotes throws at rs[3] or rs[4].
                string[] rs = returnValue[0].Split(new char[] { '"' });
                // The comma is stripped from "3," to leave "3". PointCount is taken from this text
                // and is not compared with the number of values parsed from the lists.
                result.PointCount = DataConverter.ICStringToInt32(rs[0].Replace(",", ""));
                List<double> tempPoints = new List<double>();
                // All is used as a loop here. The lambda always returns true, so every element is
                // visited and the bool result is discarded.
                rs[1].Split(new char[] { ',' }).All(t =>
                {
                    tempPoints.Add(DataConverter.ICStringToDouble(t));
                    return true;
                });
                // AddRange appends to the lists the new CalibrationDataStruct already holds, so
                // this needs ListPoints and ListStands to exist after construction.
                // ParseQuotedCalibrationData instead assigns new lists itself.
                result.ListPoints.AddRange(tempPoints);

                // AddRange has already copied the values, so clearing tempPoints for the second
                // list leaves ListPoints unchanged.
                tempPoints.Clear();
                rs[3].Split(new char[] { ',' }).All(t =>
                {
                    tempPoints.Add(DataConverter.ICStringToDouble(t));
                    return true;
                });
                result.ListStands.AddRange(tempPoints);


                // rs[4]=",2021,3,5" splits into "", "2021", "3" and "5", so Year=2021, Month=3 and
                // Day=5.
                string[] sts = rs[4].Split(new char[] { ',' });
                result.Year = DataConverter.ICStringToInt32(sts[1]);
                result.Month = DataConverter.ICStringToInt32(sts[2]);
                result.Day = DataConverter.ICStringToInt32(sts[3]);
                return true;
            }
            return false;
        }

        // This runs the same steps as ParseMultiPointCalibrationData1, line for line: points come
        // from rs[1], standards from rs[3] and the date from rs[4].
        private bool ParseMultiPointCalibrationData2(string[] returnValue, out CalibrationDataStruct result)
        {
            result = new CalibrationDataStruct();
            if (!string.IsNullOrEmpty(returnValue[0]) && !returnValue[0].Contains("No Calibration Data"))
            {
                string[] rs = returnValue[0].Split(new char[] { '"' });
                result.PointCount = DataConverter.ICStringToInt32(rs[0].Replace(",", ""));
                List<double> tempPoints = new List<double>();
                rs[1].Split(new char[] { ',' }).All(t =>
                {
                    tempPoints.Add(DataConverter.ICStringToDouble(t));
                    return true;
                });
                result.ListPoints.AddRange(tempPoints);

                tempPoints.Clear();
                rs[3].Split(new char[] { ',' }).All(t =>
                {
                    tempPoints.Add(DataConverter.ICStringToDouble(t));
                    return true;
                });
                result.ListStands.AddRange(tempPoints);


                string[] sts = rs[4].Split(new char[] { ',' });
                result.Year = DataConverter.ICStringToInt32(sts[1]);
                result.Month = DataConverter.ICStringToInt32(sts[2]);
                result.Day = DataConverter.ICStringToInt32(sts[3]);
                return true;
            }
            return false;
        }

        // The reply is five comma-separated fields. For example, "12.5,12.48,2021,3,5" gives
        // StandValue 12.5, IndicatorValue 12.48 and the date 2021-3-5. returnValue needs at least
        // one element.
        private bool ParseSinglePointCalibrationData(string[] returnValue, out CalibrationDataStruct result)
        {
            result = new CalibrationDataStruct();
            if (!string.IsNullOrEmpty(returnValue[0]) && !returnValue[0].Contains("No Calibration Data"))
            {
                string[] rs = returnValue[0].Split(new char[] { ',' });
                result.StandValue = DataConverter.ICStringToDouble(rs[0]);
                result.IndicatorValue = DataConverter.ICStringToDouble(rs[1]);
                result.Year = DataConverter.ICStringToInt32(rs[2]);
                result.Month = DataConverter.ICStringToInt32(rs[3]);
                result.Day = DataConverter.ICStringToInt32(rs[4]);
                return true;
            }
            return false;
        }

        // This is the same parsing as ParseMultiPointCalibrationData1 and
        // ParseMultiPointCalibrationData2, with the same field positions and the same append into
        // the struct's existing lists.
        private bool ParseMultiPointCalibrationData3(string[] returnValue, out CalibrationDataStruct result)
        {
            result = new CalibrationDataStruct();
            if (!string.IsNullOrEmpty(returnValue[0]) && !returnValue[0].Contains("No Calibration Data"))
            {
                string[] rs = returnValue[0].Split(new char[] { '"' });
                result.PointCount = DataConverter.ICStringToInt32(rs[0].Replace(",", ""));
                List<double> tempPoints = new List<double>();
                rs[1].Split(new char[] { ',' }).All(t =>
                {
                    tempPoints.Add(DataConverter.ICStringToDouble(t));
                    return true;
                });
                result.ListPoints.AddRange(tempPoints);

                tempPoints.Clear();
                rs[3].Split(new char[] { ',' }).All(t =>
                {
                    tempPoints.Add(DataConverter.ICStringToDouble(t));
                    return true;
                });
                result.ListStands.AddRange(tempPoints);


                string[] sts = rs[4].Split(new char[] { ',' });
                result.Year = DataConverter.ICStringToInt32(sts[1]);
                result.Month = DataConverter.ICStringToInt32(sts[2]);
                result.Day = DataConverter.ICStringToInt32(sts[3]);
                return true;
            }
            return false;
        }

        #endregion

        #region IExternalPressureModuleSupportable 成员         

        // The command is "ECALP? model,range,type," with a trailing comma and no index argument.
        // That sets it apart from the ECAL? overload that takes times.
        public bool ReadExternalPressureModuleCalibrationData(PressureModuleModel model, PressureRange range, PressureType type, out CalibrationDataStruct result)
        {
            result = new CalibrationDataStruct();
            string str = "ECALP? ";
            str += (int)model + "," + (int)range + "," + (int)type + ",";
            string[] returnValue;
            bool r = RunCommand(str, out returnValue);
            // Unlike the ECAL? read, this does not check r, so a failed command with a null
            // returnValue throws here.
            if (!string.IsNullOrEmpty(returnValue[0]) && !returnValue[0].Contains("No Calibration Data"))
            {
                string[] rs = returnValue[0].Split(new char[] { '"' });
                result.PointCount = DataConverter.ICStringToInt32(rs[0].Replace(",", ""));
                List<double> tempPoints = new List<double>();

                // ECALP? puts the standards before the points, so the fields fill ListStands then
                // ListPoints, the opposite order from the other multi-point parsers.
                rs[1].Split(new char[] { ',' }).All(t =>
                {
                    tempPoints.Add(DataConverter.ICStringToDouble(t));
                    return true;
                });
                result.ListStands.AddRange(tempPoints);

                tempPoints.Clear();
                rs[3].Split(new char[] { ',' }).All(t =>
                {
                    tempPoints.Add(DataConverter.ICStringToDouble(t));
                    return true;
                });
                result.ListPoints.AddRange(tempPoints);

                // As in the other multi-point parsers, sts[0] is the empty text before the first
                // comma, so the date starts at sts[1].
                string[] sts = rs[4].Split(new char[] { ',' });
                result.Year = DataConverter.ICStringToInt32(sts[1]);
                result.Month = DataConverter.ICStringToInt32(sts[2]);
                result.Day = DataConverter.ICStringToInt32(sts[3]);

                return true;
            }
            return false;
        }
        // The command is "CALIBRATIONITEMS model,range,type". Only the first reply element is
        // wrapped, unparsed, in a JsonText, and any further elements are ignored.
        public JsonText ReadAllExternalCalibrationData(PressureModuleModel model, PressureRange range, PressureType type)
        {
            string str = "CALIBRATIONITEMS " + (int)model + "," + (int)range + "," + (int)type;
            string[] returnValue;
            bool r = RunCommand(str, out returnValue);
            // This returns null only when there is no reply; a failed command that still returned
            // text is wrapped as JSON anyway.
            if (returnValue == null || returnValue.Length < 1)
            {
                return null;
            }
            else
            {
                JsonText jt = new JsonText(returnValue[0]);
                return jt;
            }
        }
        private bool ParseQuotedCalibrationData(string[] returnValue, out CalibrationDataStruct result)
        {
            result = new CalibrationDataStruct();
            // This checks for null and length before indexing, so a missing reply gives an empty
            // struct and false instead of an exception.
            if (returnValue != null && returnValue.Length >= 1 && !returnValue[0].Contains("No Calibration Data"))
            {
                // Splitting on the double quote character gives: rs[0] is the count followed by a
                // comma, rs[1] is the quoted standards list, rs[2] is the separator, rs[3] is the
                // points list, and rs[4] holds the date. The date's first comma-separated field is
                // skipped.
                string[] rs = returnValue[0].Split(new char[] { '"' });//先用两个引起把日期时间剥离
                // Convert.ToUInt16 throws on non-numeric text or on values outside 0 to 65535.
                result.PointCount = Convert.ToUInt16(rs[0].Replace(",", ""));
                List<double> tempPoints = new List<double>();

                rs[1].Split(new char[] { ',' }).All(t =>
                {
                    tempPoints.Add(DataConverter.ICStringToDouble(t));
                    return true;
                });
                // A new list is assigned here, replacing whatever the constructor set. The
                // multi-point parsers append to the existing lists instead.
                result.ListStands = new List<double>();
                result.ListStands.AddRange(tempPoints);

                tempPoints.Clear();
                rs[3].Split(new char[] { ',' }).All(t =>
                {
                    tempPoints.Add(DataConverter.ICStringToDouble(t));
                    return true;
                });
                result.ListPoints = new List<double>();
                result.ListPoints.AddRange(tempPoints);

                string[] sts = rs[4].Replace("\"", "").Split(new char[] { ',' });
                // sts[0] is the empty text before the first comma, so year, month and day start at
                // index 1.
                result.Year = Convert.ToUInt16(sts[1]);
                result.Month = Convert.ToUInt16(sts[2]);
                result.Day = Convert.ToUInt16(sts[3]);

                return true;
            }
            return false;
        }
        // Unlike the ECAL write, ECALP sends no date fields. The string is "ECALP
        // model,range,type,stand,indicator".
        public bool SetExternalPressureModuleCalibrationDataP(PressureModuleModel model, PressureRange range, PressureType type, CalibrationDataStruct cs)
        {
            string str = "ECALP ";
            str += (int)model + "," + (int)range + "," + (int)type + ",";
            str += DataConverter.FormalizeDoubleString(cs.StandValue) + ",";
            str += DataConverter.FormalizeDoubleString(cs.IndicatorValue);
            return RunCommand(str);
        }
        #endregion
         // A blank or whitespace-only first element gives 0 with false. Otherwise
         // DataConverter.ICStringToInt32 converts it, and the method reports true whatever that
         // conversion yields.
         private bool ParseInt32Value(string[] returnValue, out int result)
        {
            if (string.IsNullOrWhiteSpace(returnValue[0]))
            {
                result = 0;
                return false;
            }
            else
            {
                result = DataConverter.ICStringToInt32(returnValue[0]);
                return true;
            }
        }
        // This does the same as ParseInt32Value, with the same blank check and the same
        // conversion.
        private bool ParseInt32Count(string[] returnValue, out int result)
        {
            if (string.IsNullOrWhiteSpace(returnValue[0]))
            {
                result = 0;
                return false;
            }
            else
            {
                result = DataConverter.ICStringToInt32(returnValue[0]);
                return true;
            }
        }
        #endregion
        #region IMeasureItemChangable_mA 成员
        // channelIndex is sent unchecked, so ChangeMeasureItemTo_mA(2) sends "MSMD 2,0".
        public bool ChangeMeasureItemTo_mA(int channelIndex)
        {
            // The MSMD measure codes are mA=0, mV=1, V=2, Hz=3, ohm=4, kohm=5, switch=6.
            return RunCommandString("MSMD " + channelIndex + ",0");
        }
        #endregion

        #region IMeasureItemChangable_mV 成员

        public bool ChangeMeasureItemTo_mV(int channelIndex)
        {
            return RunCommandString("MSMD " + channelIndex + ",1");
        }
        #endregion

        #region IMeasureItemChangable_V 成员

        public bool ChangeMeasureItemTo_V(int channelIndex)
        {
            return RunCommandString("MSMD " + channelIndex + ",2");
        }
        #endregion

        #region IMeasureItemChangable_Hz 成员

        public bool ChangeMeasureItemTo_Hz(int channelIndex)
        {
            return RunCommandString("MSMD " + channelIndex + ",3");
        }
        #endregion

        #region IMeasureItemChangable_OHM 成员

        public bool ChangeMeasureItemTo_OHM(int channelIndex)
        {
            return RunCommandString("MSMD " + channelIndex + ",4");
        }
        #endregion

        #region IMeasureItemChangable_kOHM 成员

        public bool ChangeMeasureItemTo_kOHM(int channelIndex)
        {
            return RunCommandString("MSMD " + channelIndex + ",5");            
        }
        #endregion

        #region IMeasureItemChangable_Switch 成员

        // For example, ChangeMeasureItemTo_Switch(1) sends "MSMD 1,6".
        public bool ChangeMeasureItemTo_Switch(int channelIndex)
        {
            return RunCommandString("MSMD " + channelIndex + ",6");            
        }
        #endregion

        #region ISourceItemChangable_mAByExternalPower 成员

        public bool ChangeSourceItemTo_mAByExternalPower(int channelIndex)
        {
            // The SRMD source codes are not in the same order as the measure codes: external-power
            // mA=0, internal-power mA=1, V=2, mV=3, Hz=5, ohm=6, kohm=7. Code 4 is not used here.
            return RunCommandString("SRMD " + channelIndex + ",0");            
        }
        #endregion

        #region ISourceItemChangable_mAByInnerPower 成员

        public bool ChangeSourceItemTo_mAByInnerPower(int channelIndex)
        {
            return RunCommandString("SRMD " + channelIndex + ",1");            
        }
        #endregion

        #region ISourceItemChangable_mV 成员

        // Here mV is code 3, while V is code 2 in ChangeSourceItemTo_V, so the pair is in the
        // reverse order from the measure codes.
        public bool ChangeSourceItemTo_mV(int channelIndex)
        {
            return RunCommandString("SRMD " + channelIndex + ",3");            
        }
        #endregion

        #region ISourceItemChangable_V 成员

        public bool ChangeSourceItemTo_V(int channelIndex)
        {
            return RunCommandString("SRMD " + channelIndex + ",2");           
        }
        #endregion

        #region ISourceItemChangable_Hz 成员

        public bool ChangeSourceItemTo_Hz(int channelIndex)
        {
            return RunCommandString("SRMD " + channelIndex + ",5");            
        }
        #endregion

        #region ISourceItemChangable_OHM 成员

        public bool ChangeSourceItemTo_OHM(int channelIndex)
        {
            return RunCommandString("SRMD " + channelIndex + ",6");           
        }
        #endregion

        #region ISourceItemChangable_kOHM 成员

        public bool ChangeSourceItemTo_kOHM(int channelIndex)
        {
            // For example, ChangeSourceItemTo_kOHM(1) sends "SRMD 1,7".
            return RunCommandString("SRMD " + channelIndex + ",7");           
        }
        #endregion

        #region IMeasureValueReadable 成员
        // This takes the query "MSMD? n" directly rather than through a parser object. The unit
        // code is turned into its symbol text with Unit.Parse(int).Symbol, so result holds a unit
        // string, not a Unit object.
        public bool ReadMeasureValue(int channelIndex, out ValueAndUnit result)
        {
            string[] returnValue;
            bool r = RunCommand("MSMD? " + channelIndex, out returnValue);
            if (returnValue != null)
            {
                // This reads fields [1] and [2] of the reply, so it needs at least three elements.
                // Only null is checked, and r is ignored.
                result = new ValueAndUnit(DataConverter.ICStringToDouble(returnValue[1]), Unit.Parse(DataConverter.ICStringToInt32(returnValue[2])).Symbol);
                return true;
            }
            // Only a null reply reaches here, and it gives an empty ValueAndUnit with false.
            result = new ValueAndUnit();
            return false;
        }

        private bool ParseValueAndUnit(string[] returnValue, out ValueAndUnit result)
        {
            result = default(ValueAndUnit);
            // returnValue must hold at least one element, because element 0 is read without a
            // length check. A reply with no space throws at ss[1].
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                string[] ss = returnValue[0].Split(new char[] { ' ' });
                // The reply is expected as a value, a space, then a numeric unit code, for example
                // "4.000 12".
                result = new ValueAndUnit(DataConverter.ICStringToDouble(ss[0]), Unit.Parse(DataConverter.ICStringToInt32(ss[1])).Symbol);
                return true;
            }
            return false;
        }
        #endregion

        #region IMeasureValueReadable_mA 成员

        

        // Every typed measure read sends the same "MSMD? n" query with CmdParser_dpci_MSMD. Only
        // the generic type argument differs between them.
        public bool ReadMeasureValue_mA(int channelIndex, out Current result)
        {
            Current i;
            return RunCommand<Current>("MSMD? " + channelIndex, new CmdParser_dpci_MSMD(), out result, out i);
        }

        // The first element is split on a space. A reply like "4.000 5" gives the value 4.000 and
        // the unit from code 5, so the unit comes from the reply, not from the method.
        private bool ParseCurrent(string[] returnValue, out Current result)
        {
            if (returnValue != null && returnValue.Length >= 1)
            {
                string[] ss = returnValue[0].Split(new char[] { ' ' });
                result = new Current(DataConverter.ICStringToDouble(ss[0]), Unit.Parse(DataConverter.ICStringToInt32(ss[1])));
                return true;
            }
            result = default(Current);
            return false;
        }
        #endregion

        #region IMeasureValueReadable_mV 成员

        

        public bool ReadMeasureValue_mV(int channelIndex, out Voltage result)
        {
            Voltage i;
            return RunCommand<Voltage>("MSMD? " + channelIndex, new CmdParser_dpci_MSMD(), out result, out i);
        }


        // Despite the milli prefix, the unit comes from the code in the reply, just as in
        // ParseVoltage, which is otherwise identical.
        private bool ParseMilliVoltage(string[] returnValue, out Voltage result)
        {
            if (returnValue != null && returnValue.Length >= 1)
            {
                string[] ss = returnValue[0].Split(new char[] { ' ' });
                result = new Voltage(DataConverter.ICStringToDouble(ss[0]), Unit.Parse(DataConverter.ICStringToInt32(ss[1])));
                return true;
            }
            result = default(Voltage);
            return false;
        }
        #endregion

        #region IMeasureValueReadable_V 成员
        public bool ReadMeasureValue_V(int channelIndex, out Voltage result)
        {
            Voltage i;
            return RunCommand<Voltage>("MSMD? " + channelIndex, new CmdParser_dpci_MSMD(), out result, out i);
        }
        // This gives the same result as ParseMilliVoltage for the same reply. A missing space
        // throws at ss[1].
        private bool ParseVoltage(string[] returnValue, out Voltage result)
        {
            if (returnValue != null && returnValue.Length >= 1)
            {
                string[] ss = returnValue[0].Split(new char[] { ' ' });
                result = new Voltage(DataConverter.ICStringToDouble(ss[0]), Unit.Parse(DataConverter.ICStringToInt32(ss[1])));
                return true;
            }
            result = default(Voltage);
            return false;
        }
        #endregion

        #region IMeasureValueReadable_Hz 成员
        public bool ReadMeasureValue_Hz(int channelIndex, out Frequency result)
        {
            Frequency i;
            return RunCommand<Frequency>("MSMD? " + channelIndex, new CmdParser_dpci_MSMD(), out result, out i);
        }
        // This uses the same "value unitcode" layout as ParseCurrent and gives a Frequency.
        private bool ParseFrequency(string[] returnValue, out Frequency result)
        {
            if (returnValue != null && returnValue.Length >= 1)
            {
                string[] ss = returnValue[0].Split(new char[] { ' ' });
                result = new Frequency(DataConverter.ICStringToDouble(ss[0]), Unit.Parse(DataConverter.ICStringToInt32(ss[1])));
                return true;
            }
            result = default(Frequency);
            return false;
        }
        #endregion

        #region IMeasureValueReadable_OHM 成员
        public bool ReadMeasureValue_OHM(int channelIndex, out Resistance result)
        {
            Resistance i;
            return RunCommand<Resistance>("MSMD? " + channelIndex, new CmdParser_dpci_MSMD(), out result, out i);
        }
        private bool ParseResistance(string[] returnValue, out Resistance result)
        {
            if (returnValue != null && returnValue.Length >= 1)
            {
                // The resistance reply has a prefix before the first comma; the part after it
                // holds the value and the unit code.
                string[] ss = returnValue[0].Split(new char[] { ',' })[1].Split(new char[] { ' ' });
                result = new Resistance(DataConverter.ICStringToDouble(ss[0]), Unit.Parse(DataConverter.ICStringToInt32(ss[1])));
                return true;
            }
            result = default(Resistance);
            return false;
        }
        #endregion
        #region IMeasureValueReadable_kOHM 成员
        public bool ReadMeasureValue_kOHM(int channelIndex, out Resistance result)
        {
            Resistance i;
            return RunCommand<Resistance>("MSMD? " + channelIndex, new CmdParser_dpci_MSMD(), out result, out i);
        }
        // This is identical to ParseResistance. The unit is taken from the reply code, so
        // kilo-ohms come out only when the device reports them.
        private bool ParseKiloResistance(string[] returnValue, out Resistance result)
        {
            if (returnValue != null && returnValue.Length >= 1)
            {
                string[] ss = returnValue[0].Split(new char[] { ',' })[1].Split(new char[] { ' ' });
                result = new Resistance(DataConverter.ICStringToDouble(ss[0]), Unit.Parse(DataConverter.ICStringToInt32(ss[1])));
                return true;
            }
            result = default(Resistance);
            return false;
        }
        #endregion

        #region IMeasureValueReadable_Switch 成员 

        // This sends the same "MSMD? n" query as the numeric reads, with OnOFFLineState as the
        // requested type.
        public bool ReadMeasureValue_Switch(int channelIndex, out OnOFFLineState result)
        {
            OnOFFLineState i;
            return RunCommand<OnOFFLineState>("MSMD? " + channelIndex, new CmdParser_dpci_MSMD(), out result, out i);
        }

        private bool ParseSwitchMeasureState(string[] returnValue, out OnOFFLineState result)
        {
            // The comparisons are exact and case-sensitive with no trimming, so a reply such as "1
            // " or "1\r" gives Unknown and false. returnValue[0] must not be null.
            if (returnValue[0].Equals("0"))
            {
                result = OnOFFLineState.OffLine;
                return true;
            }
            else if (returnValue[0].Equals("1"))
            {
                result = OnOFFLineState.OnLine;
                return true;
            }
            result = OnOFFLineState.Unknown;
            return false;
        }
        #endregion

        #region ISourceValueModifiable 成员
        // The unit argument is not sent. The command is the same SRMD used to change the source
        // item, so the device decides from the value format.
        public bool SetSourceValue(int channelIndex, string unit, double value)
        {
            // The double is converted with the invariant culture, so the decimal separator is
            // always a point.
            return RunCommandString("SRMD " + channelIndex + "," + value.ToString(CultureInfo.InvariantCulture));
        }
        #endregion

        #region ISourceValueModifiable_mV 成员

        // All of the unit-specific setters below build the same "SRMD n,value" text, so the method
        // chosen does not change what is sent. SetSourceValue_mV(1, 12.5) sends "SRMD 1,12.5".
        public bool SetSourceValue_mV(int channelIndex, double value)
        {
            return RunCommandString("SRMD " + channelIndex + "," + value.ToString(CultureInfo.InvariantCulture));
        }
        #endregion

        #region ISourceValueModifiable_mA 成员

        public bool SetSourceValue_mA(int channelIndex, double value)
        {
            return RunCommandString("SRMD " + channelIndex + "," + value.ToString(CultureInfo.InvariantCulture));
        }
        #endregion

        #region ISourceValueModifiable_V 成员

        public bool SetSourceValue_V(int channelIndex, double value)
        {
            return RunCommandString("SRMD " + channelIndex + "," + value.ToString(CultureInfo.InvariantCulture));
        }
        #endregion


        #region ISourceValueModifiable_Hz 成员

        public bool SetSourceValue_Hz(int channelIndex, double value)
        {
            return RunCommandString("SRMD " + channelIndex + "," + value.ToString(CultureInfo.InvariantCulture));
        }
        #endregion

        #region ISourceValueModifiable_OHM 成员

        public bool SetSourceValue_OHM(int channelIndex, double value)
        {
            return RunCommandString("SRMD " + channelIndex + "," + value.ToString(CultureInfo.InvariantCulture));
        }
        #endregion

        #region ISourceValueModifiable_kOHM 成员

        public bool SetSourceValue_kOHM(int channelIndex, double value)
        {
            return RunCommandString("SRMD " + channelIndex + "," + value.ToString(CultureInfo.InvariantCulture));
        }
        #endregion

        #region I24VPowerOutputChangable 成员
        // state is sent as a raw integer with no range check, so 1 sends "PWEN 1". The cached
        // OnOffLineState is not updated here.
        public bool SetPower24VEnable(int state)
        {
            return RunCommandString("PWEN " + state);
        }


        public bool ReadPower24VEnable(out OnOFFLineState result)
        {
            OnOFFLineState i;
            // r is true only when RunCommand reports success; a failed read leaves the cache
            // untouched.
            bool r= RunCommand<OnOFFLineState>("PWEN?", new CmdParser_dpci_PWEN(), out result, out i);
            if (r)
            {
                // The cached state is updated only when the read succeeds.
                OnOffLineState = result;
            }
            return r;
        }
        // This uses the same exact "0"/"1" mapping as ParseSwitchMeasureState: "0" gives OffLine,
        // "1" gives OnLine, and anything else gives Unknown with false.
        private bool ParsePower24VState(string[] returnValue, out OnOFFLineState result)
        {
            if (returnValue[0].Equals("0"))
            {
                result = OnOFFLineState.OffLine;
                return true;
            }
            else if (returnValue[0].Equals("1"))
            {
                result = OnOFFLineState.OnLine;
                return true;
            }
            result = OnOFFLineState.Unknown;
            return false;
        }
        #endregion

        #region IExternalPressureModuleSupportable 成员

        // The query is "EXPM? model,range,flag". r is not consulted; any reply with at least one
        // element is parsed as "value unitcode" split on a space.
        public bool ReadExternalPressureModuleValue(PressureModuleModel pModuleModel, PressureRange pRange, PressureType pType, out Domain.Mechanics.Pressure result)
        {
            string str = "EXPM? " + (int)pModuleModel + ",";
            str += (int)pRange + ",";
            // Any type other than absolute pressure, not just gauge pressure, is sent as 0.
            str += pType == PressureType.AbsolutePressure ? "1" : "0";

            string[] returnValue;
            bool r = RunCommand(str, out returnValue);
            if (returnValue != null && returnValue.Length >= 1)
            {
                string[] ss = returnValue[0].Split(new char[] { ' ' });
                result = new Pressure(DataConverter.ICStringToDouble(ss[0]), Unit.Parse(DataConverter.ICStringToInt32(ss[1])));
                return true;
            }
            // On a missing reply the caller gets a new Pressure rather than null, unlike
            // ExternalPressureValue.
            result = new Pressure();
            return false;
        }
        #endregion

        #region I24VStateChangable 成员

        public bool ReadBatteryValue(out Voltage result)
        {
            Voltage i;
            // ReadBatteryValue, ReadBatteryType, ReadBatteryVoltage24V and ReadBatteryCapacity all
            // send "BATT?" with CmdParser_dpci_BATT. Each call is a separate device exchange.
            return RunCommand<Voltage>("BATT?", new CmdParser_dpci_BATT(), out result, out i);
        }

        #endregion

        #region I24VStateChangable 成员

        public bool ReadBatteryType(out BatteryType result)
        {
            BatteryType i;
            return RunCommand<BatteryType>("BATT?", new CmdParser_dpci_BATT(), out result, out i);
        }

        // A null or empty reply gives UnKnow with false. Otherwise the first element is parsed as
        // described below.
        private bool ParseBatteryType(string[] returnValue, out BatteryType result)
        {
            if (returnValue != null && returnValue.Length > 0)
            {
                // The reply must be a BatteryType member name or number, matched without regard to
                // case; anything else throws.
                result = (BatteryType)Enum.Parse(typeof(BatteryType), returnValue[0], true);
                return true;
            }
            result = BatteryType.UnKnow;
            return false;
        }

        #endregion

        #region I24VStateChangable 成员


        // "BATT n" with no question mark is the write form, and the enum's integer value is sent.
        public bool SetBatteryType(BatteryType bt)
        {
            return RunCommand("BATT " + (int)bt);
        }

        #endregion

        #region I24VStateChangable 成员

        public bool ReadBatteryCharegingType(out BatteryChargingType result)
        {
            BatteryChargingType i;
            // ReadBatteryCharegingType, ReadBatteryState and ReadBatteryStateValue all send
            // "BATTST?" with CmdParser_dpci_BATTST, asking for different result types.
            return RunCommand<BatteryChargingType>("BATTST?", new CmdParser_dpci_BATTST(), out result, out i);
        }
        private bool ParseBatteryChargingType(string[] returnValue, out BatteryChargingType result)
        {
            if (returnValue != null && returnValue.Length > 0)
            {
                result = (BatteryChargingType)Enum.Parse(typeof(BatteryChargingType), returnValue[0], true);
                return true;
            }
            result = BatteryChargingType.UnKnow;
            return false;
        }
        #endregion

        #region I24VStateChangable 成员

        public bool SetCharging(OnOFFLineState state)
        {
            // OnLine sends "CHRG 1". OffLine, Unknown and any other state send "CHRG 0".
            return RunCommand("CHRG " + (state == OnOFFLineState.OnLine ? 1 : 0));
        }

        #endregion

        #region I24VStateChangable 成员

        public bool ReadBatteryState(out OnOFFLineState result)
        {
            OnOFFLineState i;
            return RunCommand<OnOFFLineState>("BATTST?", new CmdParser_dpci_BATTST(), out result, out i);
        }
        private bool ParseBatteryState(string[] returnValue, out OnOFFLineState result)
        {
            if (returnValue != null && returnValue.Length > 0)
            {
                // Enum.Parse ignores case here, so "online" matches OnLine. Numeric text is
                // accepted even when no member has that value, and other text throws.
                result = (OnOFFLineState)Enum.Parse(typeof(OnOFFLineState), returnValue[0], true);
                return true;
            }
            result = OnOFFLineState.Unknown;
            return false;
        }
        #endregion

        #region I24VStateChangable 成员

        public bool ReadBatteryStateValue(out double result)
        {
            double i;
            return RunCommand<Double>("BATTST?", new CmdParser_dpci_BATTST(), out result, out i);
        }
        private bool ParseBatteryStateValue(string[] returnValue, out Double result)
        {
            if (returnValue != null && returnValue.Length > 0)
            {
                double i;
                // TryParse uses the current culture, so a reply like "3.7" can misparse on a
                // comma-decimal locale.
                if (Double.TryParse(returnValue[0], out i))
                {
                    result = i;
                    return true;
                }
                // A reply that TryParse rejects gives 0.0 and false. A null or empty reply also
                // gives 0.0 and false.
                result = 0.0;
                return false;
            }
            result = 0.0;
            return false;
        }
        #endregion
        #region SourceItem 成员

        public bool ReadSourceItem(int channelIndex, out string result)
        {
            string i;
            // The ",0" suffix makes this a different query from the bare "SRMD? n" used by
            // ReadSourceValue.
            return RunCommand("SRMD? " + channelIndex + ",0", new CmdParser_dpci_SRMD(), out result, out i);
        }
        // This returns true for any non-null first element, including an empty one. A null element
        // throws at Replace.
        private bool ParseSourceItem(string[] returnValue, out string result)
        {
            string str = returnValue[0];
            // All spaces are removed, so "4 mA" becomes "4mA". Trim then has nothing left to
            // remove.
            result = str.Replace(" ","").Trim();
            return true;
        }
        #endregion


        #region MeasureItem 成员

        public bool ReadMeasureItem(int channelIndex, out string result)
        {
            string i;
            // The query is "MSMD? n,0", the measure counterpart of ReadSourceItem. The reply gets
            // the same space-stripping as ParseSourceItem.
            return RunCommand("MSMD? " + channelIndex + ",0", new CmdParser_dpci_MSMD(), out result, out i);
        }
        private bool ParseMeasureItem(string[] returnValue, out string result)
        {
            string str = returnValue[0];
            result = str.Replace(" ","").Trim();
            return true;
        }
        #endregion

        #region IKeyboardLockable 成员
        public bool ReadOnOFFState(out OnOFFLineState result)
        {
            OnOFFLineState i;
            // The query is RUNST? through CmdParser_dpci_RUNST, and it shares the OnOffLineState
            // cache with ReadPower24VEnable.
            bool r = RunCommand<OnOFFLineState>("RUNST?", new CmdParser_dpci_RUNST(), out result, out i);
            // The cache is overwritten even when the command fails, so it then holds whatever the
            // failed call left in result.
            OnOffLineState = result;
            return r;
        }
        #endregion

        #region IResistancePowerSupplyModel 成员

        public bool SetResistancePowerSupplyModel(ResistancePowerSupplyMode mode)
        {
            // The mode's integer value is sent as "RPWS n".
            return RunCommand("RPWS " + (int)mode);
        }


        public bool ReadResistancePowerSupplyModel(out ResistancePowerSupplyMode result)
        {
            ResistancePowerSupplyMode i;
            bool r = RunCommand<ResistancePowerSupplyMode>("RPWS?", new CmdParser_dpci_RPWS(), out result, out i);
            return r;
        }
        private bool ParseResistancePowerSupplyMode(string[] returnValue, out ResistancePowerSupplyMode result)
        {
            // The device may reply with a number or a mode name; "1" and "IPIR" both mean IPIR,
            // and "0" and "EPER" both mean EPER.
            if (returnValue[0].Equals("1") || returnValue[0].Equals("IPIR"))
            {
                result = ResistancePowerSupplyMode.IPIR;
                return true;
            }
            else if (returnValue[0].Equals("0") || returnValue[0].Equals("EPER"))
            {
                result = ResistancePowerSupplyMode.EPER;
                return true;
            }
            else
            {
                // The comparisons are exact and case-sensitive, so "ipir" or "1 " falls through to
                // Unknow with false.
                result = ResistancePowerSupplyMode.Unknow;
                return false;
            }
        }

        #endregion

        public bool Cover()
        {
            // COVR is sent with no arguments, and the method returns only the command outcome.
            return RunCommand("COVR");
        }

        #region IDataExchanger 成员

        public bool ReadPackageTotalCount(out int result)
        {
            int i;
            // FCNT?, TRCNT? and RECNT? each return one integer count through their own parser
            // object.
            return RunCommand<int>("FCNT?", new CmdParser_dpci_FCNT(), out result, out i);
        }

        private bool ParsePackageTotalCount(string[] returnValue, out int result)
        {
            result = 0;
            // A blank first element gives 0 with false. returnValue itself must contain at least
            // one element.
            if (!string.IsNullOrWhiteSpace(returnValue[0]))
            {
                result = DataConverter.ICStringToInt32(returnValue[0]);
                return true;
            }
            return false;
        }

        #endregion

        #region IDataExchanger 成员

        public bool ReadTransmitTotalCount(out int result)
        {
            int i;
            bool b= RunCommand<int>("TRCNT?", new CmdParser_dpci_TRCNT(), out result, out i);
            return b;
        }
        #endregion
        // This is identical to ParsePackageTotalCount.
        private bool ParseTransmitTotalCount(string[] returnValue, out int result)
        {
            result = 0;
            if (!string.IsNullOrWhiteSpace(returnValue[0]))
            {
                result = DataConverter.ICStringToInt32(returnValue[0]);
                return true;
            }
            return false;
        }

        #region IDataExchanger 成员

        public bool ReadReceiveTotalCount(out int result)
        {
            int i;
            return RunCommand<int>("RECNT?", new CmdParser_dpci_RECNT(), out result, out i);
        }

        #endregion

        // The query is the bare "SRMD? n", without the ",0" suffix that ReadSourceItem adds. r is
        // ignored, and only a null reply gives false.
        public bool ReadSourceValue(int channelIndex, out ValueAndUnit result)
        {
            string[] returnValue;
            bool r = RunCommand("SRMD? " + channelIndex, out returnValue);
            if (returnValue != null)
            {
                // Element 1 holds the value and element 2 holds the numeric unit code, the same
                // layout ReadMeasureValue reads from MSMD?.
                result = new ValueAndUnit(
                    DataConverter.ICStringToDouble(returnValue[1]),
                    Unit.Parse(DataConverter.ICStringToInt32(returnValue[2])).Symbol);
                return true;
            }
            result = new ValueAndUnit();
            return false;
        }
        public bool ReadMeasureValue(int channelIndex, out ChannelStruct result)
        {
            string[] returnValue;
            bool r = RunCommand("MSMD? " + channelIndex, out returnValue);
            // ParseChannelStruct runs first and even after a failed command. The method returns
            // true only when both the parse and the command succeed.
            return ParseChannelStruct(returnValue, out result) && r;
        }
     
        public bool ReadSourceValue(int channelIndex, out SourceStruct result)
        {
            string[] returnValue;
            // SRMDAU? is a different query from SRMD?, and its reply is parsed as a four-field
            // SourceStruct.
            bool r = RunCommand("SRMDAU? " + channelIndex, out returnValue);
            return ParseSourceStruct(returnValue, out result) && r;
        }
        // The reply is expected as "type,valueType,value,unitcode". Fields 0 and 1 set ChannelType
        // and ValueType, and fields 2 and 3 give OutputValue1 and OutputUnit1.
        private bool ParseSourceStruct(string[] returnValue, out SourceStruct result)
        {
            result = new SourceStruct();
            result.ChannelType = ChannelType.Unknown;
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                string[] rs = returnValue[0].Split(new char[] { ',' });
                // The first field must be an exact ChannelType member name or number, or
                // Enum.Parse throws.
                result.ChannelType = (ChannelType)Enum.Parse(typeof(ChannelType), rs[0]);
                // int.Parse throws on non-numeric text. The cast then accepts any integer, even
                // one that is not a defined SourceValueType.
                result.ValueType = (SourceValueType)int.Parse(rs[1]);
                result.OutputValue1 = DataConverter.ICStringToDouble(rs[2]);
                result.OutputUnit1 = Unit.Parse(DataConverter.ICStringToInt32(rs[3]));
                return true;
            }
            return false;
        }

        #region MeasureValue 成员
        // The reply is read as "type,value,unitcode". ChannelValues is always a new list, and at
        // most one entry is added to it.
        private bool ParseChannelStruct(string[] returnValue, out ChannelStruct result)
        {
            result = new ChannelStruct();
            result.ChannelValues = new List<ValueAndUnit>();
            if (returnValue == null || returnValue.Length < 1)
            {
                return false;
            }
            string[] rs = returnValue[0].Split(new char[] { ',' });
            // An empty first field gives ChannelType.Unknown with false. A reply with fewer than
            // three fields throws at rs[1] or rs[2].
            if (string.IsNullOrEmpty(rs[0]))
            {
                result.ChannelType = ChannelType.Unknown;
                return false;
            }
            else
            {
                // This parse ignores case, unlike the one in ParseSourceStruct, so "current" and
                // "Current" would give the same member.
                result.ChannelType = (ChannelType)Enum.Parse(typeof(ChannelType), rs[0], true);
                double v = double.NaN;
                // If rs[1] does not parse, TryParse sets v to 0, not NaN, so a bad value reads as
                // zero.
                double.TryParse(rs[1], out v);
                result.ChannelValues.Add(new ValueAndUnit()
                {
                    Unit = Unit.Parse(DataConverter.ICStringToInt32(rs[2])).Symbol,
                    Value = v,

                });
                return true;
            }
        }
        #endregion

        #region HART 成员

        // The HART text is appended after "HART " unchanged. The reply is collected but not
        // returned, so the caller gets only the success flag.
        public bool SetHARTCommand(string command)
        {
            string[] returnValue;
            bool r = RunCommand("HART " + command, out returnValue);
            return r;
        }

        public bool ReadHARTProcessValue(out HartTransmitterProcessValue result)
        {
            string[] returnValue;
            // HART replies are slow, so this waits five times the normal send timeout.
            bool r = RunCommandLongTimeout("HRPV?", ConstConfig.SENDTIMEOUT * 5, out returnValue);
            // The return value comes only from ParseHartProcessValue; r is not consulted, and any
            // non-null reply is parsed.
            return ParseHartProcessValue(returnValue, out result);
        }

        // returnValue needs at least four elements, because indexes 1 to 3 are read with no length
        // check.
        private bool ParseHartProcessValue(string[] returnValue, out HartTransmitterProcessValue result)
        {
            if (returnValue != null)
            {
                // The physical-quantity slot is always left as the default value; only the numeric
                // fields come from the reply.
                PhysicalQuantity vv = default(PhysicalQuantity);
                double hartV = DataConverter.ICStringToDouble(returnValue[1]);
                double pv1 = DataConverter.ICStringToDouble(returnValue[2]);
                double softMeasureRangeScale = DataConverter.ICStringToDouble(returnValue[3]);
                // The reply fields map to the constructor arguments in this order: [1] becomes
                // primary, [2] becomes tertiary, [3] becomes quaternary; field [0] is not used.
                result = new HartTransmitterProcessValue(vv, hartV, pv1, softMeasureRangeScale);
                return true;
            }
            // A null reply gives a null result with false.
            result = null;
            return false;
        }


        public bool ReadHARTDeviceInfo(out FullHartDeviceInfo result)
        {
            string[] returnValue;
            // HRSI? uses the same long timeout as HRPV?, and r is likewise ignored.
            bool r = RunCommandLongTimeout("HRSI?", ConstConfig.SENDTIMEOUT * 5, out returnValue);
            return ParseHartDeviceInfo(returnValue, out result);
        }

        private bool ParseHartDeviceInfo(string[] returnValue, out FullHartDeviceInfo result)
        {
            result = new FullHartDeviceInfo();
            if (returnValue != null)
            {
                // Element 0 becomes DeviceNo and element 1 becomes Function. A reply with one
                // element throws at index 1, and the other FullHartDeviceInfo fields keep their
                // initial values.
                result.DeviceNo = returnValue[0];
                result.Function = returnValue[1];

                return true;
            }
            return false;
        }
        #endregion

        #region IModuleSupportedable 成员

        /// <summary>
        /// 是否支持压力模块
        /// </summary>
        public bool SupportPressureModule
        {
            get
            {
                string[] returnValue;
                bool r = RunCommand("PMSU?", out returnValue);
                // Any failure or a reply other than "1" counts as not supported. This property
                // sends a command on every read.
                return (r && returnValue[0].Trim().Equals("1"));
            }
        }

        /// <summary>
        /// 是否支持温度模块
        /// </summary>
        public bool SupportTemperatureModule
        {
            get
            {
                // This follows the same pattern as SupportPressureModule, with TMSU?. Each read of
                // the property sends a command.
                string[] returnValue;
                bool r = RunCommand("TMSU?", out returnValue);
                return (r && returnValue[0].Trim().Equals("1"));
            }
        }

        // The unit is fixed to Celsius, and only the number comes from the reply. An empty first
        // element gives Temperature.Empty with false.
        private bool ParseTemperature(string[] returnValue, out Temperature result)
        {
            result = Temperature.Empty;
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                result = new Temperature(DataConverter.ICStringToDouble(returnValue[0]), TemperatureUnit.C);
                return true;
            }
            return false;
        }

        // This is identical to ParseTemperature.
        private bool ParseModuleTemperature(string[] returnValue, out Temperature result)
        {
            result = Temperature.Empty;
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                result = new Temperature(DataConverter.ICStringToDouble(returnValue[0]), TemperatureUnit.C);
                return true;
            }
            return false;
        }
        #endregion
        #region IMeasureItemChangable_V 成员


        private bool ParseEnabledFlag(string[] returnValue, out bool result)
        {
            result = false;
            if (!string.IsNullOrEmpty(returnValue[0]) && returnValue[0].Equals("1"))
            {
                result = true;
            }
            // The return value equals the flag, so a valid "0" reply reports failure too.
            return result;
        }
        #endregion

        // This uses the same rule as ParseEnabledFlag: only an exact "1" gives true, and the
        // return value matches the flag.
        private bool ParseSupportFlag(string[] returnValue, out bool result)
        {
            result = false;
            if (!string.IsNullOrEmpty(returnValue[0]) && returnValue[0].Equals("1"))
            {
                result = true;
            }
            return result;
        }
        #region IVersionStringReadable 成员


        // Whitespace-only replies are rejected, and an accepted reply is returned as it arrived,
        // without trimming.
        private bool ParseVersionString(string[] returnValue, out string result)
        {
            result = string.Empty;
            if (!string.IsNullOrWhiteSpace(returnValue[0]))
            {
                result = returnValue[0];
                return true;
            }
            return false;
        }
        #endregion

        #region IDevGUIDModifiable 成员


        // This uses the same pass-through rule as ParseVersionString.
        private bool ParseDevGUID(string[] returnValue, out string result)
        {
            result = string.Empty;
            if (!string.IsNullOrWhiteSpace(returnValue[0]))
            {
                result = returnValue[0];
                return true;
            }
            return false;
        }
        #endregion

        #region IDevTypeModifiable 成员


        // This uses the same pass-through rule as ParseVersionString, returning the raw
        // device-type text.
        private bool ParseDevTypeString(string[] returnValue, out string result)
        {
            result = string.Empty;
            if (!string.IsNullOrWhiteSpace(returnValue[0]))
            {
                result = returnValue[0];
                return true;
            }
            return false;
        }
        #endregion
        #region ISerialNumberModifiable 成员


        private bool ParseSerialNumber(string[] returnValue, out string result)
        {
            result = "";
            // An empty first element gives "" with false. For example, "A1B2,7" gives "A1B2".
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                // Only the text before the first comma is kept as the serial number.
                result = returnValue[0].Split(new char[] { ',' })[0];
                return true;
            }
            return false;
        }
        #endregion

        #region IDevSampleModeChangable 成员

        public bool SetDevSampleMode(DevSampleMode dsm)
        {
            // The enum's integer value is sent as "DMOD n".
            return RunCommand("DMOD " + (int)dsm);
        }

        #endregion

        #region I24VStateChangable 成员

        public bool ReadBatteryVoltage24V(out Voltage result)
        {
            Voltage i;
            return RunCommand<Voltage>("BATT?", new CmdParser_dpci_BATT(), out result, out i);
        }
        #endregion

        #region I24VStateChangable 成员


        public bool ReadBatteryCapacity(out int result)
        {
            int i;
            bool r = RunCommand<int>("BATT?", new CmdParser_dpci_BATT(), out result, out i);
            return r;
        }

        #endregion

        #region ICategoryModifiable 成员

        public bool SetCategory(CategoryEnum category)
        {
            // The category's integer value goes out as "CATEGORY n" through RunCommandString.
            bool r = RunCommandString("CATEGORY " + (int)category);
            return r;
        }

        private bool ParseCategory(string[] returnValue, out CategoryEnum result)
        {
            // Trim throws on a null element, and the parse accepts any integer text even without a
            // matching member.
            string str = returnValue[0].Trim();
            // The trimmed reply must be a CategoryEnum name or number; anything else throws.
            result = (CategoryEnum)Enum.Parse(typeof(CategoryEnum), str);
            return true;
        }

        #endregion

        // ParseCategoryIndex, ParseWorkModeIndex and ParseIndexValue are identical: an empty
        // element gives 0 with false, and anything else is converted and gives true.
        private bool ParseCategoryIndex(string[] returnValue, out int result)
        {
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                result = DataConverter.ICStringToInt32(returnValue[0]);
                return true;
            }
            result = 0;
            return false;
        }

        #region IWorkMode 成员
        public bool SetWorkMode(WorkMode sm)
        {
            // The mode's integer value is sent as "WMOD n".
            return RunCommand("WMOD " + (int)sm);
        }

        public bool ReadWorkMode(out WorkMode result)
        {
            WorkMode i;
            // ReadWorkMode and ReadWorkModel both send "WMOD?" with CmdParser_dpci_WMOD, asking
            // for different result types.
            bool r = RunCommand<WorkMode>("WMOD?", new CmdParser_dpci_WMOD(), out result, out i);
            return r;
        }
        private bool ParseWorkModeIndex(string[] returnValue, out int result)
        {
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                result = DataConverter.ICStringToInt32(returnValue[0]);
                return true;
            }
            result = 0;
            return false;
        }

        #endregion

        private bool ParseIndexValue(string[] returnValue, out int result)
        {
            if (!string.IsNullOrEmpty(returnValue[0]))
            {
                result = DataConverter.ICStringToInt32(returnValue[0]);
                return true;
            }
            result = 0;
            return false;
        }

        #region IDevTypeModifiable 成员

        public bool ReadDevType(out List<string> result)
        {
            string[] returnValue;
            bool r = RunCommand("DVTP?", out returnValue);
            // This assumes a reply was received; a null returnValue throws, and the method
            // otherwise always returns true.
            string str = returnValue[0];
            // Trim removes only the outer whitespace. For example, "3,1,0,1,2,0" becomes six
            // strings, the same six fields the six-argument SetDevType writes.
            result = str.Trim().Split(new char[] { ',' }).ToList();
            return true;
        }

        private bool ParseDevTypeList(string[] returnValue, out List<string> result)
        {
            string str = returnValue[0];
            // This splits the reply into a list the same way ReadDevType does. Trim and Split
            // throw on a null element.
            result = str.Trim().Split(new char[] { ',' }).ToList();
            return true;
        }
        #endregion
        #region IPowerStatePowerable 成员

        public bool ReadOpenCloseState(out OpenCloseState result)
        {
            OpenCloseState i;
            bool r = RunCommand<OpenCloseState>("SYPW?", new CmdParser_dpci_SYPW(), out result, out i);
            return r;
        }
        private bool ParsePowerState(string[] returnValue, out OpenCloseState result)
        {
            // A blank reply leaves result at Off and returns false.
            result = OpenCloseState.Off;
            if (!string.IsNullOrWhiteSpace(returnValue[0]))
            {
                // The mapping is inverted: a reply containing "1" reads as Off, and any other
                // non-blank reply reads as On.
                result = returnValue[0].Contains("1") ? OpenCloseState.Off : OpenCloseState.On;
                return true;
            }
            return false;
        }
        #endregion

        #region IAirLeakageMeasurable 成员

        #endregion

        // This sends the same ECAL? query and parses the five fields the same way as the times
        // overload of ReadExternalPressureModuleCalibrationData, with index in place of times.
        public bool ReadCalibrationData(PressureModuleModel model, PressureRange range, PressureType type, int index, out CalibrationDataStruct result)
        {
            result = new CalibrationDataStruct();
            string str = "ECAL? ";
            str += (int)model + "," + (int)range + "," + (int)type + ",";
            str += DataConverter.IntToICString(index);
            string[] returnValue;
            bool r = RunCommand(str, out returnValue);
            if (r && !string.IsNullOrEmpty(returnValue[0]) && !returnValue[0].Contains("No Calibration Data"))
            {
                string[] rs = returnValue[0].Split(new char[] { ',' });
                result.StandValue = DataConverter.ICStringToDouble(rs[0]);
                result.IndicatorValue = DataConverter.ICStringToDouble(rs[1]);
                result.Year = DataConverter.ICStringToInt32(rs[2]);
                result.Month = DataConverter.ICStringToInt32(rs[3]);
                result.Day = DataConverter.ICStringToInt32(rs[4]);
                return true;
            }
            return false;
        }
        #region IWorkMode 成员        
        public bool ReadWorkModel(out WorkModel result)
        {
            WorkModel i;
            return RunCommand<WorkModel>("WMOD?", new CmdParser_dpci_WMOD(), out result, out i);
        }
        #endregion

        #region IExternalPressureModuleSupportable 成员

        public bool ReadCalibrationData(CalibrationDataParameter cp, out CalibrationDataStruct result)
        {
            // This forwards to the integer overload, so the enum casts do the same job as in the
            // typed overload.
            return ReadCalibrationData(Convert.ToInt32(cp.PModuleMode), Convert.ToInt32(cp.Range), Convert.ToInt32(cp.PType), cp.Index, out result);
        }

        // The integers are appended directly, so index is formatted by the default int conversion
        // rather than through DataConverter.IntToICString as in the enum overload.
        public bool ReadCalibrationData(int model, int range, int type, int index, out CalibrationDataStruct result)
        {
            result = new CalibrationDataStruct();
            string str = "ECAL? ";
            str += model + "," + range + "," + type + ",";
            str += index;
            string[] returnValue;
            bool r = RunCommand(str, out returnValue);
            if (r && !string.IsNullOrEmpty(returnValue[0]) && !returnValue[0].Contains("No Calibration Data"))
            {
                string[] rs = returnValue[0].Split(new char[] { ',' });
                result.StandValue = DataConverter.ICStringToDouble(rs[0]);
                result.IndicatorValue = DataConverter.ICStringToDouble(rs[1]);
                result.Year = DataConverter.ICStringToInt32(rs[2]);
                result.Month = DataConverter.ICStringToInt32(rs[3]);
                result.Day = DataConverter.ICStringToInt32(rs[4]);
                return true;
            }
            return false;
        }

        #endregion

        #region IModuleSupportedable 成员
        /// <summary>
        /// 是否支持扩展模块
        /// </summary>
        public bool SupportExtensionModule
        {
            get
            {
                string[] returnValue;
                // EXSU? is sent on every read of the property. A failed command or any reply other
                // than a trimmed "1" gives false.
                bool r = RunCommand("EXSU?", out returnValue);
                return (r && returnValue[0].Trim().Equals("1"));
            }
        }
        #endregion

        #region IExpPressureModuleChangable 成员


        // This property is write-only. It sends "SNDT value", and the success flag goes only to
        // the log, so the caller cannot see a failure.
        public int ExpPressureModuleStadardProtocal
        {
            set
            {
                string[] returnValue;
                bool result1 = RunCommand("SNDT " + value, out returnValue);
                if (result1)
                {
                    Log.InfoFormat("Set External PressureModule standard protocol Success!");
                }
                else
                {
                    Log.InfoFormat("Set External PressureModule standard protocol Fail!");
                }
            }
        }

        // This is the same write-only pattern with "BITS value". Failure is logged and not
        // reported to the caller.
        public int ExpPressureModuleByteLen
        {
            set
            {
                string[] returnValue;
                bool result2 = RunCommand("BITS " + value, out returnValue);
                if (result2)
                {
                    Log.InfoFormat("Set External PressureModule bytelen Success!");
                }
                else
                {
                    Log.InfoFormat("Set External PressureModule bytelen Fail!");
                }
            }
        }

        public int ExpPressureModuleStopBit
        {

            // The setter is empty, so assigning a stop bit sends nothing to the device.
            set
            {
            }
        }
        #endregion

        #region IExternalPressureModuleSupportable 成员

        // Each read sends PRED?, and result4 is not consulted. The unit is fixed to kPa.a, as in
        // ParsePressureMeasurement.
        public Pressure ExternalPressureValue
        {
            get 
            {
                string[] returnValue;
                bool result4 = RunCommand("PRED?", out returnValue);
                // A length can never be below zero, so this only catches null; an empty array then
                // throws at index 0.
                if (returnValue == null || returnValue.Length < 0)
                {
                    return null;
                }
                Pressure p = new Pressure(DataConverter.ICStringToDouble(returnValue[0]), Unit.Parse("kPa.a"));
                return p;
            }
        }
        #endregion
    }
}
