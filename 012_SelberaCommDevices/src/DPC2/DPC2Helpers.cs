using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Selbera.Comm.Data.Common;
using Selbera.Domain.DataProcessing;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// The reply values of one request as a parser lambda sees them: the reply's fields, split on
    /// commas outside quotes, quotes removed.
    /// </summary>
    public class DevCmndResponse
    {
        public DevCmndResponse(string[] values)
        {
            Values = Regex.Matches(string.Join(",", values), "'[^']*'|\"[^\"]*\"|[^,]+|(?<=^|,)(?=,|$)")
                .Cast<Match>().Select(m => m.Value.Trim('\'', '"')).ToArray();
        }

        public string[] Values { get; private set; }
    }

    /// <summary>
    /// Field readers for reply values read by position.
    /// </summary>
    public static class AnalyseHelper
    {
        /// <summary>
        /// The value at index, or empty when there is none.
        /// </summary>
        public static string Analyse_String(string[] values, int index)
        {
            return values != null && index >= 0 && index < values.Length ? values[index] : string.Empty;
        }

        /// <summary>
        /// The number at index, or NaN.
        /// </summary>
        public static double ToDouble_Ex(string[] values, int index)
        {
            double value;
            return iAnalyzer.ICStringToDouble(Analyse_String(values, index), out value) ? value : double.NaN;
        }

        /// <summary>
        /// Reads the integer at index into value; false leaves value as it was.
        /// </summary>
        public static bool ToInt(this string[] values, int index, ref int value)
        {
            int v;
            if (!int.TryParse(Analyse_String(values, index).Trim(), out v)) return false;
            value = v;
            return true;
        }
    }

    /// <summary>
    /// Reply parsers of the data-manager and diagnostic queries that have no counterpart among
    /// DPC2Base's own.
    /// </summary>
    public static class DPC2ValueAnalyser
    {
        /// <summary>
        /// "DATamanager:INFo?" records: JSON objects separated by a comma and a no-break space.
        /// </summary>
        public static bool AnalyDATamanagerINFo<T>(string[] returnValue, out List<T> result)
        {
            result = new List<T>();
            if (string.IsNullOrEmpty(returnValue[0])) return false;
            foreach (string record in Regex.Split(returnValue[0], "," + (char)160))
                result.Add(JsonSerializer.Create().Deserialize<T>(new JsonTextReader(new StringReader(record))));
            return true;
        }

        /// <summary>
        /// "1" is the 24 V supply on, "0" off.
        /// </summary>
        public static bool AnalyDIAGnostic24V(string[] returnValue, out Power24VState result)
        {
            string v = returnValue[0].Trim();
            result = v == "1" ? Power24VState.Open : v == "0" ? Power24VState.Close : Power24VState.UnKnown;
            return result != Power24VState.UnKnown;
        }

        /// <summary>
        /// The backlight-off code, 0 to 5.
        /// </summary>
        public static bool AnalyseAutoCloseBackLightTime(string[] returnValue, out BackLightOFFTime result)
        {
            int code;
            result = BackLightOFFTime.UnKnown;
            if (!int.TryParse(returnValue[0].Trim(), out code) || !Enum.IsDefined(typeof(BackLightOFFTime), code)) return false;
            result = (BackLightOFFTime)code;
            return true;
        }

        /// <summary>
        /// The barometer's raw readings, comma separated.
        /// </summary>
        public static bool AnalyDIAGnosticATMRAW(string[] returnValue, out List<double> result)
        {
            result = new List<double>();
            foreach (string field in returnValue[0].Split(','))
            {
                double v;
                if (!iAnalyzer.ICStringToDouble(field.Trim(), out v)) return false;
                result.Add(v);
            }
            return true;
        }
    }

    /// <summary>
    /// RTD sensor names as the calibrator writes them: the Description ("Pt100(385)", "R400") or
    /// the member's name; resistance ranges also come as "400Ω" or "4kΩ".
    /// </summary>
    public static class RTDSensorTypeHelper
    {
        public static RTDSensorType Converter(string name)
        {
            string text = (name ?? string.Empty).Trim();
            if (text.EndsWith("Ω") && !text.StartsWith("Ω"))
                text = "Ω_" + text.TrimEnd('Ω').Replace("k", "000");
            foreach (RTDSensorType type in Enum.GetValues(typeof(RTDSensorType)))
            {
                if (string.Equals(type.ToString(), text, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(Converter(type), text, StringComparison.OrdinalIgnoreCase))
                    return type;
            }
            return RTDSensorType.Unknown;
        }

        public static string Converter(this RTDSensorType type)
        {
            DescriptionAttribute description = typeof(RTDSensorType).GetField(type.ToString()).GetCustomAttribute<DescriptionAttribute>();
            return description != null ? description.Description : type.ToString();
        }
    }

    /// <summary>
    /// The DDT's channels go on the wire by name.
    /// </summary>
    public static class DDTChannelNameHelper
    {
        public static string ChannelNameConvert(DDTChannelName channelName)
        {
            return channelName.ToString();
        }
    }

    /// <summary>
    /// The DDT's measure items ("TM_TC1", "TM_RTD2"): the kind and the channel number at the end.
    /// </summary>
    public static class MeasureItemHelper
    {
        public static bool IsTC(string item)
        {
            return item.Contains("TC");
        }

        public static bool IsRTD(string item)
        {
            return item.Contains("RTD");
        }

        public static int GetChannelNo(string item)
        {
            Match number = Regex.Match(item, @"\d+$");
            return number.Success ? int.Parse(number.Value) : 0;
        }
    }

    /// <summary>
    /// The queries DPC2Base's Query* methods send.
    /// </summary>
    public static class DPC2ConstCmd
    {
        public const string ReadDataLogActiveFilename = "FMEMory:DLOG:ACTive?";
        public const string QuerySenseExtValue = "SENSe:EXTernal:VALue";
        public const string Query24VState = "DIAGnostic:24V?";
        public const string QueryBackLightOffTime = "SYSTem:BATTery:BLOFf?";
        public const string QueryCalibrationData = "CALibration:ETMS:DATA? 3721,{0}";
        public const string QueryATMCalibrationData = "CALibration:BARosensor:DATA? 3721";
        public const string QueryEACDC = "CALibrator:MEASure:VALUE?";
    }
}
