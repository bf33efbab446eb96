using System.Net;
using Bots.TestBench.Device;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Upgrade;
using Selbera.Stubs.Instruments;
using Xunit;

namespace Selbera.Tests.BotsUpgrade
{
    /// <summary>ConST283 (PGC2 host) and ConST326/602 (DPC2 or DDT host) over TCP; their upgrade runs over USB only.</summary>
    [Collection("Bots upgrade")]
    public class DpcHostUpgradeTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory("dpchost").FullName;

        public DpcHostUpgradeTests() => UpgradeFile.LocalCacheRoot = Path.Combine(folder, "cache");

        public void Dispose() => Directory.Delete(folder, true);

        private UpgradeSetting Setting(string fileName, string password, params (string, byte[])[] entries)
        {
            string package = Path.Combine(folder, fileName);
            Packages.Zip(package, password, entries);
            return new UpgradeSetting { UpgradeFiles = { new UpgradeFile { FileKey = "MAIN", IsMain = true, IsLocal = true, LocalFilePath = package, RemoteURL = "DPC2/OS" } } };
        }

        [Fact]
        public void ConST283ReadsItsVersionAndPackageButUpgradesOnlyOverUsb()
        {
            var pgc = new DPC2Instrument("PGC V1.0.0.0");
            pgc.Values["VERSion:Customer"] = "PGC-HOST 1.2.0.0";
            pgc.Values["PRESsure:ONLine"] = "0";
            using var host = new TcpInstrumentHost(pgc);
            var program = Packages.Program();
            var device = new ConST283 { CommConfig = new EthernetConfig { IP = "127.0.0.1", Port = host.Port } };
            device.SetUpgradeSetting(Setting("DPCv1.3.0.0.pgcupdate", "showmethemoney",
                ("Update.ini", Packages.Text("{\"MatchFirmware\":false,\"MatchHardware\":false}")),
                ("Application/PGC.exe", program.Content),
                ("CDP/IPM.bin", Packages.Text("DPS-EX V1.0.0.9\0 DPS-EX V1.0.0.9\0"))));

            Assert.True(device.Open());
            device.RefreshCurrentVersion();
            Assert.True(device.CheckUpgradeFile());
            device.LoadUpgradeFile();

            Assert.Equal("PGC-HOST V1.2.0.0", device.UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion);
            Assert.False(device.IsVersionMatching());
            UpgradeFile package = device.UpgradeSetting.GetMainUpgradeFile();
            Assert.Equal("PGC-HOST V" + program.Version, package.Versions["MainFirmware"]);
            Assert.Equal("DPS-EX V1.0.0.9", package.Versions["CDP"]);
            Assert.Equal(1, device.UpgradeCheck());
            Assert.Equal(UpgradeResult.UpgradeFail, device.Upgrade().UpgradeResult);
            Assert.DoesNotContain(pgc.Requests, r => r.StartsWith("UPDate"));
        }

        [Fact]
        public void ConST602IsToldByItsHostAndOffersTheNewerModuleOfItsPackage()
        {
            var ddt = new DPC2Instrument("DDT V1.0.0.0");
            ddt.Values["VERSion:Host"] = "DDT-HOST 0.0.0.30";
            ddt.Values["VERSion:DTM"] = "DTM V1.0.0.4";
            using var host = new TcpInstrumentHost(ddt);
            var device = new ConST326 { CommConfig = new EthernetConfig { IP = "127.0.0.1", Port = host.Port } };
            device.SetUpgradeSetting(Setting("DDTv0.0.0.31.ddtupdate", "<zip-password>",
                ("Update.ini", Packages.Text("{\"MatchFirmware\":True,\"MatchHardware\":False}")),
                ("Application/DDT.exe", Packages.Program().Content),
                ("DTM/DTM.bin", Packages.Text("DTM V1.0.0.5\0 DTM V1.0.0.5\0"))));

            Assert.True(device.Open());
            Assert.Equal(ConST326Category.ConST602, device.Category);
            device.RefreshCurrentVersion();
            device.RefreshUpdateVersion();

            Assert.True(device.IsVersionMatching());
            Assert.Equal("DDT-HOST V0.0.0.30", device.UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion);
            Assert.Equal("DTM V1.0.0.4", device.UpgradeInfo.VersionInfoDic["DTMFirmware"].CurrentVersion);
            Assert.Equal("DTM V1.0.0.5", device.UpgradeInfo.VersionInfoDic["DTMFirmware"].UpgradeVersion);
            Assert.Equal(1, device.UpgradeCheck());
        }

        [Fact]
        public void APackageThatDoesNotOpenWithItsPasswordGivesNoVersion()
        {
            var pgc = new DPC2Instrument("PGC V1.0.0.0");
            pgc.Values["VERSion:Customer"] = "PGC-HOST 1.2.0.0";
            using var host = new TcpInstrumentHost(pgc);
            var device = new ConST283 { CommConfig = new EthernetConfig { IP = "127.0.0.1", Port = host.Port } };
            device.SetUpgradeSetting(Setting("DPCv1.3.0.0.pgcupdate", "another password",
                ("Update.ini", Packages.Text("{\"MatchFirmware\":true,\"MatchHardware\":true}"))));

            Assert.True(device.Open());
            Assert.True(device.CheckUpgradeFile());
            device.LoadUpgradeFile();

            Assert.Empty(device.UpgradeSetting.GetMainUpgradeFile().Versions);
        }
    }
}
