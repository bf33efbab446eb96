using Bots.TestBench.Device;
using Bots.TestBench.Device.Base;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Upgrade;
using Selbera.Stubs.Instruments;
using Xunit;
using Resources = Bots.TestBench.Device.Base.Properties.Resources;

namespace Selbera.Tests.BotsUpgrade
{
    /// <summary>
    /// ConST283 (PGC2 host) and ConST326/602 (DPC2 or DDT host) over TCP, scanned as the terminal
    /// scans them; their upgrade runs over USB only.
    /// </summary>
    [Collection("Bots upgrade")]
    public class DpcHostUpgradeTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test writes into a fresh temporary
        /// folder, which Dispose deletes with everything in it.
        /// </summary>
        private readonly string folder = Directory.CreateTempSubdirectory("dpchost").FullName;
        private readonly (string Version, byte[] Content) program = Packages.Program();

        public DpcHostUpgradeTests() => UpgradeFile.LocalCacheRoot = folder;

        public void Dispose() => Directory.Delete(folder, true);

        /// <summary>
        /// A package in LocalCacheRoot/&lt;RemoteURL&gt;/, where the devices look for it: a DPC2 or PGC2
        /// host's named DPCv&lt;the version it runs&gt;, a DDT host's by its extension.
        /// </summary>
        private void Package(string path, string password, params (string, byte[])[] entries)
        {
            // Paths such as PGC2/OS/DPCv1.2.0.0.pgcupdate name subfolders of the setting, so the
            // folder is created before the zip is written.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, path)));
            Packages.Zip(Path.Combine(folder, path), password, entries);
        }

        /// <summary>The terminal's upgrade (StartUpgrade) fails at its USB check, before any UPDate command.</summary>
        private static void UpgradesOnlyOverUsb(UpgradeDevice device, DPC2Instrument host)
        {
            UpgradeInfo info = Task.Run(device.Upgrade).Result;
            Assert.Equal(UpgradeResult.Failed, info.UpgradeResult);
            Assert.Contains(info.UpgradeMsgs, m => m.Content == Resources.UpgradeModuleConnectFail_Msg3);
            // Requests records what the host received; no request starting with UPDate shows the
            // failure came before any upgrade command.
            Assert.DoesNotContain(host.Requests, r => r.StartsWith("UPDate"));
        }

        [Fact]
        public void ConST283ReadsItsVersionsAndPackageButUpgradesOnlyOverUsb()
        {
            var pgc = new DPC2Instrument("PGC V1.0.0.0") { Module = new DpsModuleInstrument(true) { Address = 129 } };
            pgc.Values["VERSion:Customer"] = "PGC-HOST 1.2.0.0";
            pgc.Values["DIAGnostic:IDN"] = "PGC0001";
            pgc.Module.Values["OVER"] = "DPS-EX V1.0.0.8";
            using var host = new TcpInstrumentHost(pgc);
            Package("PGC2/OS/DPCv1.2.0.0.pgcupdate", "showmethemoney",
                ("Update.ini", Packages.Text("{\"MatchFirmware\":false,\"MatchHardware\":true}")),
                ("Application/PGC.exe", program.Content),
                ("CDP/IPM.bin", Packages.Text("DPS-EX V1.0.0.9\0 DPS-EX V1.0.0.9\0")));

            var device = Terminal.Scan<ConST283>(new EthernetConfig { IP = "127.0.0.1", Port = host.Port }, "ConST283", Terminal.Setting("ConST283"));

            var versions = device.UpgradeInfo.VersionInfoDic;
            Assert.Equal(("PGC-HOST V1.2.0.0", "PGC-HOST V" + program.Version), (versions["MainFirmware"].CurrentVersion, versions["MainFirmware"].UpgradeVersion));
            Assert.Equal(("DPS-EX V1.0.0.8", "DPS-EX V1.0.0.9"), (versions["SubModule"].CurrentVersion, versions["SubModule"].UpgradeVersion));
            UpgradesOnlyOverUsb(device, pgc);
        }

        [Fact]
        public void ConST602IsToldByItsHostAndOffersTheNewerModuleOfItsPackage()
        {
            var ddt = new DPC2Instrument("DDT V1.0.0.0");
            ddt.Values["VERSion:Host"] = "DDT-HOST 0.0.0.30";
            ddt.Values["VERSion:DTM"] = "DTM V1.0.0.4";
            ddt.Values["VERSion:SYS"] = "SYS V1.0.0.1";
            ddt.Values["DIAGnostic:IDN"] = "DDT0001";
            using var host = new TcpInstrumentHost(ddt);
            Package("DDT/OS/DDTv0.0.0.31.ddtupdate", "<zip-password>",
                ("Update.ini", Packages.Text("{\"MatchFirmware\":True,\"MatchHardware\":False}")),
                ("Application/DDT.exe", program.Content),
                ("DTM/DTM.bin", Packages.Text("DTM V1.0.0.5\0 DTM V1.0.0.5\0")));
            Package("DDT/NK/DDT.nkupdate", "<zip-password>", ("NK.bin", new byte[16]), ("NK.txt", Packages.Text("SYS V1.0.0.2")));
            Package("DDT/DD/DD.zip", null, ("DD.lib", new byte[16]));

            var device = Terminal.Scan<ConST326>(new EthernetConfig { IP = "127.0.0.1", Port = host.Port }, "ConST602", Terminal.Setting("ConST602"), "DDT-HOST");

            Assert.Equal(ConST326Category.ConST602, device.Category);
            var versions = device.UpgradeInfo.VersionInfoDic;
            Assert.Equal(("DDT-HOST V0.0.0.30", "DDT-HOST V" + program.Version), (versions["MainFirmware"].CurrentVersion, versions["MainFirmware"].UpgradeVersion));
            Assert.Equal(("DTM V1.0.0.4", "DTM V1.0.0.5"), (versions["DTMFirmware"].CurrentVersion, versions["DTMFirmware"].UpgradeVersion));
            Assert.Equal(("SYS V1.0.0.1", "SYS V1.0.0.2"), (versions["SYSFirmware"].CurrentVersion, versions["SYSFirmware"].UpgradeVersion));
            UpgradesOnlyOverUsb(device, ddt);
        }

        [Fact]
        public void APackageThatDoesNotOpenWithItsPasswordGivesNoVersion()
        {
            var dpc = new DPC2Instrument("DPC-HOST V0.0.0.40");
            dpc.Values["VERSion:Host"] = "DPC-HOST 0.0.0.40";
            dpc.Values["DIAGnostic:IDN"] = "DPC0001";
            using var host = new TcpInstrumentHost(dpc);
            // This password is not the one the DPC2 setting opens its package with, so the package
            // cannot be read.
            Package("DPC2/OS/DPCv0.0.0.40.dpcupdate", "another password",
                ("Update.ini", Packages.Text("{\"MatchFirmware\":true,\"MatchHardware\":true}")),
                ("Application/DPC.exe", program.Content));
            // Every file of the setting is there: ConST326's parallel check stops at the first one
            // missing, which may come before its main package.
            Package("DPC2/NK/DPC.nkupdate", "<zip-password>", ("NK.bin", new byte[16]), ("NK.txt", Packages.Text("SYS V1.0.0.2")));
            Package("DPC2/DD/DD.zip", null, ("DD.lib", new byte[16]));

            var device = Terminal.Scan<ConST326>(new EthernetConfig { IP = "127.0.0.1", Port = host.Port }, "ConST326", Terminal.Setting("DPC2"));

            // The package counts as analyzed though it could not be opened: the analysis ends with
            // no version rather than leaving the file unread.
            UpgradeFile package = device.UpgradeSetting.GetMainUpgradeFile();
            Assert.True(package.IsAnalyzed);
            Assert.Empty(package.Versions);
        }
    }
}
