using Bots.TestBench.Device;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.Util;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Stubs.Instruments;
using Xunit;
using Resources = Bots.TestBench.Device.Base.Properties.Resources;

namespace Selbera.Tests.BotsUpgrade
{
    /// <summary>
    /// A PGC-EX on a serial port (a pseudo-terminal). SerialPort.GetPortNames never lists a pty, so
    /// the upgrade finds the port again after the reboot by its USB location: the pty is given one
    /// in a by-path folder of the test's own.
    /// </summary>
    [Collection("Bots upgrade")]
    public class ConST320EXUpgradeTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory("const320ex").FullName;
        private readonly string location = "test-" + Guid.NewGuid().ToString("N");
        private readonly DpcexInstrument dpc = new DpcexInstrument();
        private readonly CstLoaderV2Device loader;
        private readonly PtyInstrumentHost pty;
        private readonly ConST320EX device;
        private readonly byte[] internalImage, externalImage;

        public ConST320EXUpgradeTests()
        {
            UpgradeFile.LocalCacheRoot = Path.Combine(folder, "cache");
            dpc.Values["DIAGnostic:CATEgory"] = "PGCEX";
            dpc.Values["VERSion:APPLication"] = "PGC-EX V1.0.0.1";
            loader = new CstLoaderV2Device(dpc) { External = new CSTLoaderV2ExternalFlash { PackageMaxLength = 1024, PackageMaxTimeout = 500, ErasureFlashTimeoutFor1M = 1000, FlashAddress = 0x60000000, FlashUsableLength = 0x100000, FlashOffset = 0 } };
            pty = new PtyInstrumentHost(loader);
            USBHelper.SerialByPath = Directory.CreateDirectory(Path.Combine(folder, "by-path")).FullName;
            File.CreateSymbolicLink(Path.Combine(USBHelper.SerialByPath, location), pty.SlaveName);

            internalImage = new byte[0x200 + 5000];
            new Random(1).NextBytes(internalImage);
            Packages.Text("PGC-EX V1.0.0.2").CopyTo(internalImage, 0x1000);
            externalImage = new byte[3000];
            new Random(2).NextBytes(externalImage);
            string package = Path.Combine(folder, "PGCEX V1.0.0.2.zip");
            Packages.Zip(package, "ZIP_PASSWORD_PLACEHOLDER", ("DPC-EX/PGC-EX V1.0.0.2.int", internalImage), ("DPC-EX/PGC-EX V1.0.0.2.ext", externalImage));

            device = new ConST320EX { CommConfig = new SerialPortConfig { SPName = pty.SlaveName, Bauds = 115200 }, DeviceLocation = location };
            device.SetUpgradeSetting(new UpgradeSetting { UpgradeFiles = { new UpgradeFile { FileKey = "PGCEX", IsMain = true, IsLocal = true, LocalFilePath = package, RemoteURL = "PGCEX/OS" } } });
        }

        public void Dispose()
        {
            pty.Dispose();
            Directory.Delete(folder, true);
        }

        private UpgradeInfo Upgrade()
        {
            Assert.True(device.Open());
            Assert.Equal(CategoryEnum.PGCEX, device.Category);
            device.RefreshCurrentVersion();
            Assert.True(device.CheckUpgradeFile());
            device.LoadUpgradeFile();
            Assert.True(device.IsVersionMatching() && device.IsUpgradable());
            Assert.Equal(0, device.UpgradeFileCheck());
            Assert.Equal("PGC-EX V1.0.0.1", device.UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion);
            Assert.Equal("PGC-EX V1.0.0.2", device.UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion);
            Task<UpgradeInfo> upgrade = Task.Run(device.Upgrade);
            Assert.True(upgrade.Wait(TimeSpan.FromSeconds(90)));
            return upgrade.Result;
        }

        [Fact]
        public void RebootsIntoTheLoaderAndFlashesTheHostsImages()
        {
            dpc.Handlers["DIAGnostic:SYSTem:REBoot"] = _ => { loader.InLoader = true; return null; };
            loader.Run += () =>
            {
                dpc.Values["VERSion:APPLication"] = loader.FlashedVersion("PGC-EX");
                // After the run the device polls until GetPortNames lists its port, which a pty never
                // is: with a location it would poll 500 × 2 s, without one it stops at once; the new
                // version is read as the upgrade ends.
                device.DeviceLocation = null;
            };

            UpgradeInfo info = Upgrade();

            Assert.Equal(UpgradeResult.Completed, info.UpgradeResult);
            Assert.True(loader.Confirmed);
            Assert.Equal(internalImage.Take(0x200), Enumerable.Range(0x08000000, 0x200).Select(loader.Read));
            Assert.Equal(internalImage.Skip(0x200), Enumerable.Range(0x08004000, internalImage.Length - 0x200).Select(loader.Read));
            Assert.Equal(externalImage, Enumerable.Range(0x60000000, externalImage.Length).Select(loader.Read));
            Assert.Equal("PGC-EX V1.0.0.2", info.VersionInfoDic["MainFirmware"].CurrentVersion);
        }

        [Fact]
        public void ALoaderThatNeverAnswersFailsTheUpgrade()
        {
            UpgradeInfo info = Upgrade();

            Assert.Equal(UpgradeResult.Failed, info.UpgradeResult);
            Assert.Contains(info.UpgradeMsgs, m => m.Content == Resources.GetFailed);
            Assert.Empty(loader.Flash);
        }
    }
}
