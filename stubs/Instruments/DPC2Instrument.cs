// Stand-in for the DPC2 / DDT documenting calibrators and the PGC2 pressure gauge (SCPI with echo,
// UTF-8): versions, readings, source output, task folders and tasks kept as protobuf and sent as
// Base64 with their CRC16-CCITT, data-manager files, calibration records, HART forwarding to a
// simulated HART transmitter, and the firmware download (UPDate:INIt, the data-download line with
// its CRC, UPDate:INFo?, UPDate:STARt), which keeps the bytes it receives and reports sizes from
// them, then the versions of the package it started; the files MMEMory:FILE creates; the scanners'
// *IDN? (unechoed) with the host's version; a PGC2's pressure module at ConST address 129.
// Everything is answered from held state, which tests set and drivers write.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ICSharpCode.SharpZipLib.Zip;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.HartProtocal;

namespace Selbera.Stubs.Instruments
{
    public class DPC2Instrument : ScpiEchoInstrument
    {
        private const string Download = "3721UPDATE:UPDate:DATa:DOWNload";

        /// <summary>Task folders and tasks (category and protobuf body, by task id).</summary>
        public List<DITGroup> Folders { get; } = new List<DITGroup>();
        public Dictionary<Guid, (string Category, byte[] Body)> Tasks { get; } = new Dictionary<Guid, (string, byte[])>();

        /// <summary>Data-manager files by type ("DataLogger", "LeakTest", ...): JSON record and data.</summary>
        public Dictionary<string, List<(string Guid, string Json, byte[] Data)>> Files { get; } = new Dictionary<string, List<(string, string, byte[])>>();

        /// <summary>Firmware files received, by name, and the package started last.</summary>
        public Dictionary<string, MemoryStream> Firmware { get; } = new Dictionary<string, MemoryStream>();
        public string Started { get; private set; }

        /// <summary>The HART transmitter on the loop: command 0 identity, PV with its unit code, current and percent.</summary>
        public byte[] HartIdentity { get; set; } = { 254, 0x26, 0x06, 5, 5, 3, 2, 0x2A, 0, 0x01, 0x02, 0x03 };
        public float HartPV { get; set; }
        public byte HartPVUnit { get; set; }
        public float HartCurrent { get; set; }
        public float HartPercent { get; set; }

        /// <summary>The unit code of each source function, for CALibrator:OUTPut:VALUE?.</summary>
        public Dictionary<string, int> SourceUnits { get; } = new Dictionary<string, int>();

        /// <summary>The password the device opens its upgrade packages with (none: it reads no versions from them).</summary>
        public string PackagePassword { get; set; }

        /// <summary>A PGC2's pressure module (ConST address 129); online while there is one.</summary>
        public DpsModuleInstrument Module { get; set; }

        public DPC2Instrument(string application)
        {
            Encoding = Encoding.UTF8;
            Values["VERSion:APPLication"] = application;
            // The firmware data line is echoed by a DPC2 or DDT; a PGC2 answers it bare, as its
            // driver reads it.
            if (application.StartsWith("PGC")) NoEcho.Add(Download);
            Handlers["SYSTem:VERSion?"] = name => Value("VERSion:" + Unquote(name));
            // The scanners send *IDN? without echo and take its second field: the host's version
            // (the PGC2's customer version).
            NoEcho.Add("*IDN?");
            Handlers["*IDN?"] = _ => "ConST," + Value(Values.ContainsKey("VERSion:Host") ? "VERSion:Host" : "VERSion:Customer");
            Handlers["PRESsure:ONLine?"] = _ => Module == null ? "0" : "1";
            Handlers["MMEMory:FILE"] = name => { Values["FILE:" + Unquote(name)] = string.Empty; return null; };
            Handlers["MMEMory:EXISt:FILE?"] = name => Values.ContainsKey("FILE:" + Unquote(name)) ? "1" : "0";
            Handlers["CALibrator:OUTPut:VALUE?"] = _ =>
            {
                string function = Value("CALibrator:OUTPut:FUNCtion");
                return function + "," + Value("CALibrator:OUTPut:VALUE") + "," + SourceUnits[function];
            };

            Handlers["TASK:FOLDER:ADD"] = args =>
            {
                var f = Fields(args);
                Folders.Add(new DITGroup { Name = f[0], ParentId = Guid.Parse(f[1]) });
                return null;
            };
            Handlers["TASK:FOLDER:COUNt?"] = _ => Folders.Count.ToString();
            Handlers["TASK:FOLDER:CATalog?"] = args =>
            {
                var f = Fields(args);
                var page = Folders.Where(g => f.Length < 3 || g.ParentId == Guid.Parse(f[2])).Skip(int.Parse(f[0])).Take(int.Parse(f[1])).ToList();
                return page.Count + "," + Signed(page);
            };
            Handlers["TASK:ADD:INSTrument"] = args =>
            {
                var f = Fields(args);
                byte[] body = Convert.FromBase64String(f[1]);
                var task = ProtoBuf.Serializer.Deserialize<DIInstrument>(new MemoryStream(body));
                Tasks[task.Id] = (f[0], body);
                return null;
            };
            Handlers["TASK:COUNt?"] = _ => Tasks.Count.ToString();
            Handlers["TASK:INSTrument?"] = id =>
            {
                if (!Tasks.TryGetValue(Guid.Parse(Unquote(id)), out var task)) throw new InstrumentException("-200", "No such task");
                return "1," + task.Category + "," + Convert.ToBase64String(task.Body) + "," + Crc(task.Body);
            };

            Handlers["DATamanager:COUNt?"] = type => FilesOf(type).Count.ToString();
            Handlers["DATamanager:INFo?"] = args =>
            {
                var f = Fields(args);
                return string.Join("," + (char)160, FilesOf(f[0]).Skip(int.Parse(f[1])).Take(int.Parse(f[2])).Select(r => r.Json));
            };
            Handlers["DATamanager:LENGth?"] = args => File(Fields(args)).Data.Length.ToString();
            Handlers["DATamanager:DATa?"] = args =>
            {
                var f = Fields(args);
                byte[] data = File(f).Data;
                int start = int.Parse(f[3]);
                return Convert.ToBase64String(data.Skip(start).Take(int.Parse(f[4])).ToArray());
            };

            // A calibration record: item, count, points and standard values, date; read back as
            // "count,points...,standards...,year,month,day".
            Handlers["CALibration:ETMS:DATA"] = args =>
            {
                var f = Fields(args);
                Values["ETMS:" + f[0] + ":" + f[1]] = string.Join(",", f.Skip(2));
                return null;
            };
            Handlers["CALibration:ETMS:DATA?"] = args => Value("ETMS:" + string.Join(":", Fields(args)));

            Handlers["DIAGnostic:HART:FORWard"] = args => "1,\"" + Convert.ToBase64String(HartReply(Convert.FromBase64String(Unquote(args)))) + "\"";

            // Init starts a new download: what was received before is dropped.
            Handlers["UPDate:INIt"] = _ => { Firmware.Clear(); return "1"; };
            Handlers[Download] = args =>
            {
                var f = args.Split(',');
                byte[] block = Convert.FromBase64String(f[1]);
                if (Crc(block).ToString() != f[2].Trim()) return "0";
                if (!Firmware.TryGetValue(f[0], out var file)) Firmware[f[0]] = file = new MemoryStream();
                file.Write(block, 0, block.Length);
                return "1";
            };
            // With a name the size of that file, without one the size of the file received last.
            Handlers["UPDate:INFo?"] = name => Firmware.TryGetValue(Unquote(name), out var file) ? file.Length.ToString()
                : Firmware.Count > 0 && name.Length == 0 ? Firmware.Values.Last().Length.ToString() : "0";
            Handlers["UPDate:STARt"] = args =>
            {
                string name = Unquote(args.Split(',')[0]);
                if (!Firmware.ContainsKey(name)) throw new InstrumentException("-256", "File name not found");
                Started = name;
                if (PackagePassword != null) Install(Firmware[name].ToArray());
                return null;
            };
        }

        /// <summary>
        /// ConST lines for the pressure module (129) are answered by it: as it answers when sent as
        /// ConST (ended with NUL, FW_IPM), echoed when sent as SCPI (the PGC2's DPS calls). With no
        /// module they are an undefined header.
        /// </summary>
        protected override string Answer(string request)
        {
            if (!request.StartsWith("129:")) return base.Answer(request);
            if (Module == null) return request.Trim() + ",ERROR,-113,Undefined header\n";
            byte[] line = Module.Encoding.GetBytes(request + "\0");
            string reply = string.Concat(Module.Receive(line, line.Length).Select(Module.Encoding.GetString));
            return Terminator == '\0' ? reply : request + ",OK," + reply.TrimEnd('\0', '\r', '\n') + "\n";
        }

        /// <summary>
        /// The versions the started package carries, reported from now on: Application/DPC.exe,
        /// DDT.exe or PGC.exe gives the host's ("DPC-HOST " + its product version), a module
        /// folder's .bin the last version text in it ("DTM V1.0.0.5"), CDP's the pressure module's.
        /// </summary>
        private void Install(byte[] package)
        {
            string folder = Directory.CreateTempSubdirectory("package").FullName;
            new FastZip { Password = PackagePassword }.ExtractZip(new MemoryStream(package), folder, FastZip.Overwrite.Always, null, null, null, false, true);
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                string part = Path.GetFileName(Path.GetDirectoryName(file)), name = Path.GetFileNameWithoutExtension(file);
                if (part == "Application" && file.EndsWith(".exe"))
                    Values[name == "PGC" ? "VERSion:Customer" : "VERSion:Host"] = name + "-HOST " + FileVersionInfo.GetVersionInfo(file).ProductVersion;
                else if (file.EndsWith(".bin") && Regex.Matches(System.IO.File.ReadAllText(file), @"[A-Z][\w-]* V\d+(\.\d+)*").LastOrDefault() is Match text)
                {
                    if (part == "CDP") Module.Values["OVER"] = text.Value;
                    else Values["VERSion:" + part] = text.Value;
                }
            }
            Directory.Delete(folder, true);
        }

        private string Value(string key)
        {
            if (!Values.TryGetValue(key, out var value)) throw new InstrumentException("-113", "Undefined header");
            return value;
        }

        private static string Unquote(string text) => text.Trim().Trim('"', '\'');

        private static string[] Fields(string args) => args.Split(',').Select(Unquote).ToArray();

        private List<(string Guid, string Json, byte[] Data)> FilesOf(string type)
        {
            if (!Files.TryGetValue(type.Trim(), out var files)) Files[type.Trim()] = files = new List<(string, string, byte[])>();
            return files;
        }

        private (string Guid, string Json, byte[] Data) File(string[] f)
        {
            foreach (var file in FilesOf(f[0]))
                if (file.Guid == f[2]) return file;
            throw new InstrumentException("-256", "File name not found");
        }

        /// <summary>A message list as the DPC2 sends it: Base64 protobuf, then its CRC.</summary>
        private static string Signed<T>(List<T> items)
        {
            if (items.Count == 0) return ",0";
            var stream = new MemoryStream();
            ProtoBuf.Serializer.Serialize(stream, items);
            return Convert.ToBase64String(stream.ToArray()) + "," + Crc(stream.ToArray());
        }

        /// <summary>CRC16-CCITT, as the product's CRCEntity computes it.</summary>
        private static int Crc(byte[] data) => new CRCEntity(CRCCoding.CRC16CCITT).SumCcitt(data);

        /// <summary>
        /// The transmitter's answer to a forwarded request frame: the same address and command,
        /// status 0, and the data of commands 0, 1 and 2.
        /// </summary>
        private byte[] HartReply(byte[] request)
        {
            HartFrame frame = HartFrame.Parse(request, 0);
            if (frame == null) throw new InstrumentException("-230", "No HART frame");
            byte[] data;
            switch (frame.Command)
            {
                case 0: data = HartIdentity; break;
                case 1: data = new[] { HartPVUnit }.Concat(Float(HartPV)).ToArray(); break;
                case 2: data = Float(HartCurrent).Concat(Float(HartPercent)).ToArray(); break;
                default: throw new InstrumentException("-231", "HART command not supported");
            }
            var reply = new HartFrame
            {
                Preambles = 5,
                Delimiter = (byte)(frame.Delimiter | 0x04),
                Address = frame.Address,
                Command = frame.Command,
                ByteCount = (byte)(data.Length + 2),
                Status = new byte[2],
                Data = data
            };
            return reply.ToBuffer();
        }

        private static byte[] Float(float value) => BitConverter.GetBytes(value).Reverse().ToArray();
    }
}
