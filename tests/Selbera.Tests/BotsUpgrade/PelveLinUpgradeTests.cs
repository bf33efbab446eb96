/*
 * Drives a PelveLin controller stub, which has DPG firmware and a DPS-EX sub-module, over TCP
 * through the terminal's scan and upgrade. Device builds both images and puts them either on the
 * UpgradeFileServer or in local cache folders named by each file's RemoteURL, then scans. The
 * tests then upgrade and compare what the stub's two loaders received. An offered package must
 * match the controller's major version. A CRC or checksum the stub reports wrongly must end the
 * upgrade as failed.
 */
using System.Net;
using System.Text;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.PelveLin;
using Bots.TestBench.Device.Upgrade;
using Selbera.Stubs;
using Selbera.Stubs.Instruments;
using Xunit;

namespace Selbera.Tests.BotsUpgrade
{
    /// <summary>The upgrade devices share UpgradeFile.LocalCacheRoot: their tests run one at a time.</summary>
    [CollectionDefinition("Bots upgrade", DisableParallelization = true)]
    public class BotsUpgradeCollection { }

    [Collection("Bots upgrade")]
    public class PelveLinUpgradeTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory("pelvelin").FullName;
        private readonly PelveLinInstrument instrument = new PelveLinInstrument();
        private readonly TcpInstrumentHost host;
        // Over the network the module's baud rate is posted to port 80 of the controller's address.
        private readonly IPAddress address = SerialServerWebForm.AnyLoopbackAddress();
        /// <summary>
        /// Every test disposes the server, though only the remote path adds files to it.
        /// </summary>
        private readonly UpgradeFileServer server = new UpgradeFileServer();

        public PelveLinUpgradeTests()
        {
            UpgradeFile.LocalCacheRoot = Path.Combine(folder, "FirmwareProgram");
            instrument.Dpg.AppVersion = "DPG V4.2.0.0";
            instrument.Dpg.ModuleVersion = "DPS-EX V1.0.0.0";
            host = new TcpInstrumentHost(instrument, address);
        }

        public void Dispose()
        {
            host.Dispose();
            server.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>An image of random bytes that names its version.</summary>
        private static byte[] Image(int length, int at, string version)
        {
            var image = new byte[length];
            // Seeding with the length gives the same bytes for each size on every run, so the
            // 6000-byte main image and the 3512-byte module image differ.
            new Random(length).NextBytes(image);
            Encoding.ASCII.GetBytes(version).CopyTo(image, at);
            return image;
        }

        /// <summary>
        /// The terminal's scan with its PelveLin setting: the controller's firmware and the module's
        /// from the file server (the setting made remote), or in FirmwareProgram's folders, where
        /// before the scan a newer package for another major version may have come.
        /// </summary>
        private (PelveLin, byte[] main, byte[] module) Device(bool remote, bool mainEnabled = true, bool newerMajor = false)
        {
            // The main image is 6000 bytes with its version at offset 1000, and the module image
            // is 3512 bytes with its version at 0x300, the same layout as the DPS-EX test.
            byte[] main = Image(6000, 1000, "DPG V4.3.0.0"), module = Image(0x200 + 3000, 0x300, "DPS-EX V1.1.0.0");
            UpgradeSetting setting = Terminal.Setting("PelveLin");
            // When mainEnabled is false, the main file's IsUpdateEnable is cleared and only the
            // module is left to upgrade.
            setting.GetMainUpgradeFile().IsUpdateEnable = mainEnabled;
            foreach (var (file, name, content) in new[] { (setting.GetMainUpgradeFile(), "DPG V04.3.0.0.bin", main), (setting.GetUpgradeFile("DPSEXUPDATE"), "DPS-EX V1.1.0.0.bin", module) })
            {
                // This replaces the IsLocal = true that Terminal.Setting gives every file.
                file.IsLocal = !remote;
                // For a remote file, the service path is the server's address and the file path is
                // whatever Add returns for that RemoteURL and name.
                if (remote) (file.RemoteServicePath, file.RemoteFilePath) = (server.Address, server.Add(file.RemoteURL, name, content, "DPG"));
                else File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(UpgradeFile.LocalCacheRoot, file.RemoteURL)).FullName, name), content);
            }
            if (newerMajor)
            {
                // The V05 package goes into the DPG folder with a write time one minute ahead, so
                // it is both the newest version and the latest written. The test still expects the
                // 4.x package, which matches the controller's reported DPG V4.2.0.0.
                string newer = Path.Combine(UpgradeFile.LocalCacheRoot, "DPG", "DPG V05.0.1.0.bin");
                File.WriteAllBytes(newer, Image(7000, 1000, "DPG V5.0.1.0"));
                File.SetLastWriteTime(newer, DateTime.Now.AddMinutes(1));
            }
            var device = Terminal.Scan<PelveLin>(new EthernetConfig { IP = address.ToString(), Port = host.Port }, "PELVELIN", setting);
            return (device, main, module);
        }

        [Fact]
        public void UpgradesTheControllerThenItsModuleFromThePackages()
        {
            // The web form records the posts made to the controller's address, so it must exist
            // before the scan and upgrade to catch all three.
            using var webForm = new SerialServerWebForm(address);
            var (device, main, module) = Device(remote: true);
            Assert.Equal("DPG V4.2.0.0", device.UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion);
            Assert.Equal("DPG V4.3.0.0", device.UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion);
            Assert.Equal("DPS-EX V1.1.0.0", device.UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion);

            UpgradeInfo info = device.Upgrade();

            Assert.Equal(UpgradeResult.UPGRADE_SUCCESS, info.UpgradeResult);
            Assert.Equal(main, instrument.MainLoader.Flash.Take(main.Length));
            Assert.True(instrument.MainLoader.Running);
            // Only the module bytes past 0x200 are compared here, read from 0x08004000 onward.
            Assert.Equal(module.Skip(0x200), Enumerable.Range(0x08004000, module.Length - 0x200).Select(instrument.ModuleLoader.Read));
            Assert.Equal("DPG V4.3.0.0", info.VersionInfoDic["MainFirmware"].CurrentVersion);
            Assert.Equal("DPS-EX V1.1.0.0", info.VersionInfoDic["SubModule"].CurrentVersion);
            // Over the network the serial server's port runs at 115200 for the controller's loader, then at 9600.
            Assert.Equal(new[] { "A17_0_9=115200", "A17_0_9=9600", "A17_0_9=9600" }, webForm.Posts.Select(p => p.Body));
        }

        [Fact]
        public void TheScanShowsAndTheUpgradeFlashesThePackageOfTheControllersMajorVersion()
        {
            var (device, main, _) = Device(remote: false, newerMajor: true);
            // Both main packages exist, and the one chosen keeps the zero-padded V04 name.
            Assert.Equal("DPG V04.3.0.0.bin", device.UpgradeSetting.GetMainUpgradeFile().FileName);
            Assert.Equal("DPG V4.3.0.0", device.UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion);

            UpgradeInfo info = device.Upgrade();

            Assert.Equal(UpgradeResult.UPGRADE_SUCCESS, info.UpgradeResult);
            Assert.Equal(main, instrument.MainLoader.Flash.Take(main.Length));
            Assert.Equal("DPG V4.3.0.0", info.VersionInfoDic["MainFirmware"].CurrentVersion);
        }

        [Fact]
        public void AModuleReportingAnotherCrcFailsTheUpgradeAndKeepsItsVersion()
        {
            var (device, _, module) = Device(remote: false, mainEnabled: false);
            // 0x08004100 is the cell that receives module image byte 0x300, where the version text
            // sits.
            instrument.ModuleLoader.BrokenCell = 0x08004000 + 0x100;

            UpgradeInfo info = device.Upgrade();

            Assert.Equal(UpgradeResult.UPGRADE_FAILED, info.UpgradeResult);
            Assert.Contains(info.UpgradeMsgs, m => m.Content == Bots.TestBench.Device.Base.Properties.Resources.UpgradeUpdateCRCFail);
            // With the main file disabled the controller's loader never runs, and the module stays
            // unconfirmed at V1.0.0.0.
            Assert.False(instrument.MainLoader.Running);
            Assert.False(instrument.ModuleLoader.Confirmed);
            Assert.Equal("DPS-EX V1.0.0.0", instrument.Dpg.ModuleVersion);
        }

        [Fact]
        public void AControllerWhoseChecksumNeverMatchesFailsTheUpgrade()
        {
            var (device, _, _) = Device(remote: false);
            instrument.MainLoader.BrokenCell = 0x08030000 + 0x100;

            // Upgrade runs on a worker task, so if it does not finish the Wait assertion fails
            // after 60 seconds instead of blocking the run.
            Task<UpgradeInfo> upgrade = Task.Run(device.Upgrade);

            Assert.True(upgrade.Wait(TimeSpan.FromSeconds(60)));
            Assert.Equal(UpgradeResult.UPGRADE_FAILED, upgrade.Result.UpgradeResult);
            // The failure is reported with the download-error resource, not the CRC resource of
            // the module test.
            Assert.Contains(upgrade.Result.UpgradeMsgs, m => m.Content == Bots.TestBench.Device.Base.Properties.Resources.UpgradeDownloadError);
            Assert.False(instrument.MainLoader.Confirmed);
        }
    }
}
