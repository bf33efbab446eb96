using Bots.TestBench.Device;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.Util;
using Selbera.Stubs.Instruments;
using Xunit;
using Resources = Bots.TestBench.Device.Base.Properties.Resources;

namespace Selbera.Tests.BotsUpgrade
{
    /// <summary>
    /// A PGC-EX or a DPC-EX on a serial port (a pseudo-terminal), scanned and upgraded as the terminal
    /// does with its setting: the host's package and the DD library in FirmwareProgram.
    /// SerialPort.GetPortNames never lists a pty, so the scan finds its USB location in a by-path
    /// folder of the test's own.
    /// </summary>
    [Collection("Bots upgrade")]
    public class ConST320EXUpgradeTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory("const320ex").FullName;
        private readonly DpcexInstrument dpc = new DpcexInstrument();
        private readonly PtyInstrumentHost pty;
        private byte[] internalImage, externalImage;

        public ConST320EXUpgradeTests()
        {
            UpgradeFile.LocalCacheRoot = Path.Combine(folder, "FirmwareProgram");
            dpc.Values["HART:DDVersion"] = "1.0.0.1,2025-01-01";
            pty = new PtyInstrumentHost(dpc);
            USBHelper.SerialByPath = Directory.CreateDirectory(Path.Combine(folder, "by-path")).FullName;
            File.CreateSymbolicLink(Path.Combine(USBHelper.SerialByPath, "test-" + Guid.NewGuid().ToString("N")), pty.SlaveName);
        }

        public void Dispose()
        {
            pty.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The device (product, its category) at V1.0.0.1, its setting's package with V1.0.0.2 (named
        /// as the device looks it up) and the DD library 1.0.0.2 in FirmwareProgram, scanned as the
        /// terminal does.
        /// </summary>
        private ConST320EX Scan(string product, string category, string setting, string package)
        {
            dpc.Values["SYSTem:DEVice:IDN"] = product + "," + product + "100,1.0.0.1";
            dpc.Values["DIAGnostic:CATEgory"] = category;
            dpc.Values["VERSion:APPLication"] = product + " V1.0.0.1";
            internalImage = new byte[0x200 + 5000];
            new Random(1).NextBytes(internalImage);
            Packages.Text(product + " V1.0.0.2").CopyTo(internalImage, 0x1000);
            externalImage = new byte[3000];
            new Random(2).NextBytes(externalImage);
            Packages.Zip(Path.Combine(Directory.CreateDirectory(Path.Combine(UpgradeFile.LocalCacheRoot, setting, "OS")).FullName, package), "ZIP_PASSWORD_PLACEHOLDER",
                ("DPC-EX/" + product + " V1.0.0.2.int", internalImage), ("DPC-EX/" + product + " V1.0.0.2.ext", externalImage));
            Packages.Zip(Path.Combine(Directory.CreateDirectory(Path.Combine(UpgradeFile.LocalCacheRoot, setting, "DD")).FullName, "DD.zip"), "ZIP_PASSWORD_PLACEHOLDER",
                ("0026.json", Packages.Text(new string('d', 4000))), ("DD.ini", Packages.Text("1.0.0.2\n2026-12-01\n")));

            var device = Terminal.Scan<ConST320EX>(new SerialPortConfig { SPName = pty.SlaveName, Bauds = 115200 }, "ConST320EX", Terminal.Setting(setting));
            Assert.Equal(product + " V1.0.0.1", device.UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion);
            Assert.Equal(product + " V1.0.0.2", device.UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion);
            Assert.Equal("1.0.0.2", device.UpgradeInfo.VersionInfoDic["DDFirmWare"].UpgradeVersion);
            // After its run the device polls until GetPortNames lists its port, which a pty never is:
            // with a location it would poll 500 × 2 s, without one it goes on at once.
            dpc.Loader.Run += () => device.DeviceLocation = null;
            return device;
        }

        [Theory]
        [InlineData("PGC-EX", "PGCEX", "PGCEX", "PGCEX V1.0.0.2.zip")]
        // A DPC-EX without a TMS module (nor any other module behind its host).
        [InlineData("DPC-EX", "DPCEX_A", "DPCEX", "DPCV01.0.0.2.zip")]
        public void RebootsIntoTheLoaderFlashesTheHostsImagesAndLoadsTheDDLibrary(string product, string category, string setting, string package)
        {
            ConST320EX device = Scan(product, category, setting, package);

            UpgradeInfo info = device.Upgrade();

            Assert.Equal(UpgradeResult.Completed, info.UpgradeResult);
            Assert.True(dpc.Loader.Confirmed);
            Assert.Equal(internalImage.Take(0x200), Enumerable.Range(0x08000000, 0x200).Select(dpc.Loader.Read));
            Assert.Equal(internalImage.Skip(0x200), Enumerable.Range(0x08004000, internalImage.Length - 0x200).Select(dpc.Loader.Read));
            Assert.Equal(externalImage, Enumerable.Range(0x60000000, externalImage.Length).Select(dpc.Loader.Read));
            Assert.Equal(product + " V1.0.0.2", info.VersionInfoDic["MainFirmware"].CurrentVersion);
            Assert.Equal(4000, dpc.DdFiles["0026.json"].Length);
            Assert.Equal("1.0.0.2", info.VersionInfoDic["DDFirmWare"].CurrentVersion);
        }

        /// <summary>The terminal's scan of two ports: a package read for the one names nothing of the other's.</summary>
        [Fact]
        public void ADpcExScannedAfterAPgcExFindsItsOwnPackage()
        {
            Scan("PGC-EX", "PGCEX", "PGCEX", "PGCEX V1.0.0.2.zip");
            Scan("DPC-EX", "DPCEX_A", "DPCEX", "DPCV01.0.0.2.zip");
        }

        [Fact]
        public void ALoaderThatNeverAnswersFailsTheUpgrade()
        {
            ConST320EX device = Scan("PGC-EX", "PGCEX", "PGCEX", "PGCEX V1.0.0.2.zip");
            // Its reboot leaves it in its application, where no loader answers.
            dpc.Handlers["DIAGnostic:SYSTem:REBoot"] = _ => null;

            UpgradeInfo info = device.Upgrade();

            Assert.Equal(UpgradeResult.Failed, info.UpgradeResult);
            Assert.Contains(info.UpgradeMsgs, m => m.Content == Resources.GetFailed);
            Assert.Empty(dpc.Loader.Flash);
        }
    }
}
