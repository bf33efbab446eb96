using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// The members DPCEXBase's interfaces, its subclasses and the test bench (ConST320EX) call:
    /// identity and category, versions, system date, time and language, the HART DD library,
    /// the interface forms of the measure and source commands, and the reply helpers.
    /// </summary>
    public partial class DPCEXBase
    {
        /// <summary>
        /// The category and product tags DIAGnostic:CATEgory? answers with (one enum).
        /// </summary>
        private static readonly string[] _ProductTags = Enum.GetNames(typeof(CategoryEnum));

        /// <summary>
        /// The unit a reading with unit code 0 or -1 is in (the user's own unit).
        /// </summary>
        public Unit CustomUnit { get; set; } = Unit.unknown;

        /// <summary>
        /// The position of each code is the language ID that GetLanguageID returns and SetLanguage
        /// takes, so reordering this array renumbers the languages.
        /// </summary>
        private static readonly string[] LanguageCodes = { "ch", "en" };

        public iResponse<CategoryEnum> GetCategory()
        {
            // Enum.TryParse also accepts a numeric reply, so IsDefined is needed to reject numbers
            // that name no CategoryEnum member.
            return OnExecute((string[] v, out CategoryEnum r) => Enum.TryParse(v[0].Trim(), out r) && Enum.IsDefined(typeof(CategoryEnum), r), "DIAGnostic:CATEgory?");
        }

        /// <summary>
        /// The live data as the device sends it: Base64 protobuf, decoded by each subclass.
        /// </summary>
        public iResponse<string> GetLiveDataCom()
        {
            return OnExecute("Data:Live?");
        }

        public iResponse<ChannelType> GetSourceChannel()
        {
            return OnExecute<ChannelType>(ParseChannelType, "SOUR:CHAN?");
        }

        /// <summary>
        /// The measuring channel: the first of CHANnel:LIST?, which ChangeToMeasure_* write.
        /// </summary>
        public iResponse<ChannelType> GetChannelType()
        {
            // An empty channel list gives ChannelType.Unknown as a successful result, not an
            // error.
            return ConvertResponse(GetChannelList(), list => list.Count > 0 ? list[0] : ChannelType.Unknown);
        }

        private static bool ParseChannelType(string[] v, out ChannelType r)
        {
            return Enum.TryParse(v[0].Trim(), out r);
        }

        protected bool isDPCEX(string prefix)
        {
            // The match is case-insensitive and by substring, so any prefix that contains one of
            // these tags counts.
            return new[] { "DPC-EX", "PGC-EX", "PTR-EX" }.Any(prefix.ToUpper().Contains);
        }

        public T JsonStructToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json);
        }

        private DateTime ConvertDateTime(string date, string time)
        {
            // The date and the time are joined with a single space before parsing.
            return (date + " " + time).ICStringToDateTime();
        }

        private List<ConfigItems> CovertConfigItems(List<ConfigItems> items)
        {
            // A null list becomes an empty one, so callers can enumerate the result without a null
            // check.
            return items ?? new List<ConfigItems>();
        }

        protected TCSensorTypes ConverterTCSensorType(string value)
        {
            // Enum.Parse throws on a name outside TCSensorTypes rather than returning a default.
            return (TCSensorTypes)Enum.Parse(typeof(TCSensorTypes), value.Trim());
        }

        protected RTDSensorTypes ConverterRTDSensorType(string value)
        {
            return (RTDSensorTypes)Enum.Parse(typeof(RTDSensorTypes), value.Trim());
        }

        /// <summary>
        /// "value unitcode" replies (MEAS:VAL:*?, SOUR:VAL:*?) as a value and its unit.
        /// </summary>
        private iResponse<T> OnExecuteValue<T>(Func<double, Unit, T> make, string cmd)
        {
            // The parser always returns true, so a malformed reply shows up as an exception, not
            // as a failed parse.
            return OnExecute((string[] v, out T r) =>
            {
                // The split is on single spaces: "12.5 3" gives the value 12.5 and unit code 3. A
                // reply without a space has no parts[1].
                string[] parts = v[0].Trim().Split(' ');
                r = make(parts[0].ICStringToDouble(), Unit.Parse(parts[1].ICStringToInt32()));
                return true;
            }, cmd);
        }

        private static iResponse<TOut> ConvertResponse<TIn, TOut>(iResponse<TIn> response, Func<TIn, TOut> convert)
        {
            // On failure, convert is never called, so convert may assume that Result is valid.
            return response.IsCorrect ? new iResponse<TOut>(response.Content, convert(response.Result)) : new iResponse<TOut>(response.Content, response.ErrorCode);
        }

        /// <summary>
        /// The parser form whose null means no value, for value types (Current, Voltage, ...).
        /// </summary>
        public bool AnalyseResult<T>(out T returnValue, out iErrorCode errCode, iResult result, Func<string[], T?> analyseReturnValue) where T : struct
        {
            T? value;
            // A null from the parser comes out as default(T), so use the returned bool rather than
            // returnValue to tell success from failure.
            bool ok = AnalyseResult(out value, out errCode, result, analyseReturnValue);
            returnValue = value.GetValueOrDefault();
            return ok;
        }

        #region Versions (SYSTem:VERSion? "MODULE:PART")

        public iResponse<string> GetVersion(VersionType versionType)
        {
            // Underscores become colons, so ES_FIRMware is sent as "ES:FIRMware". APPLication is
            // sent unchanged.
            return OnExecute(string.Format("SYSTem:VERSion? \"{0}\"", versionType.ToString().Replace('_', ':')));
        }

        public iResponse<iVersion> GetiVersion()
        {
            return OnExecute<iVersion>(AnalyseVersion, string.Format("SYSTem:VERSion? \"{0}\"", VersionType.APPLication));
        }

        public iResponse<string> GetVersion() { return GetVersion(VersionType.APPLication); }
        public iResponse<string> GetVersion_ES_FIRMware() { return GetVersion(VersionType.ES_FIRMware); }
        public iResponse<string> GetVersion_ES_HARDware() { return GetVersion(VersionType.ES_HARDware); }
        public iResponse<string> GetVersion_EM_FIRMware() { return GetVersion(VersionType.EM_FIRMware); }
        public iResponse<string> GetVersion_EM_HARDware() { return GetVersion(VersionType.EM_HARDware); }
        public iResponse<string> GetVersion_TMS_FIRMware() { return GetVersion(VersionType.TMS_FIRMware); }
        public iResponse<string> GetVersion_TMS_HARDware() { return GetVersion(VersionType.TMS_HARDware); }
        public iResponse<string> GetVersion_DTM_FIRMware() { return GetVersion(VersionType.DTM_FIRMware); }
        public iResponse<string> GetVersion_IPM_FIRMware() { return GetVersion(VersionType.IPM_FIRMware); }
        public iResponse<string> GetVersion_EPMA_FIRMware() { return GetVersion(VersionType.EPMA_FIRMware); }
        public iResponse<string> GetVersion_EPMA_HARDware() { return GetVersion(VersionType.EPMA_HARDware); }
        public iResponse<string> GetVersion_EPMB_FIRMware() { return GetVersion(VersionType.EPMB_FIRMware); }
        public iResponse<string> GetVersion_EMPB_HARDware() { return GetVersion(VersionType.EPMB_HARDware); }

        public iResponse SetVersion_TMS_HARDware(string version)
        {
            return OnExecuteCheckError(string.Format("SYSTem:VERSion \"TMS:HARDware\",\"{0}\"", version));
        }

        #endregion

        #region System date, time, language, reboot

        public iResponse<DateTime> GetSystemDate()
        {
            // Commas become '/' so that DateTime.TryParse, which uses the current culture, reads
            // the date fields.
            return OnExecute((string[] v, out DateTime r) => DateTime.TryParse(v[0].Replace(",", "/"), out r), ":SYSTem:SYStem:DATE?");
        }

        public iResponse<DateTime> GetSystemTime()
        {
            // A time-only string parses with today's date, so only the time of day in this result
            // carries the device's value.
            return OnExecute((string[] v, out DateTime r) => DateTime.TryParse(v[0].Replace(",", ":"), out r), ":SYSTem:SYStem:TIME?");
        }

        public iResponse SetSystemDate(DateTime dateTime)
        {
            // The invariant culture keeps the date digits and separators the same on every
            // machine.
            return OnExecuteCheckError(":SYSTem:SYStem:DATE \"" + dateTime.ToString(DateTimeFormats.yyyyMMdd, System.Globalization.CultureInfo.InvariantCulture) + "\"");
        }

        public iResponse SetSystemTime(DateTime dateTime)
        {
            return OnExecuteCheckError(":SYSTem:SYStem:TIME \"" + dateTime.ToString("HH:mm:ss") + "\"");
        }

        /// <summary>
        /// The language as its index in LanguageCodes (SYSTem:LANG? answers "ch" or "en").
        /// </summary>
        public iResponse<int> GetLanguageID()
        {
            // A code not in LanguageCodes gives -1 as a successful result.
            return ConvertResponse(GetSystemCurrentLanguage(), code => Array.IndexOf(LanguageCodes, code));
        }

        public iResponse SetLanguage(int id)
        {
            // An ID outside LanguageCodes is never sent to the device.
            return id >= 0 && id < LanguageCodes.Length ? SetSystemCurrentLanguage(LanguageCodes[id]) : NotSupported();
        }

        public iResponse SoftReboot()
        {
            return OnExecuteCheckError("DIAGnostic:SYSTem:REBoot");
        }

        #endregion

        #region HART DD library

        /// <summary>
        /// The DD library's version and date.
        /// </summary>
        public iResponse<List<string>> GetDDVersionInfo()
        {
            // Quotes and spaces are trimmed from each comma-separated field, so "4.1", "ABC" gives
            // the two items 4.1 and ABC. Split always yields at least one item, so this parse
            // succeeds for any reply.
            return OnExecute((string[] v, out List<string> r) => (r = v[0].Split(',').Select(s => s.Trim('"', ' ')).ToList()).Count > 0, "HART:DDVersion?");
        }

        public iResponse<bool> HardDDSetDate(string version, string date)
        {
            return OnExecute<bool>(IsOne, string.Format("HART:DDVersion:SET? \"{0}\",\"{1}\"", version, date));
        }

        public iResponse HardDDDeleteAll()
        {
            return OnExecuteCheckError("HART:DDFile:DELete:ALL");
        }

        /// <summary>
        /// Opens a DD file on the device by the name of the local file.
        /// </summary>
        public iResponse<bool> StartHardDDFile(string path)
        {
            // Only the file name is sent; for example, C:\dd\a.fms becomes "a.fms". HardDDFinish
            // sends the same name.
            return OnExecute<bool>(IsOne, string.Format("HART:DDFile:STARt? \"{0}\"", System.IO.Path.GetFileName(path)));
        }

        /// <summary>
        /// Appends one Base64 block to the open DD file.
        /// </summary>
        public iResponse<bool> HardDDDataDownload(string base64Data)
        {
            // Blocks are sent between StartHardDDFile and HardDDFinish, in file order.
            return OnExecute<bool>(IsOne, string.Format("HART:DDFile:DATA? \"{0}\"", base64Data));
        }

        /// <summary>
        /// Closes the open DD file; the device answers 1 when it holds size bytes.
        /// </summary>
        public iResponse<bool> HardDDFinish(string path, int size)
        {
            return OnExecute<bool>(IsOne, string.Format("HART:DDFile:FINish? \"{0}\",{1}", System.IO.Path.GetFileName(path), size));
        }

        public iResponse<int> GetHardDDCount()
        {
            return OnExecute((string[] v, out int r) => int.TryParse(v[0].Trim(), out r), "HART:DDFile:COUNt?");
        }

        private static bool IsOne(string[] v, out bool r)
        {
            // The parser returns the same value it stores, so only a "1" reply makes both the
            // result and the parse true.
            return r = v[0].Trim() == "1";
        }

        #endregion

        #region Interface members

        public iResponse<DeviceGUID> GetDevGuid()
        {
            return ConvertResponse(GetDevGUID(), id => new DeviceGUID { SN = id });
        }

        public iResponse SetDevGuid(DeviceGUID guid)
        {
            // Only the SN field of the GUID is written.
            return SetDevGUID(guid.SN);
        }

        public iResponse SetKeyboardState(OpenCloseState state) { return SetKeyboardLocked(state); }
        /// <summary>
        /// Locking maps to Open and unlocking to Close in SetKeyboardLocked's terms.
        /// </summary>
        public iResponse LockKeyboard() { return SetKeyboardLocked(OpenCloseState.Open); }
        public iResponse UnlockKeyboard() { return SetKeyboardLocked(OpenCloseState.Close); }

        public iResponse<Pressure> GetPressure()
        {
            return ConvertResponse(GetPressureMessure(), p => new Pressure(p.Value, Unit.Parse(p.Unit)));
        }

        public iResponse<OnOFFLineState> GetModuleConnectState_EPM()
        {
            // Only Open counts as Online. Every other state reads as Offline.
            return ConvertResponse(GetPressureModuleState(), s => s == OpenCloseState.Open ? OnOFFLineState.Online : OnOFFLineState.Offline);
        }

        public iResponse IsEPMOnLine()
        {
            var state = GetModuleConnectState_EPM();
            // A successful read that is not Online becomes Fault6000 with the same content. A
            // failed read passes through with its own error.
            return state.IsCorrect && state.Result != OnOFFLineState.Online ? new iResponse(state.Content, iErrorCode.Fault6000) : state;
        }

        public iResponse<Pressure> GetPressure_EPM() { return GetPressure(); }

        public iResponse<Unit> GetPressureUnit_EPM()
        {
            // An unknown unit code counts as a failed parse.
            return OnExecute((string[] v, out Unit r) => (r = Unit.Parse(v[0].ICStringToInt32())) != Unit.unknown, ":SENSe:EXPM:PRESsure:MEASure:UNIT?");
        }

        public iResponse SetPressureUnit_EPM(Unit unit)
        {
            return OnExecuteCheckError(":SENSe:EXPM:PRESsure:MEASure:UNIT " + unit.Value);
        }

        public iResponse<PressureRange> GetPressureRange_EPM()
        {
            // Each of these pressure getters sends its own query, so the range and the reading can
            // come from different replies.
            return ConvertResponse(GetPressureMessure(), p => new PressureRange(p.LowRangeValue, p.HighRangeValue, Unit.Parse(p.Unit)));
        }

        public iResponse<PressureRangeDetailedInfo> GetPressureRangeDetailedInfo_EPM()
        {
            return ConvertResponse(GetPressureMessure(), p => new PressureRangeDetailedInfo { Range = new PressureRange(p.LowRangeValue, p.HighRangeValue, Unit.Parse(p.Unit)), Type = p.PressureType });
        }

        public iResponse PressureZero_EPM()
        {
            return OnExecuteCheckError(":SENSe:EXPM:PRESsure:ZERO");
        }

        /// <summary>
        /// The list holds only this channel, so it becomes the first entry, which GetChannelType
        /// reads.
        /// </summary>
        private iResponse ChangeToMeasure(ChannelType channel) { return SetChannelList(new List<ChannelType> { channel }); }
        public iResponse ChangeToMeasure_mA() { return ChangeToMeasure(ChannelType.mA); }
        public iResponse ChangeToMeasure_V() { return ChangeToMeasure(ChannelType.V); }
        public iResponse ChangeToMeasure_mV() { return ChangeToMeasure(ChannelType.mV); }
        public iResponse ChangeToMeasure_Hz() { return ChangeToMeasure(ChannelType.Hz); }
        public iResponse ChangeToMeasure_Switch() { return ChangeToMeasure(ChannelType.Switch); }
        /// <summary>
        /// The channel is switched to RTD before the sensor type is set to ohm. Only the
        /// sensor-type reply is returned.
        /// </summary>
        public iResponse ChangeToMeasure_OHM(OhmWires wires) { ChangeToMeasure(ChannelType.RTD); return ChannelRTDType(RTDSensorTypes.ohm); }
        public iResponse ChangeToMeasure_kOHM(OhmWires wires) { return ChangeToMeasure_OHM(wires); }

        private iResponse ChangeToSource(ChannelType channel) { return OnExecuteCheckError("SOUR:CHAN " + channel); }
        /// <summary>
        /// The mA drive mode is set before the source channel changes, and its reply is not
        /// checked.
        /// </summary>
        public iResponse ChangeToSource_mAByExternalPower() { SetmADriveMode(mADriveMode.ToDriveExternalCurrent); return ChangeToSource(ChannelType.mA); }
        public iResponse ChangeToSource_mAByInnerPower() { SetmADriveMode(mADriveMode.ToProvideSource); return ChangeToSource(ChannelType.mA); }
        public iResponse ChangeToSource_mV() { return ChangeToSource(ChannelType.mV); }
        public iResponse ChangeToSource_V() { return ChangeToSource(ChannelType.V); }
        public iResponse ChangeToSource_Hz() { return ChangeToSource(ChannelType.Hz); }
        public iResponse ChangeToSource_OHM() { return ChangeToSource(ChannelType.RTD); }
        public iResponse ChangeToSource_kOHM() { return ChangeToSource(ChannelType.RTD); }

        public iResponse<ValueAndUnit> GetMeasureValue() { return ConvertResponse(GetChannelReading(), c => c.ChannelValue); }
        public iResponse<Current> GetMeasureValue_mA() { return GetCurrent_mA(); }
        public iResponse<Voltage> GetMeasureValue_mV() { return GetVoltage_mV(); }
        public iResponse<Voltage> GetMeasureValue_V() { return GetVoltage_V(); }
        public iResponse<Frequency> GetMeasureValue_Hz() { return GetFrequency_Hz(); }
        public iResponse<Resistance> GetMeasureValue_OHM() { return GetResistance_OHM(); }
        public iResponse<Resistance> GetMeasureValue_kOHM() { return GetResistance_kOHM(); }

        /// <summary>
        /// The switch channel: the second field of MEAS:VAL?, 1 closed (Open), 0 open.
        /// </summary>
        public virtual iResponse<OpenCloseState> GetMeasureValue_Switch()
        {
            return ConvertResponse(GetSwitchReading_Switch(), s => (OpenCloseState)s.Trim().ICStringToInt32());
        }

        public iResponse<ValueAndUnit> GetSourceValue()
        {
            return ConvertResponse(GetFullSourceInfo(), s => new ValueAndUnit(s.ElectricValue, s.ElectricUnit));
        }

        public iResponse SetSourceValue(double value) { return OnExecuteCheckError("SOUR:VAL " + DataConverter.DoubleToICString(value)); }
        public iResponse<Current> GetSourceValue_mA() { return OnExecuteValue((v, u) => new Current(v, u), "SOUR:VAL:CURR?"); }
        public iResponse<Voltage> GetSourceValue_mV() { return OnExecuteValue((v, u) => new Voltage(v, u), "SOUR:VAL:VOLT?"); }
        /// <summary>
        /// V and mV read the same VOLT query. The unit comes from the reply's code, not from the
        /// method name.
        /// </summary>
        public iResponse<Voltage> GetSourceValue_V() { return GetSourceValue_mV(); }
        public iResponse<Frequency> GetSourceValue_Hz() { return OnExecuteValue((v, u) => new Frequency(v, u), "SOUR:VAL:FREQ?"); }
        public iResponse<Resistance> GetSourceValue_OHM() { return OnExecuteValue((v, u) => new Resistance(v, u), "SOUR:VAL:RES?"); }
        public iResponse<Resistance> GetSourceValue_kOHM() { return GetSourceValue_OHM(); }
        public iResponse SetSourceValue_mA(Current mA) { return SetCurrent_SOUR(mA.ToUnit(CurrentUnit.mA).Value); }
        /// <summary>
        /// The value is sent in volts, so 250 mV is sent as 0.25.
        /// </summary>
        public iResponse SetSourceValue_mV(Voltage mV) { return SetVoltage_SOUR(mV.ToUnit(VoltageUnit.V).Value); }
        public iResponse SetSourceValue_V(Voltage v) { return SetVoltage_SOUR(v.ToUnit(VoltageUnit.V).Value); }
        public iResponse SetSourceValue_Hz(Voltage amplitude, Frequency value) { return SetFrequency_SOUR(value.ToUnit(FrequencyUnit.Hz).Value); }
        public iResponse SetSourceValue_OHM(Resistance ohm) { return SetResistance_SOUR(ohm.ToUnit(ResistanceUnit.Ohm).Value); }
        /// <summary>
        /// The value is sent in ohms, so 1.5 kΩ is sent as 1500.
        /// </summary>
        public iResponse SetSourceValue_kOHM(Resistance kOhm) { return SetResistance_SOUR(kOhm.ToUnit(ResistanceUnit.Ohm).Value); }

        /// <summary>
        /// The state is sent as its integer value.
        /// </summary>
        public iResponse Set24VState(Power24VState state) { return OnExecuteCheckError("SOUR:LOOP:POWer " + (int)state); }
        public iResponse Open24V() { return Set24VState(Power24VState.Open); }
        public iResponse Close24V() { return Set24VState(Power24VState.Close); }

        #endregion
    }
}
