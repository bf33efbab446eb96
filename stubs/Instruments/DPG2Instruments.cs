// Stand-ins for the DPG2 family and the CDP modules (no instrument exists on these machines):
// PressureModuleInstrument is a ConST pressure module (a CDP module, a DPG2 CTPI module, or the
// module inside a DPG2 gauge) holding its pressure, unit, range, zero, calibration points,
// calibration data, barometer and memory state; DPG2GaugeInstrument is a DPG2/3/4 or Telveria
// gauge speaking SCPI with echo, which passes "255:R|W:..." lines through to its internal module.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Selbera.Stubs.Instruments
{
    public class PressureModuleInstrument : ConSTInstrument
    {
        /// <summary>Unit names as the modules write them (OUNIT, OCRAN, ORANA, BMPxCAL), Pa per unit.</summary>
        private static readonly Dictionary<string, (string Symbol, double Pa)> WireUnits = new Dictionary<string, (string, double)>(StringComparer.OrdinalIgnoreCase)
        {
            ["PA"] = ("Pa", 1), ["KPA"] = ("kPa", 1e3), ["MPA"] = ("MPa", 1e6), ["BAR"] = ("bar", 1e5), ["MBAR"] = ("mbar", 100), ["PSI"] = ("psi", 6894.757293168361),
        };

        private static string F(double v) => v.ToString("R", CultureInfo.InvariantCulture);
        private static double D(string s) => double.Parse(s, CultureInfo.InvariantCulture);

        private static (string Symbol, double Pa) UnitOf(string name) =>
            WireUnits.TryGetValue(name, out var u) ? u : throw new InstrumentException("1005");

        public double PressurePa { get; set; }
        public double ZeroPa { get; private set; }
        public string Unit { get; set; } = "kPa";
        public string Version { get; set; } = "DPG V1.2";
        /// <summary>The range in use: limits as written, in RangeUnit; its type letter (CDP) and accuracy code.</summary>
        public string RangeLower { get; set; } = "0";
        public string RangeUpper { get; set; } = "100";
        public string RangeUnit { get; set; } = "kPa";
        public bool RangeOpen { get; private set; } = true;
        /// <summary>CDP modules write each limit with its unit in ORAN ("0kPa:100kPa:G:3").</summary>
        public bool IsCDP { get; set; }
        /// <summary>DPG2 CTPI modules read with W and write with R.</summary>
        public bool SwapMarks { get; set; }
        public bool InCalibration { get; private set; }
        /// <summary>Calibration points by number (1 lower, 2 middle, 3 upper): standard, measured, unit.</summary>
        public Dictionary<int, (double Standard, double Measure, string Unit)> CalPoints { get; } = new Dictionary<int, (double, double, string)>();
        public double BarometerKPa { get; set; } = 101.325;
        public double TemperatureC { get; set; } = 23.5;
        public double[] Frequencies { get; set; } = { 1234.5, 2345.6 };
        /// <summary>Barometer calibration offsets (kPa) and dates, by command (BMPFCAL, BMPUCAL).</summary>
        public Dictionary<string, double> BarometerOffsets { get; } = new Dictionary<string, double>();
        public int MemoryInterval { get; private set; } = 1;
        public bool MemoryRunning { get; private set; }
        public int MemoryItems { get; set; }
        public int MemoryCapacity { get; set; } = 1000;

        private (string Lower, string Upper, string Unit)? pendingRange;
        private bool rangeSetting;

        public double Reading => (PressurePa - ZeroPa) / UnitOf(Unit).Pa;

        public PressureModuleInstrument()
        {
            Address = 255;
            Encoding = Encoding.UTF8;
            Values["ORKB"] = "1:0";
            Handlers["OVER"] = Read(() => Version);
            Handlers["MRMD"] = Read(() => F(Reading) + ":" + Unit);
            Handlers["OTEMP"] = Read(() => F(TemperatureC) + ":C");
            Handlers["OUNIT"] = Write(v => Unit = UnitOf(v[0]).Symbol);
            Handlers["OZERO"] = Write(v => ZeroPa = PressurePa);
            Handlers["ORPP"] = Write(v => InCalibration = rangeSetting = false);
            Handlers["ORAN"] = Read(() => IsCDP ? RangeLower + RangeUnit + ":" + RangeUpper + RangeUnit + ":G:3" : RangeLower + ":" + RangeUpper + ":" + RangeUnit + ":0");
            Handlers["OSRAN"] = Write(v => RangeOpen = v[0] == "1");
            Handlers["OCRAN"] = Write(v =>
            {
                if (RangeOpen) throw new InstrumentException("1001");
                (RangeLower, RangeUpper, RangeUnit) = (v[0], v[1], UnitOf(v[2]).Symbol);
            });
            // Range setting of the CDP modules: ORNO, ORS, ORANA, OROK.
            Handlers["ORNO"] = Write(v => { rangeSetting = false; pendingRange = null; });
            Handlers["ORS"] = Write(v => rangeSetting = true);
            // Read, ORANA gives the electrical range's K:B, as the DPS-EX's does.
            Handlers["ORANA"] = (mark, v) =>
            {
                if (!IsWrite(mark)) return Values["ORKB"];
                if (!rangeSetting) throw new InstrumentException("1001");
                pendingRange = (v[0], v[1], UnitOf(v[2]).Symbol);
                return "OK";
            };
            // The DPS-EX's range setting (ORS, ORANF, ORANZ, ORKB, OROK): the upper and lower limit
            // in kPa, answered with the AD value the range K/B gives them.
            foreach (string cmd in new[] { "ORANF", "ORANZ" })
                Handlers[cmd] = (mark, v) =>
                {
                    if (!rangeSetting) throw new InstrumentException("1001");
                    var (lower, upper, unit) = pendingRange ?? (RangeLower, RangeUpper, RangeUnit);
                    double k = UnitOf(unit).Pa / 1e3;
                    pendingRange = cmd == "ORANF" ? (F(D(lower) * k), v[0], "kPa") : (v[0], F(D(upper) * k), "kPa");
                    string[] kb = Values["ORKB"].Split(':');
                    return v[0] + ":" + F(D(kb[0]) * D(v[0]) + D(kb[1]));
                };
            Handlers["OROK"] = Write(v =>
            {
                if (pendingRange == null) throw new InstrumentException("1001");
                (RangeLower, RangeUpper, RangeUnit) = pendingRange.Value;
                pendingRange = null;
                rangeSetting = false;
            });
            // Calibration: OCFS starts, OCF:item:standard takes a point at the present reading,
            // OCFOK:1|0 ends (1001 when not calibrating), OFRAM:n reads a point back.
            Handlers["OCFS"] = Write(v => InCalibration = true);
            Handlers["OCF"] = Write(v =>
            {
                if (!InCalibration) throw new InstrumentException("1001");
                int n = "ZMF".IndexOf(v[0], StringComparison.Ordinal) + 1;
                if (n == 0) throw new InstrumentException("1007");
                CalPoints[n] = (D(v[1]), Reading, Unit);
            });
            Handlers["OCFOK"] = Write(v =>
            {
                if (!InCalibration) throw new InstrumentException("1001");
                InCalibration = false;
            });
            Handlers["OCFCL"] = Write(v => CalPoints.Clear());
            Handlers["OFRAM"] = (mark, v) =>
            {
                int n = int.Parse(v[0]);
                if (!CalPoints.TryGetValue(n, out var p)) throw new InstrumentException("1012");
                return n + ":" + F(p.Standard) + ":" + F(p.Measure) + ":" + p.Unit;
            };
            // Barometer: BMP reads it (pressure, unit, temperature, ℃); BMPxCAL:1:value:UNIT
            // calibrates it to the standard's value and reads back the offset.
            Handlers["BMP"] = Read(() => F(BarometerKPa + BarometerOffsets.Values.Sum()) + ":kPa:" + F(TemperatureC) + ":℃");
            foreach (string cmd in new[] { "BMPFCAL", "BMPUCAL" })
                Handlers[cmd] = (mark, v) =>
                {
                    if (!IsWrite(mark)) return F(BarometerOffsets.TryGetValue(cmd, out double o) ? o : 0) + ":kPa";
                    if (v.Length < 3 || v[0] != "1") throw new InstrumentException("1017");
                    double standardKPa = D(v[1]) * UnitOf(v[2]).Pa / 1e3;
                    BarometerOffsets[cmd] = 0;
                    BarometerOffsets[cmd] = standardKPa - (BarometerKPa + BarometerOffsets.Values.Sum());
                    return "OK";
                };
            // CDP V08 writes each frequency with its unit; the earlier firmware the bare numbers.
            Handlers["MFREQ"] = Read(() => Version.Contains("V08") ? F(Frequencies[0]) + ":Hz:" + F(Frequencies[1]) + ":Hz" : F(Frequencies[0]) + ":" + F(Frequencies[1]));
            // Memory (records): OFTIM interval, OFRUN run, OFSTA state, OFEN module.
            Handlers["OFTIM"] = Write(v => MemoryInterval = int.Parse(v[0]));
            Handlers["OFRUN"] = Write(v => MemoryRunning = v[0] == "1");
            Handlers["OFSTA"] = Read(() => (MemoryRunning ? 1 : 0) + ":" + MemoryInterval + ":" + MemoryItems * 100 / MemoryCapacity + "%:" + MemoryItems);
            Handlers["OFEN"] = (mark, v) =>
            {
                if (!IsWrite(mark)) return "1:" + (MemoryRunning ? 1 : 0);
                MemoryRunning = v[0] == "1";
                return "OK";
            };
            Handlers["OFDEL"] = Write(v => MemoryItems = 0);
            // The records' bytes (8 each: pressure and temperature as floats), the packages of 512
            // bytes they go up in, and the records.
            Handlers["OFSPA"] = Read(() => MemoryItems * 8 + ":" + (MemoryItems * 8 + 511) / 512 + ":" + MemoryItems);
            // CDP V07 range records: RANGE:id:lower:upper:UNIT:type:accuracy is kept as
            // Values["RANGE:id"], its unit in the module's own spelling (as ORAN gives it), and
            // acknowledged "id:OK"; RANGE:id reads the record back.
            Handlers["RANGE"] = (mark, v) =>
            {
                if (!IsWrite(mark)) return Values.TryGetValue("RANGE:" + v[0], out var record) ? record : throw new InstrumentException("1007");
                v[3] = UnitOf(v[3]).Symbol;
                Values["RANGE:" + v[0]] = string.Join(":", v);
                return v[0] + ":OK";
            };
            // Calibration data: AD, range K/B, linearity, temperature compensation, multi-temperature.
            DpsModuleInstrument.AddCalibrationData(this, () => "kPa");
        }

        /// <summary>A CTPI module's marks are turned round first, so every command reads them as the others do.</summary>
        protected override string Answer(string request)
        {
            string[] fields = request.Split(':');
            if (SwapMarks && fields.Length > 1) fields[1] = fields[1] == "R" ? "W" : fields[1] == "W" ? "R" : fields[1];
            return base.Answer(string.Join(":", fields));
        }

        private bool IsWrite(string mark) => mark == "W";

        private Func<string, string[], string> Read(Func<string> value) => (mark, v) => value();

        private Func<string, string[], string> Write(Action<string[]> apply) => (mark, v) =>
        {
            apply(v);
            return "OK";
        };

        /// <summary>The reply to one whole ConST line, ending NUL CR LF, or null for none.</summary>
        public string Exchange(string request) => Answer(request);
    }

    public class DPG2GaugeInstrument : ScpiEchoInstrument
    {
        /// <summary>The gauge's pressure units: id (PRESsure:UNIT?, PRESsure? 0), symbol, Pa per unit.</summary>
        private static readonly (int Id, string Symbol, double Pa)[] GaugeUnits =
        {
            (1130, "Pa", 1), (1132, "MPa", 1e6), (1133, "kPa", 1e3), (1137, "bar", 1e5), (1141, "psi", 6894.757293168361),
        };

        private static string F(double v) => v.ToString("R", CultureInfo.InvariantCulture);

        public PressureModuleInstrument Module { get; } = new PressureModuleInstrument();
        public string Unit { get; set; } = "kPa";
        public string AppVersion { get; set; } = "DPG V1.2.0.0";
        public string ModuleVersion { get; set; } = "DPSEX V2.2.0.0";
        public string Idn { get; set; } = "ConST,DPG2,SN0001,V1.2";
        /// <summary>Set once the gauge was told to start its loader (DIAGnostic:SYSTem:LOADer).</summary>
        public bool InLoader { get; set; }
        /// <summary>Logger files by index: content ("Pressure|Temperature"), interval (s) and the records' floats.</summary>
        public Dictionary<int, (string Content, double Interval, float[] Values)> LoggerFiles { get; } = new Dictionary<int, (string, double, float[])>();

        private (int Id, string Symbol, double Pa) UnitOf(string symbol) =>
            GaugeUnits.FirstOrDefault(u => u.Symbol == symbol) is var u && u.Symbol != null ? u : throw new InstrumentException("-224", "Illegal parameter value");

        private double Reading => Module.Reading * UnitOf(Module.Unit).Pa / UnitOf(Unit).Pa;

        public DPG2GaugeInstrument()
        {
            Encoding = Encoding.UTF8;
            Handlers["SYSTem:VERSion?"] = a => a == "APP" ? AppVersion : a == "PM" ? ModuleVersion : throw new InstrumentException("-224", "Illegal parameter value");
            Handlers["*IDN?"] = a => Idn;
            Handlers["PRESsure?"] = a => a switch
            {
                "0" => F(Reading) + "," + UnitOf(Unit).Id,
                "1" => F(Reading) + "," + Unit,
                "2" => F(Reading) + "," + UnitOf(Unit).Id + "," + F(Module.TemperatureC) + ",0",
                _ => throw new InstrumentException("-224", "Illegal parameter value"),
            };
            Handlers["PRESsure:UNIT?"] = a => UnitOf(Unit).Id.ToString();
            Handlers["PRESsure:UNIT"] = a => { Unit = UnitOf(a).Symbol; return null; };
            Handlers["PRESsure:RANGe?"] = a =>
            {
                double k = UnitOf(Module.RangeUnit).Pa / UnitOf(Unit).Pa;
                return F(double.Parse(Module.RangeLower, CultureInfo.InvariantCulture) * k) + "," + F(double.Parse(Module.RangeUpper, CultureInfo.InvariantCulture) * k) + "," + UnitOf(Unit).Id + ",0";
            };
            Handlers["PRESsure:ZERO"] = a => { Module.Exchange("255:W:OZERO"); return null; };
            Handlers["PRESsure:ONLine?"] = a => "1";
            Handlers["DATalogger:FILEinfo?"] = a =>
            {
                var file = File(a);
                int size = file.Values.Length * 4, recordBytes = 4 * file.Content.Split('|').Length;
                return "1.0,2024-05-01,10:00:00," + F(file.Interval * size / recordBytes) + "," + F(file.Interval) + "," + recordBytes + "," + UnitOf(Unit).Id + "," + file.Content + ",0,0,guid-" + a;
            };
            Handlers["DATalogger:FILEsize?"] = a => (File(a).Values.Length * 4).ToString();
            foreach (string data in new[] { "DATalogger:DATa?", "DATalogger:FILeDATa?" })
            {
                NoEcho.Add(data);
                Handlers[data] = a =>
                {
                    int[] p = a.Split(',').Select(int.Parse).ToArray();
                    byte[] bytes = File(p[0].ToString()).Values.SelectMany(BitConverter.GetBytes).ToArray();
                    return Convert.ToBase64String(bytes.Skip(p[1]).Take(p[2]).ToArray());
                };
            }
        }

        private (string Content, double Interval, float[] Values) File(string index) =>
            LoggerFiles.TryGetValue(int.Parse(index), out var f) ? f : throw new InstrumentException("-222", "Data out of range");

        protected override string Answer(string request)
        {
            string line = request.Trim();
            if (line == "DIAGnostic:SYSTem:LOADer")
            {
                InLoader = true;
                return null;
            }
            // A ConST line for the internal module ("255:R:OFRAM:1") is answered by it, unechoed;
            // no other module (129, 133) answers.
            if (line.Length > 4 && char.IsDigit(line[0]) && line[3] == ':')
                return Module.Exchange(line);
            return base.Answer(request);
        }
    }
}
