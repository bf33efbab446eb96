// Stand-in for a DPC-EX / PGC-EX / PTR-EX instrument (SCPI with echo): identity (also to a
// scanner's *IDN?), serial number and category, versions, MEAS / SOUR / CHAN / SYST values, tasks
// kept as the Base64 protobuf records a documentor uploads, and the HART DD library uploaded block
// by block. Everything is answered from held state (Values, Tasks, DdFiles), which tests set and
// drivers write. Its reboot (DIAGnostic:SYSTem:REBoot) starts its CST loader V2 (Loader, with an
// internal and an external flash, its modules' loaders as its slave devices); the program the
// loader runs then reports the version flashed, and so does each module it runs
// (SYSTem:VERSion? "<module>:FIRMware").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bots.TestBench.Device.Upgrade;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Domain.Electricity;

namespace Selbera.Stubs.Instruments
{
    public class DpcexInstrument : ScpiEchoInstrument
    {
        /// <summary>Tasks by GUID: header, instrument, as-found, as-left (Base64 protobuf).</summary>
        public Dictionary<string, string[]> Tasks { get; } = new Dictionary<string, string[]>();

        /// <summary>DD library files held: name and content.</summary>
        public Dictionary<string, byte[]> DdFiles { get; } = new Dictionary<string, byte[]>();

        private string ddName;
        private MemoryStream ddData;

        /// <summary>The CST loader V2 its reboot starts.</summary>
        public CstLoaderV2Device Loader { get; }

        public DpcexInstrument()
        {
            Loader = new CstLoaderV2Device(this) { External = new CSTLoaderV2ExternalFlash { PackageMaxLength = 1024, PackageMaxTimeout = 500, ErasureFlashTimeoutFor1M = 1000, FlashAddress = 0x60000000, FlashUsableLength = 0x100000, FlashOffset = 0 } };
            Handlers["DIAGnostic:SYSTem:REBoot"] = _ => { Loader.InLoader = true; return null; };
            ReportsFlashed(Loader, "VERSion:APPLication");
            // Its modules behind the host, by their id on its bus, each with its own loader.
            foreach (var (id, module) in new[] { (1, "EM"), (2, "ES"), (3, "TMS"), (4, "DTM"), (5, "IPM"), (6, "EPMA") })
                ReportsFlashed(Loader.Slaves[id] = new CstLoaderV2Device(null), "VERSion:" + module + ":FIRMware");
            Values["SYSTem:DEVice:IDN"] = "DPC-EX,DPC-EX2061,1.0.0.0";
            Values["SYSTem:SYStem:SERIal"] = "SN0001";
            // A scanner's *IDN? (no echo) gets the identity.
            NoEcho.Add("*IDN?");
            Handlers["*IDN?"] = _ => Value("SYSTem:DEVice:IDN");
            Values["DIAGnostic:CATEgory"] = "Calibrator";
            Values["SYSTem:LANG"] = "ch";
            // "value unitcode" pairs of the sourced outputs, read back as they were written.
            foreach (var (kind, unit) in new[] { ("CURR", CurrentUnit.mA), ("VOLT", VoltageUnit.V), ("FREQ", FrequencyUnit.Hz), ("RES", ResistanceUnit.Ohm) })
            {
                Values["SOUR:VAL:" + kind] = "0";
                Handlers["SOUR:VAL:" + kind + "?"] = _ => Values["SOUR:VAL:" + kind] + " " + unit.Value;
            }
            // Logger records "name,value,code" joined by ';', filtered by the channels asked for.
            Handlers["MEASure:VALUe?"] = args => string.Join(";", Value("MEASure:VALUe").Split(';')
                .Where(r => args.Length == 0 || Fields(args.Trim('"')).Contains(r.Split(',')[0])));
            Handlers["SYSTem:VERSion?"] = part => Value("VERSion:" + Unquote(part));
            Handlers["SYSTem:VERSion"] = args => Store("VERSion:" + Unquote(args.Split(',')[0]), Unquote(args.Split(',')[1]));
            // The TC channel as CHAN:TCTYPE? reports it, from what the CHAN:TC* commands set.
            Handlers["CHAN:TCTYPE?"] = _ => Joined("CHAN:TCTYPE", "CHAN:TCU", "CHAN:TCRJTYPE", "CHAN:TCRES", "CHAN:TCSF");
            // The RTD channel as CHAN:RTDTYPE? reports it, from what CHAN:RTDTYPE and CHAN:RTDU set.
            Handlers["CHAN:RTDTYPE?"] = _ => Joined("CHAN:RTDTYPE", "CHAN:RTDU");
            Handlers["TASK:INSTrument:CREAte?"] = args =>
            {
                var fields = Fields(args);
                Tasks[fields[0]] = fields.Skip(1).ToArray();
                return "1";
            };
            Handlers["TASK:COUNt?"] = args => InCategory(int.Parse(args)).Count().ToString();
            Handlers["TASK:CATalog?"] = args =>
            {
                var a = args.Split(',').Select(int.Parse).ToArray();
                var headers = InCategory(a[0]).Skip(a[1]).Take(a[2]).Select(t => "\"" + t[0] + "\"").ToList();
                return string.Join(",", new[] { headers.Count.ToString() }.Concat(headers));
            };
            Handlers["TASK:DATA:ALL?"] = args => string.Join(",", Task(args).Select(f => "\"" + f + "\""));
            Handlers["TASK:DATA:INSTrument?"] = args => "\"" + Task(args)[1] + "\"";
            Handlers["TASK:GUID:DELEte?"] = args => Fields(args).Skip(1).All(Tasks.Remove) ? "1" : "0";
            Handlers["HART:DDFile:DELete:ALL"] = _ => { DdFiles.Clear(); return null; };
            Handlers["HART:DDFile:STARt?"] = args => { ddName = Unquote(args); ddData = new MemoryStream(); return "1"; };
            Handlers["HART:DDFile:DATA?"] = args =>
            {
                if (ddData == null) return "0";
                var block = Convert.FromBase64String(Unquote(args));
                ddData.Write(block, 0, block.Length);
                return "1";
            };
            Handlers["HART:DDFile:FINish?"] = args =>
            {
                var fields = Fields(args);
                bool whole = ddData != null && fields[0] == ddName && ddData.Length == long.Parse(fields[1]);
                if (whole) DdFiles[ddName] = ddData.ToArray();
                ddData = null;
                return whole ? "1" : "0";
            };
            Handlers["HART:DDFile:COUNt?"] = _ => DdFiles.Count.ToString();
            Handlers["HART:DDVersion:SET?"] = args => { Values["HART:DDVersion"] = string.Join(",", Fields(args)); return "1"; };
        }

        public override List<byte[]> Receive(byte[] data, int count) => Loader.InLoader ? Loader.Receive(data, count) : base.Receive(data, count);

        private string Value(string key)
        {
            if (!Values.TryGetValue(key, out var value)) throw new InstrumentException("-113", "Undefined header");
            return value;
        }

        private string Store(string key, string value)
        {
            Values[key] = value;
            return null;
        }

        /// <summary>
        /// The program a loader runs reports, under key, the last version of the held one's name
        /// in the images confirmed: "PGC-EX V1.0.0.1" runs as the last "PGC-EX Va.b.c.d".
        /// </summary>
        private void ReportsFlashed(CstLoaderV2Device loader, string key) =>
            loader.Run += () => { if (loader.Confirmed && Values.TryGetValue(key, out var held) && loader.FlashedVersion(held.Split(" V")[0]) is string flashed) Values[key] = flashed; };

        /// <summary>The values set under keys, joined by commas ("0" for one not set).</summary>
        private string Joined(params string[] keys) => string.Join(",", keys.Select(k => Values.TryGetValue(k, out var v) ? v : "0"));

        private static string Unquote(string text) => text.Trim().Trim('"');

        private static string[] Fields(string args) => args.Split(',').Select(Unquote).ToArray();

        private string[] Task(string id)
        {
            if (!Tasks.TryGetValue(Unquote(id), out var task)) throw new InstrumentException("-200", "No such task");
            return task;
        }

        /// <summary>The tasks whose header (a TTask) is of the category given.</summary>
        private IEnumerable<string[]> InCategory(int category)
        {
            return Tasks.Values.Where(t => ProtoBuf.Serializer.Deserialize<TTask>(new MemoryStream(Convert.FromBase64String(t[0]))).Category == category);
        }
    }
}
