// Stand-in for the ConST pressure modules (no instrument exists on these machines): the DPS-EX
// module (unit codes, ranges as "0kPa:100kPa:G:3") and the DPS / DPS100 / DPSHP sensors (unit
// names, ranges as "0:100:kPa"). It holds the pressure the sensor sees, the unit, the zero, the
// range and the user calibration it computes from the points a calibration gives it, and answers
// readings from them. Calibration data (AD, range K/B, linearity, temperature compensation,
// multi-temperature polynomial, DPS100 points and tables) is kept in Values as written: keyed by
// command, or "command:index" for the indexed tables, and read back from there. A DPS-EX's OBOOT
// starts its CST loader V2 (Loader); the program the loader runs then reports (OVER) the version
// flashed.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Selbera.Stubs.Instruments
{
    public class DpsModuleInstrument : ConSTInstrument
    {
        // Code on the DPS-EX wire, name on the DPS wire, name in replies, kPa per unit.
        private static readonly (string Code, string Name, string Display, double KPa)[] Units =
        {
            ("6", "PSI", "psi", 6.894757293168), ("8", "BAR", "bar", 100), ("9", "PA", "Pa", 0.001),
            ("10", "KPA", "kPa", 1), ("11", "MPA", "MPa", 1000),
        };

        private readonly bool dpsex;
        private (string Code, string Name, string Display, double KPa) unit = Units[3];
        private double zero, gain = 1, offset;
        private bool rangeOpen = true;
        private List<(string Item, double Reading, double Standard)> calPoints;

        /// <summary>The pressure the sensor sees, in kPa.</summary>
        public double PressureKPa { get; set; }

        public double RangeLowKPa { get; set; }

        public double RangeHighKPa { get; set; } = 100;

        /// <summary>The DPS-EX accuracy code ORAN reports.</summary>
        public string AccuracyCode { get; set; } = "3";

        public string UnitName => unit.Display;

        /// <summary>What the module reads now, in kPa: zeroed, then corrected by its calibration.</summary>
        public double ReadingKPa => gain * (PressureKPa - zero) + offset;

        /// <summary>The CST loader V2 that OBOOT starts.</summary>
        public CstLoaderV2Device Loader { get; }

        public DpsModuleInstrument(bool dpsex)
        {
            this.dpsex = dpsex;
            Loader = new CstLoaderV2Device(this);
            if (dpsex) Handlers["OBOOT"] = (mark, v) => { Loader.InLoader = true; return "OK"; };
            Loader.Run += () => { if (Loader.Confirmed && Loader.FlashedVersion("DPS-EX") is string flashed) Values["OVER"] = flashed; };
            Values["OTEMP"] = "23.50:C";
            Values["OSENS"] = "G";
            Values["ORKB"] = "1:0";
            Handlers["MRMD"] = (mark, v) => Text(ReadingKPa / unit.KPa) + ":" + unit.Display;
            Handlers["ORAN"] = (mark, v) => dpsex
                ? Text(RangeLowKPa / unit.KPa) + unit.Display + ":" + Text(RangeHighKPa / unit.KPa) + unit.Display + ":" + Values["OSENS"] + ":" + AccuracyCode
                : Text(RangeLowKPa / unit.KPa) + ":" + Text(RangeHighKPa / unit.KPa) + ":" + unit.Display;
            Handlers["OUNIT"] = (mark, v) =>
            {
                if (mark == "R") return unit.Code;
                unit = FindUnit(v[0]);
                return "OK";
            };
            Handlers["OSRAN"] = (mark, v) => { rangeOpen = v[0] == "1"; return "OK"; };
            Handlers["OCRAN"] = (mark, v) =>
            {
                if (rangeOpen) throw new InstrumentException("1001");
                var named = FindUnit(v[2]);
                (RangeLowKPa, RangeHighKPa) = (Number(v[0]) * named.KPa, Number(v[1]) * named.KPa);
                return "OK";
            };
            Handlers["OZERO"] = (mark, v) => { zero = PressureKPa + offset / gain; return "OK"; };
            Handlers["MZERO"] = (mark, v) => { zero = 0; return "OK"; };
            Handlers["OCFS"] = (mark, v) => { calPoints = new List<(string, double, double)>(); return "OK"; };
            Handlers["OCFCL"] = (mark, v) => { calPoints = null; return "OK"; };
            Handlers["OCF"] = (mark, v) =>
            {
                if (calPoints == null) throw new InstrumentException("1001");
                double standard = Number(v[1]) * (v.Length > 2 ? FindUnit(v[2]) : unit).KPa;
                calPoints.Add((v[0], ReadingKPa, standard));
                return "OK";
            };
            Handlers["OCFOK"] = (mark, v) => { if (v.Length > 0 && v[0] == "1" && calPoints != null) Calibrate(); calPoints = null; return "OK"; };
            Handlers["ORANF"] = (mark, v) => { RangeHighKPa = Number(v[0]); return v[0] + ":" + Ad(RangeHighKPa); };
            Handlers["ORANZ"] = (mark, v) => { RangeLowKPa = Number(v[0]); return v[0] + ":" + Ad(RangeLowKPa); };
            Handlers["ORANA"] = (mark, v) =>
            {
                if (dpsex || mark == "R")
                    return dpsex ? Values["ORKB"] : Text(RangeLowKPa / unit.KPa) + ":" + Text(RangeHighKPa / unit.KPa) + ":" + unit.Display + ":" + Values["ORKB"];
                var named = FindUnit(v[2]);
                RangeLowKPa = Number(v[0]) * named.KPa;
                RangeHighKPa = Number(v[1]) * named.KPa;
                return Store(this, "ORKB", v.Skip(3).ToArray());
            };
            AddCalibrationData(this, () => dpsex ? "kPa" : unit.Display);
            Handlers["OPD"] = (mark, v) => mark == "W" ? Store(this, "OPD:" + v[0], v.Skip(1).ToArray()) : Read(this, "OPD:" + v[0], "1007");
            Handlers["ORD"] = (mark, v) => mark == "W" ? Store(this, "ORD:" + v[0], v.Skip(1).ToArray()) : Read(this, "ORD:" + v[0], "1007");
            // DPS100 holds five points, so it reports 5 ahead of them.
            Handlers["OPSTD"] = (mark, v) => mark == "W"
                ? Store(this, "OPSTD", new[] { "5" }.Concat(v.Skip(1).Take(5)).Append(FindUnit(v[6]).Display).ToArray())
                : Read(this, "OPSTD", "1007");
        }

        /// <summary>
        /// The calibration data a ConST pressure module keeps as written (range K/B, linearity,
        /// temperature compensation, multi-temperature coefficients; AD and the polynomial's order
        /// are plain values), for this module and the DPG2 CTPI module: linearity points read back
        /// in the unit given.
        /// </summary>
        public static void AddCalibrationData(ConSTInstrument module, Func<string> linearityUnit)
        {
            module.Handlers["ORKB"] = (mark, v) => mark == "W" ? Store(module, "ORKB", v) : string.Join(":", Read(module, "ORKB", "1007").Split(':').Select(x => x.Contains('E') ? x : x + "E0"));
            // Counts read back with a flag: 1 when the table holds data.
            module.Handlers["OLSUM"] = (mark, v) => mark == "W" ? Store(module, "OLSUM", v) : Read(module, "OLSUM", "1012") + ":1";
            module.Handlers["OTSR"] = (mark, v) => mark == "W" ? Store(module, "OTSR", v) : Read(module, "OTSR", "1009") + ":1";
            module.Handlers["OLRAM"] = (mark, v) => mark == "W" ? Store(module, "OLRAM:" + v[0], v.Skip(1).ToArray())
                : v[0] + ":" + Read(module, "OLRAM:" + v[0], "1012") + ":" + linearityUnit();
            module.Handlers["OTRAM"] = (mark, v) => mark == "W" ? Store(module, "OTRAM:" + v[0], v.Skip(1).Take(4).ToArray())
                : v[0] + ":" + Read(module, "OTRAM:" + v[0], "1011");
            module.Handlers["OPOYCOE"] = (mark, v) => mark == "W" ? StoreCoefficients(module, v) : ReadCoefficients(module, v);
        }

        public override List<byte[]> Receive(byte[] data, int count) => Loader.InLoader ? Loader.Receive(data, count) : base.Receive(data, count);

        /// <summary>A request whose values the module can't read gets its "parameter wrong" fault.</summary>
        protected override string Answer(string request)
        {
            try { return base.Answer(request); }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is KeyNotFoundException)
            {
                string[] fields = request.Split(':');
                return fields[0] + ":E:" + fields[2] + ":1007\0\r\n";
            }
        }

        private static string Text(double value) => value.ToString("0.######", CultureInfo.InvariantCulture);

        private static double Number(string text) => double.Parse(text, CultureInfo.InvariantCulture);

        private static (string Code, string Name, string Display, double KPa) FindUnit(string codeOrName)
        {
            foreach (var u in Units)
                if (u.Code == codeOrName || u.Name == codeOrName) return u;
            throw new InstrumentException("1005");
        }

        private string Ad(double pressureKPa)
        {
            string[] kb = Values["ORKB"].Split(':');
            return Text(Number(kb[0]) * pressureKPa + Number(kb[1]));
        }

        private static string Store(Instrument module, string key, string[] values)
        {
            module.Values[key] = string.Join(":", values);
            return "OK";
        }

        private static string Read(Instrument module, string key, string code)
        {
            if (!module.Values.TryGetValue(key, out string value)) throw new InstrumentException(code);
            return value;
        }

        /// <summary>
        /// A saved calibration makes the module read the standard at each point given: the upper
        /// point (F) scales the reading about zero, the others shift it.
        /// </summary>
        private void Calibrate()
        {
            foreach (var (item, reading, standard) in calPoints)
            {
                double k = item == "F" ? standard / reading : 1;
                gain *= k;
                offset = item == "F" ? offset * k : offset + standard - reading;
            }
        }

        // The polynomial's coefficients are 8-character texts, sent and read in pairs, three
        // pairs a frame: "first:count:pair:pair:pair".
        private static string StoreCoefficients(Instrument module, string[] v)
        {
            int index = int.Parse(v[0]);
            foreach (string pair in v.Skip(2))
                for (int i = 0; i + 8 <= pair.Length; i += 8)
                    module.Values["OPOYCOE:" + index++] = pair.Substring(i, 8);
            return "OK";
        }

        private static string ReadCoefficients(Instrument module, string[] v)
        {
            int first = int.Parse(v[0]), count = int.Parse(v[1]);
            var coefficients = Enumerable.Range(first, count).Select(i => Read(module, "OPOYCOE:" + i, "1007")).ToList();
            var pairs = Enumerable.Range(0, 3).Select(p => string.Concat(coefficients.Skip(p * 2).Take(2)));
            return v[0] + ":" + v[1] + ":" + string.Join(":", pairs);
        }
    }
}
