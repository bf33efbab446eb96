/*
 * Converts the text replies of device query commands into typed values for DPC2Base. Each parser
 * takes the reply as a string array, reads mostly element 0, and uses the try pattern: it returns
 * whether the text was recognised and hands the value back through an out parameter. Most carry a
 * ConnectionInvokeAttribute holding a command string and a ValueReturnMode. The parsers share no
 * state, so they can be called in any order. The reply shapes they read are bare flags ("0"/"1"),
 * keyword tokens, "value,unit" pairs, ';'-separated device lists, channel-tagged measurements and
 * a JSON snapshot catalogue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Data.Interface;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.Devices.TCPClient;
using Selbera.Domain.Chemistry;
using Selbera.Domain.DataProcessing;
using Newtonsoft.Json;
using Selbera.Protobuf.IM50;
using Selbera.IO.USB;
using Cypress.USB;
using System.Text.RegularExpressions;
using System.IO;
using ProtoBuf;
using Selbera.Domain;
using Selbera.Domain.Electro;
using Selbera.Comm.Usb;
using Selbera.Domain.Thermology;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using HartProcessItem = Selbera.Comm.Devices.DPC2.HartProcessItem;
namespace Selbera.Comm.Devices
{
    public partial class DPC2Base : SCPI_ECHO_BaseDevice,
                            Interface.IVersionReadable, Interface.IVersionStringReadable,
                            Interface.IDevTypeModifiable, Interface.ISerialNumberModifiable,
                            Interface.IDevGUIDModifiable, Interface.IManufactureDateModifiable,
                            Interface.ISystemDateTimeModifiable,
                            Interface.IKeyboardLockable,
                            Interface.ILanguageModifiable,
                            Interface.IRestartable,
                            Interface.IShutDownable
    {
        #region SYST

        /// <summary>
        /// Reads a temperature from the first reply element, laid out as a value and a unit
        /// separated by a space. The unit field may be an integer code or a unit name. Unlike most
        /// parsers here, this one is static. It returns false with Temperature.Empty when there are
        /// fewer than two fields or when either conversion fails.
        /// </summary>
        [ConnectionInvokeAttribute("*DESCRIPTION", "Factory Calibration and Configuration Commands", ValueReturnMode.AtReceiveData)]
        public static bool TryParseSYSTStr(string[] returnValue, out Temperature result)
        {

            // TrimStart removes leading blanks only. Split(' ') keeps empty fields, so "25.0  3"
            // (two spaces) gives ["25.0", "", "3"], and the empty second field is the one tested
            // below. Any field after the second is ignored.
            string[] temSrc = returnValue[0].TrimStart().Split(' ');
            if (temSrc.Length > 1)
            {
                Double value = Double.NaN;
                Unit tu = TemperatureUnit.unknown;
                // IsMatch succeeds when a digit appears anywhere in the field. Mixed text that
                // contains a digit therefore takes the integer-code path too, not just fields made
                // only of digits.
                Regex IsDigitRegex = new Regex(@"\d");
                if (IsDigitRegex.IsMatch(temSrc[1]) == true)//如果第2个字段为数值时，需要做特殊处理
                {
                    // The code is converted before the value is checked. The unit is then resolved
                    // through the integer overload of TemperatureUnit.TryParse. For example, "25.0
                    // 3" gives value 25.0 and looks up the unit for code 3.
                    int U = DataConverter.ICStringToInt32(temSrc[1]);
                    // Both conversions must succeed. Because of &&, the unit lookup runs only
                    // after the value converts.
                    if (iAnalyzer.ICStringToDouble(temSrc[0], out value) && TemperatureUnit.TryParse(U, out tu))
                    {
                        result = new Temperature(value, tu);
                        return true;
                    }
                }
                else
                {
                    // When the second field has no digit, the unit is looked up by its text
                    // through the string overload.
                    if (iAnalyzer.ICStringToDouble(temSrc[0], out value) && TemperatureUnit.TryParse(temSrc[1], out tu))
                    {
                        result = new Temperature(value, tu);
                        return true;
                    }
                }
            }
            // Every failure path ends here: too few fields, a value that won't convert, or an
            // unknown unit.
            result = Temperature.Empty;
            return false;
        }
        #endregion



        #region HCON-EH

        /// <summary>
        /// This has three outcomes. A null or empty reply returns false with an empty list. Exactly
        /// "NOError" returns true with an empty list. Any other text returns true with its
        /// comma-separated items. Callers therefore need to check both the return value and the
        /// list count.
        /// </summary>
        [ConnectionInvokeAttribute("MEASURE:HCON:CONN:STATUS?", null, ValueReturnMode.AtReceiveData)]
        public bool SearchHartHShunt(string[] returnValue, out List<String> result)
        {
            // The list is assigned first, so every path, including the false one, hands back a
            // non-null list.
            result = new List<string>();
            if (string.IsNullOrEmpty(returnValue[0]))
            {
                return false;
            }
            else if (returnValue[0] == "NOError")
            {
                return true;
            }
            else
            {
                var tmp = returnValue[0];
                // Trim applies only to the whole reply, not to each item. "A, B " becomes ["A", "
                // B"]. This branch never fails: any non-empty text other than "NOError" counts as
                // success.
                result = tmp.Trim().Split(',').ToList();
                return true;
            }

        }
        #endregion

        #region HCON-Comm


        /// <summary>
        /// The comparison is exact and case-sensitive, with no trimming. "1" gives On and "0" gives
        /// Off. Anything else, including " 1" or "1" with a trailing line break, gives unknown and
        /// false. The On/Off parsers that follow repeat this same mapping.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:HART:COMM:ENABLE?", null, ValueReturnMode.AtReceiveData)]
        public static bool TryParseHartCommStatus(string[] returnValue, out OnOFFLineState result)
        {
            switch (returnValue[0])
            {
                case "1":
                    result = OnOFFLineState.On;
                    return true;
                case "0":
                    result = OnOFFLineState.Off;
                    return true;
                default:
                    result = OnOFFLineState.unknown;
                    return false;
            }
        }
        #endregion

        #region HCON-COER


         /// <summary>
         /// This uses the same exact "1"/"0" mapping as TryParseHartCommStatus. Any other reply
         /// gives unknown and false.
         /// </summary>
         [ConnectionInvokeAttribute("SOUR:HCON:COER:ENABLE?", null, ValueReturnMode.AtReceiveData)]
        public static bool TryParseHCerORStatus(string[] returnValue, out OnOFFLineState result)
        {
            switch (returnValue[0])
            {
                case "1":
                    result = OnOFFLineState.On;
                    return true;
                case "0":
                    result = OnOFFLineState.Off;
                    return true;
                default:
                    result = OnOFFLineState.unknown;
                    return false;
            }
        }
        #endregion

        #region HCON-POLL

        /// <summary>
        /// This uses the same exact "1"/"0" to On/Off mapping, returning false with unknown for any
        /// other text.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:HCON:POLL:ENABLE?", null, ValueReturnMode.AtReceiveData)]
        public static bool TryParsePollorsTatus(string[] returnValue, out OnOFFLineState result)
        {
            switch (returnValue[0])
            {
                case "1":
                    result = OnOFFLineState.On;
                    return true;
                case "0":
                    result = OnOFFLineState.Off;
                    return true;
                default:
                    result = OnOFFLineState.unknown;
                    return false;
            }
        }
        #endregion


        #region HCON-Burst

        /// <summary>
        /// This is an instance method, but its mapping is identical to the static On/Off parsers
        /// above. Untrimmed text other than "1" or "0" returns false.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:HCON:BURS:ENAB?", null, ValueReturnMode.AtReceiveData)]
        public bool GetHCOnBStatus(string[] returnValue, out OnOFFLineState result)
        {
            switch (returnValue[0])
            {
                case "1":
                    result = OnOFFLineState.On;
                    return true;
                case "0":
                    result = OnOFFLineState.Off;
                    return true;
                default:
                    result = OnOFFLineState.unknown;
                    return false;
            }
        }

        #endregion

        #region HCON-HPT
        /// <summary>
        /// "1" gives On and "0" gives Off. Anything else gives unknown with a false return.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:HCON:HIGH:ENABle?", null, ValueReturnMode.AtReceiveData)]
        public bool GetHCOnEnStatus(string[] returnValue, out OnOFFLineState result)
        {
            switch (returnValue[0])
            {
                case "1":
                    result = OnOFFLineState.On;
                    return true;
                case "0":
                    result = OnOFFLineState.Off;
                    return true;
                default:
                    result = OnOFFLineState.unknown;
                    return false;
            }
        }
        #endregion

        #region HCON-LPT
        /// <summary>
        /// This has the same On/Off mapping as GetHCOnEnStatus, compared exactly and untrimmed.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:HCON:LOW:ENABle?", null, ValueReturnMode.AtReceiveData)]
        public bool GetHCLowEnStatus(string[] returnValue, out OnOFFLineState result)
        {
            switch (returnValue[0])
            {
                case "1":
                    result = OnOFFLineState.On;
                    return true;
                case "0":
                    result = OnOFFLineState.Off;
                    return true;
                default:
                    result = OnOFFLineState.unknown;
                    return false;
            }
        }
        #endregion


        /// <summary>
        /// Reads two integers from a comma-separated reply into a BatteryValue: the first field
        /// becomes CurrentValue and the second VoltageValue. For example, "120,3300" gives 120 and
        /// 3300. Only an empty or null reply returns false.
        /// </summary>
        [ConnectionInvokeAttribute("MEASure:HCon:IOUT?", null, ValueReturnMode.AtReceiveData)]
        public static bool TryParseHIOUT(string[] returnValue, out BatteryValue result)
        {
            // The value is created before the emptiness check, so the false path returns a default
            // BatteryValue rather than null.
            result = new BatteryValue();

            if (string.IsNullOrEmpty(returnValue[0]))
            {
                return false;
            }
            else
            {
                string tmp = returnValue[0];
                List<string> llst = tmp.Trim().Split(',').ToList();
                // Int32.Parse accepts surrounding whitespace but throws FormatException for text
                // such as "1.5". A reply with only one field throws ArgumentOutOfRangeException
                // from the list indexer. These cases raise exceptions instead of returning false.
                result.CurrentValue = Int32.Parse(llst[0]);
                result.VoltageValue = Int32.Parse(llst[1]);
                return true;
            }
        }

        /// <summary>
        /// The reply is trimmed. "1" gives true, and any other text, including empty, gives false.
        /// The method always returns true, so it never reports a parse failure.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:PM5700_mA:Enab?", null, ValueReturnMode.AtReceiveData)]
        public bool GetMA1Status(string[] returnValue, out bool result)
        {
            result = returnValue[0].Trim() == "1";
            return true;
        }

        /// <summary>
        /// Reads a trimmed integer. For example, " 150 " gives 150 and true, while "1.5" gives 0
        /// and false. Int32.TryParse leaves temRes at 0 on failure, and that 0 is what the caller
        /// receives.
        /// </summary>
        [ConnectionInvokeAttribute("Measure:PM5700mA:Time?", null, ValueReturnMode.AtReceiveData)]
        public bool GetMAWaitTime(string[] returnValue, out Int32 result)
        {
            int temRes = 0;
            if (Int32.TryParse(returnValue[0].Trim(), out temRes))
            {
                result = temRes;
                return true;
            }
            else
            {
                result = temRes;
                return false;
            }
        }

        /// <summary>
        /// This has the same rule as GetMA1Status: trimmed "1" gives true, and the method always
        /// returns true.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:PM5700MA_PWF?", null, ValueReturnMode.AtReceiveData)]
        public bool GetPM5700MA_PWFStatus(string[] returnValue, out bool result)
        {
            result = returnValue[0].Trim() == "1";
            return true;
        }



        #region AUTOP
        /// <summary>
        /// "0" gives IPIR and "1" gives EPER, compared exactly and untrimmed. Anything else gives
        /// Unknow and false.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:AUTOP:MODE?", null, ValueReturnMode.AtReceiveData)]
        public static bool TryParseAUTOPStatus(string[] returnValue, out ResistancePowerSupplyMode result)
        {
            switch (returnValue[0])
            {
                case "0":
                    result = ResistancePowerSupplyMode.IPIR;
                    return true;
                case "1":
                    result = ResistancePowerSupplyMode.EPER;
                    return true;
                default:
                    result = ResistancePowerSupplyMode.Unknow;
                    return false;
            }
        }


        /// <summary>
        /// r records whether the reply was recognised. result is also false for unrecognised text,
        /// so only the return value tells a genuine "0" apart from an unexpected reply.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:AUTOP:ENABle?", null, ValueReturnMode.AtReceiveData)]
        public bool TryParseAUTOPEStatus(string[] returnValue, out bool result)
        {
            var r = false;
            result = false;
            switch (returnValue[0])
            {
                case "0":
                    result = false;
                    r = true;
                    break;
                case "1":
                    result = true;
                    r = true;
                    break;
            }
            return r;
        }
        #endregion


        /// <summary>
        /// Any non-empty reply counts as success. result is true only for exactly "1", without
        /// trimming, so "1 " reads as false but still returns true. An empty reply returns false
        /// with result false.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:ATRO:ENAB?", null, ValueReturnMode.AtReceiveData)]
        public bool GetATROEnStatus(string[] returnValue, out bool result)
        {
            if (returnValue[0].Length > 0)
            {
                result = returnValue[0].Equals("1");
                return true;
            }
            else
            {
                result = false;
                return false;
            }
        }

        /// <summary>
        /// Maps exact, case-sensitive, untrimmed tokens to HartProcessItem. "%" maps to Percent.
        /// Any other token gives UnKnown and false.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:HART:TRAN?", null, ValueReturnMode.AtReceiveData)]
        public bool GetHartChannel(string[] returnValue, out HartProcessItem result)
        {
            switch (returnValue[0])
            {
                case "PV":
                    result = HartProcessItem.PV;
                    return true;
                case "AO":
                    result = HartProcessItem.AO;
                    return true;
                case "%":
                    result = HartProcessItem.Percent;
                    return true;
                case "SV":
                    result = HartProcessItem.SV;
                    return true;
                case "TV":
                    result = HartProcessItem.TV;
                    return true;
                case "FV":
                    result = HartProcessItem.FV;
                    return true;
                case "LoopCurrent":
                    result = HartProcessItem.LoopCurrent;
                    return true;
                default:
                    result = HartProcessItem.UnKnown;
                    return false;
            }
        }

        /// <summary>
        /// Unlike most parsers here, this one checks that the array has an element before reading
        /// index 0. The reply needs at least two comma fields. The first must convert to a number,
        /// and the second is kept verbatim as the unit text. For example, "12.5,mA" gives 12.5 with
        /// "mA", while "12.5, mA" keeps the leading space in the unit. Fields after the second are
        /// ignored.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:HCON:ATTRT?", null, ValueReturnMode.AtReceiveData)]
        public bool GetHartAttr(string[] returnValue, out ValueAndUnit result)
        {
            if (returnValue.Length != 0)
            {
                string[] vals = returnValue[0].Split(',');
                if (vals.Length > 1)
                {
                    double test = Double.NaN;
                    if (iAnalyzer.ICStringToDouble(vals[0], out test))
                    {
                        result = new ValueAndUnit(test, vals[1]);
                        return true;
                    }

                }
            }
            result = ValueAndUnit.Empty;
            return false;
        }

        /// <summary>
        /// This has the same contract as GetHartAttr: an empty array, fewer than two comma fields,
        /// or a non-numeric first field returns ValueAndUnit.Empty and false.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:HCON:START_T?", null, ValueReturnMode.AtReceiveData)]
        public bool GetHartStartime(string[] returnValue, out ValueAndUnit result)
        {
            if (returnValue.Length != 0)
            {
                double test = Double.NaN;
                string[] vals = returnValue[0].Split(',');
                if (vals.Length > 1)
                {
                    if (iAnalyzer.ICStringToDouble(vals[0], out test))
                    {
                        result = new ValueAndUnit(test, vals[1]);
                        return true;
                    }
                }
            }
            result = ValueAndUnit.Empty;
            return false;
        }

        /// <summary>
        /// SinglePoint is the starting value, and only exactly "2" switches it to MultiPoint. So
        /// "1", or any other non-empty text such as "3", gives SinglePoint with a true return. An
        /// empty reply returns false, still with SinglePoint.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:PM5700_mA:State?", null, ValueReturnMode.AtReceiveData)]
        public bool GetMA1FieldStatus(string[] returnValue, out FieldBusConnectType result)
        {
            result = FieldBusConnectType.SinglePoint;
            if (returnValue[0].Length > 0)
            {
                if (returnValue[0].Equals("1"))
                    result = FieldBusConnectType.SinglePoint;
                else if (returnValue[0].Equals("2"))
                    result = FieldBusConnectType.MultiPoint;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// PDM4100:FFI:Adj:Fail?
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [ConnectionInvokeAttribute("SOUR:PM5700_mA:AdJFail?", null, ValueReturnMode.AtReceiveData)]
        public bool GetPDM4100FFIAdjFail(string[] returnValue, out bool result)
        {
            // result is true only when the reply is exactly "0". Any other non-empty text gives
            // false but still returns true. Only an empty reply returns false.
            if (returnValue[0].Length > 0)
            {
                result = returnValue[0].Equals("0");
                return true;
            }
            else
            {
                result = false;
                return false;
            }
        }

        /// <summary>
        ///SOURce:PM5700_mA:AdJPASSSing?
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [ConnectionInvokeAttribute("SOURce:PM5700_mA:AdJPASSSing?", null, ValueReturnMode.AtReceiveData)]
        public bool GetSOURcePDM4100FFIADJPASSSing(string[] returnValue, out bool result)
        {
            // This has the same "0"-means-true rule as GetPDM4100FFIAdjFail. Only an empty reply
            // is reported as a failure.
            if (returnValue[0].Length > 0)
            {
                result = returnValue[0].Equals("0");
                return true;
            }
            else
            {
                result = false;
                return false;
            }
        }

        /// <summary>
        /// SOURCE:PFI:START:SCAN
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [ConnectionInvokeAttribute("SOURce:PFI:START:SCAN?", null, ValueReturnMode.AtReceiveData)]
        public bool GetSOURceFIScanPA(string[] returnValue, out bool result)
        {
            // result is true only for exactly "0". Any other non-empty text gives false with a
            // true return.
            if (returnValue[0].Length > 0)
            {
                result = returnValue[0].Equals("0");
                return true;
            }
            else
            {
                result = false; return false;
            }
        }

        /// <summary>
        /// Builds the device list from a ';'-separated reply in which each segment holds four comma
        /// fields: Address, EquipmentManufacturer, DeviceGuid and DeviceID. For example,
        /// "2;1,M,G,D;" splits into ["2", "1,M,G,D", ""] and gives one device.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:PFI:DEVI:LIST:NUMB?", null, ValueReturnMode.AtReceiveData)]
        public bool GetPfidevicelist(string[] returnValue, out List<PADeviceInfo> result)
        {
            result = new List<PADeviceInfo>();
            // The loop below starts at index 1, so the first segment is never read as a device,
            // whatever it contains.
            var infoS = returnValue[0].Split(';');
            for (int i = 1; i < infoS.Length; i++)
            {
                string item = infoS[i];
                if (!String.IsNullOrEmpty(item))
                {
                    PADeviceInfo info = new PADeviceInfo();
                    string[] v = item.Split(',');
                    // Segments with fewer than four fields are skipped without error. Fields after
                    // the fourth are ignored. Field text is stored untrimmed.
                    if (v.Length < 4)
                    {
                        continue;
                    }
                    info.Address = v[0];
                    info.EquipmentManufacturer = v[1];
                    info.DeviceGuid = v[2];
                    info.DeviceID = v[3];
                    result.Add(info);
                }
            }
            // This always returns true. A reply that holds no usable segments yields an empty list
            // rather than false.
            return true;
        }


        /// <summary>
        /// PDM4100:CHOS:FAIL?
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [ConnectionInvokeAttribute("SOUR:PFI:CHOS:FAIL?", null, ValueReturnMode.AtReceiveData)]
        public bool GetPDM4100CHOSFAIL(string[] returnValue, out bool result)
        {
            // "0" gives result true. Any other non-empty reply gives false with a true return, and
            // an empty reply returns false.
            if (returnValue[0].Length > 0)
            {
                result = returnValue[0].Equals("0");
                return true;
            }
            else
            {
                result = false;
                return false;
            }
        }

        /// <summary>
        /// GetPDM4100CHOSProcess
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [ConnectionInvokeAttribute("SOUR:PFI:CHOS:PROCess?", null, ValueReturnMode.AtReceiveData)]
        public bool GetPDM4100CHOSProcess(string[] returnValue, out bool result)
        {
            // Only the first comma field matters: "1,45" gives true and "0,45" gives false. Both
            // return true. Only an empty reply returns false.
            if (returnValue[0].Length > 0)
            {
                string[] results = returnValue[0].Split(',');
                result = results[0].Equals("1");
                return true;
            }
            else
            {
                result = false;
                return false;
            }
        }

        /// <summary>
        /// Maps exact, case-sensitive tokens to PAProcessItem. An unlisted or padded token gives
        /// UnKnown and false.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:PFI:PICK:ITEM?", null, ValueReturnMode.AtReceiveData)]
        public bool GetPDM4100PICKITEM(string[] returnValue, out PAProcessItem result)
        {
            switch (returnValue[0])
            {
                case "PRIMARY_VALUE":
                    result = PAProcessItem.PRIMARY_VALUE;
                    return true;
                case "SENSOR_VALUE":
                    result = PAProcessItem.SENSOR_VALUE;
                    return true;
                case "SECONDARY_VALUE_1":
                    result = PAProcessItem.SECONDARY_VALUE_1;
                    return true;
                case "TRIMMED_VALUE":
                    result = PAProcessItem.TRIMMED_VALUE;
                    return true;
                case "SECONDARY_VALUE_2":
                    result = PAProcessItem.SECONDARY_VALUE_2;
                    return true;
                case "OUT":
                    result = PAProcessItem.OUT;
                    return true;
                default:
                    result = PAProcessItem.UnKnown;
                    return false;
            }
        }

        /// <summary>
        /// PDM4100:CHVO:FAIL?
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [ConnectionInvokeAttribute("SOUR:PFI:CHVO:FAIL?", null, ValueReturnMode.AtReceiveData)]
        public bool GetPDM4100CHVOFAIL(string[] returnValue, out bool result)
        {
            // This has the same "0"-means-true rule as the other fail/pass queries. An empty reply
            // returns false.
            if (returnValue[0].Length > 0)
            {
                result = returnValue[0].Equals("0");
                return true;
            }
            else
            {
                result = false;
                return false;
            }
        }

        /// <summary>
        /// PDM4100:CHOV:OUT?
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [ConnectionInvokeAttribute("SOUR:PFI:CHOV:OUT?", null, ValueReturnMode.AtReceiveData)]
        public bool GetPDM4100CHOVOUT(string[] returnValue, out ValueAndUnit result)
        {
            // Unlike GetHartAttr, this has no check that the array has elements before index 0 is
            // read. The reply needs at least two comma fields, with a convertible number first.
            // The unit is the second field as sent.
            var results = returnValue[0].Split(',');
            if (results.Length > 1)
            {
                double test = Double.NaN;
                if (iAnalyzer.ICStringToDouble(results[0], out test))
                {
                    result = new ValueAndUnit(test, results[1]);
                    return true;
                }
            }
            result = ValueAndUnit.Empty;
            return false;
        }

        /// <summary>
        /// GetPDM4100FFIMeasureValue
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [ConnectionInvokeAttribute("SOUR:PFI:MEASure:VALUE?", null, ValueReturnMode.AtReceiveData)]
        public bool GetPDM4100FFIMeasureValue(string[] returnValue, out ValueAndUnit result)
        {
            // The "value,unit" layout and failure cases match GetPDM4100CHOVOUT: fewer than two
            // fields or a non-numeric value gives ValueAndUnit.Empty and false.
            var results = returnValue[0].Split(',');
            if (results.Length > 1)
            {
                double i = Double.NaN;
                if (iAnalyzer.ICStringToDouble(results[0], out i))
                {
                    result = new ValueAndUnit(i, results[1]);
                    return true;
                }
            }
            result = ValueAndUnit.Empty;
            return false;
        }

        /// <summary>
        /// SOURCE:FB2:ADJFail?
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [ConnectionInvokeAttribute("SOURCE:FB2:ADJFail?", null, ValueReturnMode.AtReceiveData)]
        public bool GetSOURCEFB2ADJFail(string[] returnValue, out bool result)
        {
            // result is true only for exactly "0". Any other non-empty text returns true with
            // false, and an empty reply returns false.
            if (returnValue[0].Length > 0)
            {
                result = returnValue[0].Equals("0");
                return true;
            }
            else
            {
                result = false;
                return false;
            }
        }

        /// <summary>
        ///   SOURCE:FB2:ADJPASSSing?
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [ConnectionInvokeAttribute("SOURCE:FB2:ADJPASSSing?", null, ValueReturnMode.AtReceiveData)]
        public bool GetSOURCEFB2ADJPASSSing(string[] returnValue, out bool result)
        {
            // This has the same rule as GetSOURCEFB2ADJFail: "0" reads as true, and only an empty
            // reply fails.
            if (returnValue[0].Length > 0)
            { 
                result = returnValue[0].Equals("0");
                return true;
            }
            else
            {
                result = false;
                return false;
            }
        }

        /// <summary>
        /// SOURce:FF:START:SCAN? 
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [ConnectionInvokeAttribute("SOURce:FF:START:SCAN?", null, ValueReturnMode.AtReceiveData)]
        public bool GetSOURceFFScanFF(string[] returnValue, out bool result)
        {
            // "0" gives result true. Other non-empty text gives false while still returning true.
            if (returnValue[0].Length > 0)
            {
                result = returnValue[0].Equals("0");
                return true;
            }
            else
            {
                result = false; return false;
            }
        }

        /// <summary>
        /// This has the same reply layout and skipping rules as GetPfidevicelist, but it fills
        /// FFDeviceInfo objects.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:FF:DEVICE:LIST:NUMB?", null, ValueReturnMode.AtReceiveData)]
        public bool GetFfdevicelist(string[] returnValue, out List<FFDeviceInfo> result)
        {
            result = new List<FFDeviceInfo>();
            var infoS = returnValue[0].Split(';');

            // Starting at 1 skips the first ';' segment. Empty segments, such as one after a
            // trailing ';', are passed over.
            for (int i = 1; i < infoS.Length; i++)
            {
                string item = infoS[i];
                if (!String.IsNullOrEmpty(item))
                {
                    FFDeviceInfo info = new FFDeviceInfo();
                    string[] v = item.Split(',');
                    if (v.Length < 4)
                    {
                        continue;
                    }
                    info.Address = v[0];
                    info.EquipmentManufacturer = v[1];
                    info.DeviceGuid = v[2];
                    info.DeviceID = v[3];
                    result.Add(info);
                }
            }
            // This always returns true, even when no segment had four fields.
            return true;
        }
        /// <summary>
        /// This has the "0"-means-true rule. An empty reply returns false with result false.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:FF:CHOS:FAIL?", null, ValueReturnMode.AtReceiveData)]
        public bool GetFFCHOSFAIL(string[] returnValue, out bool result)
        {
            if (returnValue[0].Length > 0)
            {
                result = returnValue[0].Equals("0");
                return true;
            }
            else
            {
                result = false;
                return false;
            }
        }
        /// <summary>
        /// Only the first comma field is compared with "1". Later fields are ignored.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:FF:CHOS:PROCess?", null, ValueReturnMode.AtReceiveData)]
        public bool GetFFCHOSProcess(string[] returnValue, out bool result)
        {
            if (returnValue[0].Length > 0)
            {
                string[] results = returnValue[0].Split(',');
                result = results[0].Equals("1");
                return true;
            }
            else
            {
                result = false;
                return false;
            }
        }
        /// <summary>
        /// "PRIMARY_VALUE" and "PV" are separate tokens that map to separate FFProcessItem members.
        /// Tokens are matched exactly, without trimming.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:FF:PICK:ITEM?", null, ValueReturnMode.AtReceiveData)]
        public bool GetFFPICKITEM(string[] returnValue, out FFProcessItem result)
        {
            switch (returnValue[0])
            {
                case "PRIMARY_VALUE":
                    result = FFProcessItem.PRIMARY_VALUE;
                    return true;
                case "PV":
                    result = FFProcessItem.PV;
                    return true;
                case "OUT":
                    result = FFProcessItem.OUT;
                    return true;
                case "FIELD_VAL":
                    result = FFProcessItem.FIELD_VAL;
                    return true;
                default:
                    result = FFProcessItem.UnKnown;
                    return false;
            }
        }
        /// <summary>
        /// result is true only for exactly "0". Only an empty reply returns false.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:FF:CHV1:FAIL?", null, ValueReturnMode.AtReceiveData)]
        public bool GetFFCHV1FAIL(string[] returnValue, out bool result)
        {
            if (returnValue[0].Length > 0)
            {
                result = returnValue[0].Equals("0");
                return true;
            }
            else
            {
                result = false;
                return false;
            }
        }
        /// <summary>
        /// Reads a "value,unit" pair. Fewer than two comma fields, or a first field that won't
        /// convert, returns ValueAndUnit.Empty and false.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:FF:CHV1:OUT?", null, ValueReturnMode.AtReceiveData)]
        public bool GetFFCHV1OUT(string[] returnValue, out ValueAndUnit result)
        {
            var results = returnValue[0].Split(',');
            if (results.Length > 1)
            {
                double i = Double.NaN;
                if (iAnalyzer.ICStringToDouble(results[0], out i))
                {
                    result = new ValueAndUnit(i, results[1]);
                    return true;
                }
            }
            result = ValueAndUnit.Empty;
            return false;
        }
        /// <summary>
        /// This has the same "value,unit" parsing as GetFFCHV1OUT.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:FF:MEASure:VALUE?", null, ValueReturnMode.AtReceiveData)]
        public bool GetFFMeasureValue(string[] returnValue, out ValueAndUnit result)
        {
            var results = returnValue[0].Split(',');
            if (results.Length > 1)
            {
                double i = Double.NaN;
                if (iAnalyzer.ICStringToDouble(results[0], out i))
                {
                    result = new ValueAndUnit(i, results[1]);
                    return true;
                }
            }
            result = ValueAndUnit.Empty;
            return false;
        }

        /// <summary>
        ///SOUR:FF:Hart:ADJ:Fail?
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [ConnectionInvokeAttribute("SOUR:FF:Hart:ADJ:Fail?", null, ValueReturnMode.AtReceiveData)]
        public bool GetSOURFFHartADJFail(string[] returnValue, out bool result)
        {
            // "0" reads as true. Any other non-empty text reads as false but is still reported as
            // parsed.
            if (returnValue[0].Length > 0)
            {
                result = returnValue[0].Equals("0");
                return true;
            }
            else
            {
                result = false;
                return false;
            }
        }

        /// <summary>
        /// SOUR:FF:Hart:ADJ:PASSSing? 
        /// </summary>
        /// <param name="returnValue"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        [ConnectionInvokeAttribute("SOUR:FF:Hart:ADJ:PASSSing?", null, ValueReturnMode.AtReceiveData)]
        public bool GetSOURFFHartADJPASSSing(string[] returnValue, out bool result)
        {
            // This has the same rule as GetSOURFFHartADJFail, and an empty reply is the only
            // failure.
            if (returnValue[0].Length > 0)
            {
                result = returnValue[0].Equals("0");
                return true;
            }
            else
            {
                result = false;
                return false;
            }
        }

        /// <summary>
        /// The reply counts as closed when a '1' appears anywhere in it. "10" and "01" give Close,
        /// while "0" or "open" give Open. A null, empty or whitespace-only reply returns false and
        /// leaves Open. This method carries no ConnectionInvokeAttribute.
        /// </summary>
        public bool TryParseSwitchContainsOne(string[] returnValue, out OpenCloseState result)
        {
            result = OpenCloseState.Open;
            if (!String.IsNullOrWhiteSpace(returnValue[0]))
            {
                result = returnValue[0].Contains("1") ? OpenCloseState.Close : OpenCloseState.Open;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// The reply text is never read. result and the return value are true for any input,
        /// including an empty string.
        /// </summary>
        public bool TryParseAcceptedReplyA(string[] returnValue, out bool result)
        {
            result = true;
            return true;
        }

        /// <summary>
        /// Like TryParseAcceptedReplyA, this ignores the reply and always reports true.
        /// </summary>
        public bool TryParseAcceptedReplyB(string[] returnValue, out bool result)
        {
            result = true;
            return true;
        }

        /// <summary>
        /// Compares exactly and untrimmed: "1" gives Close and "0" gives Open. Anything else
        /// returns false with UnKnown.
        /// </summary>
        public bool TryParseSwitchState(string[] returnValue, out OpenCloseState result)
        {
            result = OpenCloseState.UnKnown;
            if (returnValue[0] == "1")
                result = OpenCloseState.Close;
            else if (returnValue[0] == "0")
                result = OpenCloseState.Open;
            else
                return false;
            return true;
        }

        /// <summary>
        /// The reply is ignored, and both result and the return value are always true.
        /// </summary>
        public bool TryParseAcceptedReplyC(string[] returnValue, out bool result)
        {
            result = true;
            return true;
        }

        /// <summary>
        /// result is true only when the trimmed reply is "0". The return is always true, so an
        /// empty reply gives result false rather than a failure.
        /// </summary>
        public bool TryParseZeroReplyA(string[] returnValue, out bool result)
        {
            result = returnValue[0].Trim() == "0";
            return true;
        }

        /// <summary>
        /// This has the same trimmed "0" check as TryParseZeroReplyA, and it always returns true.
        /// </summary>
        public bool TryParseZeroReplyB(string[] returnValue, out bool result)
        {
            result = returnValue[0].Trim() == "0";
            return true;
        }


        /// <summary>
        /// The reply is a channel name followed by fields that depend on the channel: usually a
        /// value and an integer unit code, as in "EM_mA,4.0,&lt;code&gt;". The channel is always
        /// stored in result. The value stays ValueAndUnit.Empty if it won't convert, and the method
        /// still returns true in that case.
        /// </summary>
        [ConnectionInvokeAttribute("SOURce:MEASURE:JUNC:TEMP?", null, ValueReturnMode.AtReceiveData)]
        public bool TryParseMEASureJuncTemperature(string[] returnValue, out MeasureStruct result)
        {
            result = new MeasureStruct();
            if (String.IsNullOrEmpty(returnValue[0])) return false;

            var vals = returnValue[0].Split(',');
            MeasureChannelType measType;
            // Enum.TryParse here is case-sensitive and also accepts numeric text. A number that is
            // not one of the listed cases falls through to default and returns false.
            if (!Enum.TryParse<MeasureChannelType>(vals[0], out measType)) { return false; }
            result.MeasureChannelType = measType;
            // The value is reset to Empty so that a channel whose value fails to convert still
            // comes back with a defined value.
            result.ValueAndUnit = ValueAndUnit.Empty;

            double value;
            switch (measType)
            {
                case MeasureChannelType.EM_V:
                    // Int32.Parse on the third field runs only after the value converts. A missing
                    // or non-integer code throws instead of returning false.
                    // Unit.Parse(...).Display supplies the unit text.
                    if (iAnalyzer.ICStringToDouble(vals[1], out value))
                        result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(Int32.Parse(vals[2])).Display);
                    break;
                case MeasureChannelType.EM_mV:
                    if (iAnalyzer.ICStringToDouble(vals[1], out value))
                        result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(Int32.Parse(vals[2])).Display);
                    break;
                case MeasureChannelType.EM_mA:
                    if (iAnalyzer.ICStringToDouble(vals[1], out value))
                        result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(Int32.Parse(vals[2])).Display);
                    break;
                case MeasureChannelType.EM_Hz:
                    if (iAnalyzer.ICStringToDouble(vals[1], out value))
                        result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(Int32.Parse(vals[2])).Display);
                    break;
                case MeasureChannelType.EM_HART:
                    if (iAnalyzer.ICStringToDouble(vals[1], out value))
                        result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(Int32.Parse(vals[2])).Display);
                    break;
                case MeasureChannelType.PM_ExtA:
                    if (iAnalyzer.ICStringToDouble(vals[1], out value))
                        result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(Int32.Parse(vals[2])).Display);
                    break;
                case MeasureChannelType.PM_ExtB:
                    if (iAnalyzer.ICStringToDouble(vals[1], out value))
                        result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(Int32.Parse(vals[2])).Display);
                    break;
                case MeasureChannelType.PM_Diff:
                    if (iAnalyzer.ICStringToDouble(vals[1], out value))
                        result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(Int32.Parse(vals[2])).Display);
                    break;
                case MeasureChannelType.EM_Pulse:
                    // Pulse replies get the fixed unit label "PLUSE". The third field is not read,
                    // so two fields are enough.
                    if (iAnalyzer.ICStringToDouble(vals[1], out value))
                        result.ValueAndUnit = new ValueAndUnit(value, "PLUSE");
                    break;
                case MeasureChannelType.EM_Switch:
                    // "Open" in any case, or "0", gives 0. Any other text, for example "Close",
                    // gives 1. The unit label is "SW", and this case cannot fail once a second
                    // field exists.
                    value = (vals[1].Equals("Open", StringComparison.OrdinalIgnoreCase) || vals[1] == "0") ? 0 : 1;
                    result.ValueAndUnit = new ValueAndUnit(value, "SW");
                    break;
                case MeasureChannelType.Ext_CC_A:
                    if (iAnalyzer.ICStringToDouble(vals[1], out value))
                        result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(Int32.Parse(vals[2])).Display);
                    break;
                case MeasureChannelType.Ext_CC_B:
                    if (iAnalyzer.ICStringToDouble(vals[1], out value))
                        result.ValueAndUnit = new ValueAndUnit(value, Unit.Parse(Int32.Parse(vals[2])).Display);
                    break;
                // Any other channel name returns false, although result.MeasureChannelType has
                // already been set.
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// This accepts only PM_ExtA or PM_ExtB replies, laid out as "channel,value,unitIndex".
        /// Other channels return false with Pressure.Empty.
        /// </summary>
        [ConnectionInvokeAttribute("SOURce:MEASURE:EXT:PRES? 1", null, ValueReturnMode.AtReceiveData)]
        public bool TryParseMeasExtPre(string[] returnValue, out Selbera.Domain.Mechanics.Pressure result)
        {
            result = Selbera.Domain.Mechanics.Pressure.Empty;

            if (String.IsNullOrEmpty(returnValue[0])) return false;

            var vals = returnValue[0].Split(',');

            MeasureChannelType measType;
            if (!Enum.TryParse<MeasureChannelType>(vals[0], out measType)) { return false; }

            if ((measType == MeasureChannelType.PM_ExtB) || (measType == MeasureChannelType.PM_ExtA))
            {
                double value = Double.NaN;
                Unit unit = Selbera.Domain.Mechanics.PressureUnit.unknown;
                int index = 0;
                // The value and index are trimmed, so "PM_ExtA, 101.3, <code>" parses. The three
                // steps run in order and stop at the first failure: value conversion, integer
                // index, then PressureUnit.TryParse on the index. Fewer than three fields throws
                // IndexOutOfRangeException.
                if (DataConverter.ICStringToDouble(vals[1].Trim(), out value) &&
                    Int32.TryParse(vals[2].Trim(), out index) &&
                    Selbera.Domain.Mechanics.PressureUnit.TryParse(index, out unit))
                {
                    result = new Selbera.Domain.Mechanics.Pressure(value, unit);
                    return true;
                }
            }
            // This is reached for other channel types or a failed conversion, and result is still
            // Pressure.Empty.
            return false;
        }

        /// <summary>
        /// Succeeds only when the channel field parses to EM_Switch. Any other channel returns
        /// false with UnKnown.
        /// </summary>
        [ConnectionInvokeAttribute("SOURce:MEASURE:EXT:SW?", null, ValueReturnMode.AtReceiveData)]
        public bool TryParseMeasJumperSwitch(string[] returnValue, out OpenCloseState result)
        {
            result = OpenCloseState.UnKnown;
            if (String.IsNullOrEmpty(returnValue[0])) return false;

            var vals = returnValue[0].Split(',');

            MeasureChannelType measType;
            if (!Enum.TryParse<MeasureChannelType>(vals[0], out measType)) { return false; }
            if (measType != MeasureChannelType.EM_Switch) { return false; }
            // Only "Open" in any case, or "0", gives Open. Every other second-field text,
            // including unexpected words, reads as Close.
            result = (vals[1].Equals("Open", StringComparison.OrdinalIgnoreCase) || vals[1] == "0") ? OpenCloseState.Open : OpenCloseState.Close;
            return true;
        }

        /// <summary>
        /// The whole reply must parse as a MeasureChannelType name. It is not split or trimmed.
        /// Numeric text also parses, even a number with no named member.
        /// </summary>
        [ConnectionInvokeAttribute("SOURCE:MEASURE:MODE?", null, ValueReturnMode.AtReceiveData)]
        public bool GetMeasureMode(string[] returnValue, out MeasureChannelType result)
        {
            result = MeasureChannelType.Unknown;
            if (String.IsNullOrEmpty(returnValue[0])) return false;

            MeasureChannelType type;
            if (!Enum.TryParse<MeasureChannelType>(returnValue[0], out type))
            {
                return false;
            }

            result = type;
            return true;
        }


        /// <summary>
        /// The reply is read as an integer unit code and converted with Unit.Parse. Non-integer or
        /// empty text returns false with Unit.unknown.
        /// </summary>
        [ConnectionInvokeAttribute("SOUR:MEAS:MILLIIN_V:DISPLAY_UNIT?", null, ValueReturnMode.AtReceiveData)]
        public bool GetMEASMILLIIN_VDISPLAYUNIT(string[] returnValue, out Unit result)
        {
            result = Unit.unknown;
            if (String.IsNullOrEmpty(returnValue[0]))
            {
                return false;
            }
            int type;
            if (Int32.TryParse(returnValue[0], out type))
            {
                result = Unit.Parse(type);
                return true;
            }
            return false;
        }

        #region Snap

        /// <summary>
        /// Unlike the other parsers, this attribute uses ValueReturnMode.ReceiveContinue and
        /// carries extra arguments, including the "SNAP_END" text. The reply is a sequence of JSON
        /// objects, each deserialized into a SnapShotFileInfo.
        /// </summary>
        [ConnectionInvokeAttribute("MMEMORY:CATALOG? SNAPSHOTS", 20000, "SNAP_END", ValueReturnMode.ReceiveContinue)]
        public bool GetSnapShotByKeyWords(string[] returnValue, out List<SnapShotFileInfo> result)
        {
            result = new List<SnapShotFileInfo>();
            if (String.IsNullOrEmpty(returnValue[0])) return false;
            // The separator is a comma followed by the character with code 160. Neither character
            // has special meaning in a regular expression, so it matches literally.
            string pattern = string.Format(@",{0}", (char)160);
            // Regex.Split drops the separators, leaving one JSON text per piece. A reply with no
            // separator is treated as a single object.
            var vals = System.Text.RegularExpressions.Regex.Split(returnValue[0], pattern, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            foreach (var v in vals)
            {
                StringReader sr = new StringReader(v);
                SnapShotFileInfo model = new SnapShotFileInfo();
                // Each piece gets its own StringReader and JsonTextReader. The model created on
                // the line above is replaced by the deserialized one. A piece that is not valid
                // JSON makes Newtonsoft throw, so the method does not return false in that case.
                model = JsonSerializer.Create().Deserialize<SnapShotFileInfo>(new JsonTextReader(sr));
                result.Add(model);
            }
            // This returns true once the reply is non-empty. Only a null or empty reply returns
            // false with an empty list.
            return true;
        }
        #endregion


    }
}
