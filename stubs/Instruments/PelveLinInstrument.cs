// Stand-in for a PelveLin (a DPG controller with a DPS-EX pressure module) on one link. While the
// controller's application runs, SCPI requests go to Dpg (its SCPI-with-echo instrument) and
// ConST requests to an address ("129:R:OVER") go to the module. DIAGnostic:SYSTem:LOADer starts
// the controller's CPPI-V3 bootloader (MainLoader), which has the link until it runs the
// application again; SYSTem:PMUpdateRun passes the link through to the module's CST loader V2
// until the module runs its application. The versions reported afterwards are read from what was
// flashed ("DPG Va.b.c.d", "DPS-EX Va.b.c.d").
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Selbera.Stubs.Instruments
{
    public class PelveLinInstrument : Instrument
    {
        private readonly List<byte> line = new List<byte>();
        private enum Mode { Application, MainLoader, PassThrough }
        private Mode mode = Mode.Application;

        public PelveLinInstrument(string appVersion, string moduleVersion)
        {
            Dpg.Values["APP"] = appVersion;
            Dpg.Values["DIAGnostic:IDN"] = "SN0001";
            Dpg.Values["DIAGnostic:MODel"] = "DPG-4";
            Dpg.Handlers["SYSTem:VERSion?"] = type => type == "PM" ? (ModuleOnline ? Module.Values["OVER"] : throw new InstrumentException("-200", "No module")) : Dpg.Values[type];
            Dpg.Handlers["PRESsure:ONLine?"] = _ => ModuleOnline ? "1" : "0";
            Dpg.Handlers["DIAGnostic:SYSTem:LOADer"] = _ => { mode = Mode.MainLoader; return null; };
            Dpg.Handlers["SYSTem:PMUpdateRun"] = _ => { if (ModuleLoader.InLoader) mode = Mode.PassThrough; return null; };
            Dpg.Handlers["PM_UPDATE_RESET"] = _ => null;
            Module.Values["OVER"] = moduleVersion;
            Module.Handlers["OBOOT"] = (mark, values) => { ModuleLoader.InLoader = true; return "OK"; };
            ModuleLoader = new CstLoaderV2Device(Module);
            ModuleLoader.Run += () => { mode = Mode.Application; Module.Values["OVER"] = Flashed(ModuleLoader.Flash.OrderBy(c => c.Key).Select(c => c.Value), "DPS-EX") ?? Module.Values["OVER"]; };
        }

        public ScpiEchoInstrument Dpg { get; } = new ScpiEchoInstrument();

        public ConSTInstrument Module { get; } = new ConSTInstrument { Address = 129 };

        public CstLoaderV2Device ModuleLoader { get; }

        public CppiV3Bootloader MainLoader { get; } = new CppiV3Bootloader(0x08030000, 0x60000, false);

        public bool ModuleOnline { get; set; } = true;

        protected override char[] Terminators => new[] { '\n', '\0' };

        protected override string Answer(string request) => null;

        public override List<byte[]> Receive(byte[] data, int count)
        {
            lock (line)
            {
                if (mode == Mode.PassThrough) return ModuleLoader.Receive(data, count);
                if (mode == Mode.MainLoader)
                {
                    List<byte[]> replies = MainLoader.Receive(data, count);
                    if (MainLoader.Running)
                    {
                        mode = Mode.Application;
                        Dpg.Values["APP"] = Flashed(MainLoader.Flash, "DPG") ?? Dpg.Values["APP"];
                    }
                    return replies;
                }
                var answers = new List<byte[]>();
                for (int i = 0; i < count; i++)
                {
                    line.Add(data[i]);
                    if (data[i] != '\n' && data[i] != 0) continue;
                    byte[] request = line.ToArray();
                    line.Clear();
                    Instrument target = Regex.IsMatch(Encoding.ASCII.GetString(request), @"^\d+:") ? Module : Dpg;
                    answers.AddRange(target.Receive(request, request.Length));
                }
                return answers;
            }
        }

        /// <summary>The last "name Va.b.c.d" in a flashed image.</summary>
        private static string Flashed(IEnumerable<byte> image, string name)
        {
            MatchCollection found = Regex.Matches(Encoding.ASCII.GetString(image.ToArray()), Regex.Escape(name) + @" V\d+\.\d+\.\d+\.\d+");
            return found.Count > 0 ? found[found.Count - 1].Value : null;
        }
    }
}
