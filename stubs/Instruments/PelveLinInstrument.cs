// Stand-in for a PelveLin (a DPG controller with a DPS-EX pressure module at ConST address 129)
// on one link. While the controller's application runs, requests go to Dpg (the DPG2 gauge
// stand-in, which answers a scanner's ConST OVER with the controller's version), and ConST
// requests to address 129 to the module (a DpsModuleInstrument). Once the gauge has received
// DIAGnostic:SYSTem:LOADer, the link belongs to the controller's CPPI-V3 bootloader
// (MainLoader) until it runs the application again; SYSTem:PMUpdateRun passes the link through
// to the module's CST loader V2 (which its OBOOT started) until the module runs its application.
// The versions reported afterwards are read from what was flashed and confirmed ("DPG Va.b.c.d",
// "DPS-EX Va.b.c.d").
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Selbera.Stubs.Instruments
{
    public class PelveLinInstrument : Instrument
    {
        private readonly List<byte> line = new List<byte>();
        private bool passThrough;

        public PelveLinInstrument()
        {
            Dpg.Values["DIAGnostic:IDN"] = "SN0001";
            Dpg.Values["DIAGnostic:MODel"] = "DPG-4";
            Dpg.Handlers["PRESsure:ONLine?"] = _ => ModuleOnline ? "1" : "0";
            Dpg.Handlers["SYSTem:PMUpdateRun"] = _ => { passThrough = ModuleLoader.InLoader; return null; };
            Dpg.Module.Handlers["OVER"] = (mark, values) => Dpg.AppVersion;
            ModuleLoader.Run += () =>
            {
                passThrough = false;
                if (Module.Values.TryGetValue("OVER", out string version)) Dpg.ModuleVersion = version;
            };
        }

        public DPG2GaugeInstrument Dpg { get; } = new DPG2GaugeInstrument();

        public DpsModuleInstrument Module { get; } = new DpsModuleInstrument(true) { Address = 129 };

        public CstLoaderV2Device ModuleLoader => Module.Loader;

        public CppiV3Bootloader MainLoader { get; } = new CppiV3Bootloader(0x08030000, 0x60000, false);

        public bool ModuleOnline { get; set; } = true;

        protected override char[] Terminators => new[] { '\n', '\0' };

        protected override string Answer(string request) => null;

        public override List<byte[]> Receive(byte[] data, int count)
        {
            lock (line)
            {
                if (passThrough) return ModuleLoader.Receive(data, count);
                if (Dpg.InLoader)
                {
                    List<byte[]> replies = MainLoader.Receive(data, count);
                    if (MainLoader.Running)
                    {
                        Dpg.InLoader = false;
                        Dpg.AppVersion = Flashed(MainLoader.Flash, "DPG") ?? Dpg.AppVersion;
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
                    Instrument target = Encoding.ASCII.GetString(request).StartsWith("129:") ? Module : Dpg;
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
