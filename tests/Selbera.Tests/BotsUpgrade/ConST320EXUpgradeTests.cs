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
        private readonly List<PtyInstrumentHost> ports = new List<PtyInstrumentHost>();
        private byte[] internalImage, externalImage, esImage;

        public ConST320EXUpgradeTests()
        {
            UpgradeFile.LocalCacheRoot = Path.Combine(folder, "FirmwareProgram");
            USBHelper.SerialByPath = Directory.CreateDirectory(Path.Combine(folder, "by-path")).FullName;
        }

        public void Dispose()
        {
            ports.ForEach(p => p.Dispose());
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The device (product, its category; dpc unless another is given) at V1.0.0.1 (or from) on a port of
        /// its own, its setting's package with V1.0.0.2 (or to; named as the device looks it up; with an ES
        /// module, an ES-EX V1.0.0.2 image too, after an EM-EX one, as a package holds each module's
        /// folder) and the DD library 1.0.0.2 in FirmwareProgram, scanned as the terminal does.
        /// </summary>
        private ConST320EX Scan(string product, string category, string setting, string package, bool esModule = false, DpcexInstrument instrument = null, string from = "1.0.0.1", string to = "1.0.0.2")
        {
            instrument ??= dpc;
            var pty = new PtyInstrumentHost(instrument);
            ports.Add(pty);
            File.CreateSymbolicLink(Path.Combine(USBHelper.SerialByPath, "test-" + Guid.NewGuid().ToString("N")), pty.SlaveName);
            instrument.Values["HART:DDVersion"] = "1.0.0.1,2025-01-01";
            instrument.Values["SYSTem:DEVice:IDN"] = product + "," + product + "100,1.0.0.1";
            instrument.Values["DIAGnostic:CATEgory"] = category;
            instrument.Values["VERSion:APPLication"] = product + " V" + from;
            internalImage = new byte[0x200 + 5000];
            new Random(1).NextBytes(internalImage);
            Packages.Text(product + " V" + to).CopyTo(internalImage, 0x1000);
            externalImage = new byte[3000];
            new Random(2).NextBytes(externalImage);
            Packages.Text(product).CopyTo(externalImage, 0);
            var entries = new List<(string, byte[])> { ("DPC-EX/" + product + " V" + to + ".int", internalImage), ("DPC-EX/" + product + " V" + to + ".ext", externalImage) };
            if (esModule)
            {
                instrument.Values["VERSion:ES:FIRMware"] = "ES-EX V1.0.0.1";
                esImage = new byte[0x200 + 3000];
                new Random(3).NextBytes(esImage);
                Packages.Text("ES-EX V1.0.0.2").CopyTo(esImage, 0x800);
                entries.Add(("EM-EX/EM-EX V1.0.0.2.bin", Packages.Text("EM-EX V1.0.0.2")));
                entries.Add(("ES-EX/ES-EX V1.0.0.2.bin", esImage));
            }
            Packages.Zip(Path.Combine(Directory.CreateDirectory(Path.Combine(UpgradeFile.LocalCacheRoot, setting, "OS")).FullName, package), "ZIP_PASSWORD_PLACEHOLDER", entries.ToArray());
            Packages.Zip(Path.Combine(Directory.CreateDirectory(Path.Combine(UpgradeFile.LocalCacheRoot, setting, "DD")).FullName, "DD.zip"), "ZIP_PASSWORD_PLACEHOLDER",
                ("0026.json", Packages.Text(new string('d', 4000))), ("DD.ini", Packages.Text("1.0.0.2\n2026-12-01\n")));

            var device = Terminal.Scan<ConST320EX>(new SerialPortConfig { SPName = pty.SlaveName, Bauds = 115200 }, "ConST320EX", Terminal.Setting(setting));
            Assert.Equal(product + " V" + from, device.UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion);
            Assert.Equal(product + " V" + to, device.UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion);
            Assert.Equal("1.0.0.2", device.UpgradeInfo.VersionInfoDic["DDFirmWare"].UpgradeVersion);
            // After its run the device polls until GetPortNames lists its port, which a pty never is:
            // with a location it would poll 500 × 2 s, without one it goes on at once.
            instrument.Loader.Run += () => device.DeviceLocation = null;
            return device;
        }

        /// <summary>The loader's flash holds the images: the .int's vector table and code, the .ext.</summary>
        private static void AssertFlashed(CstLoaderV2Device loader, byte[] internalImage, byte[] externalImage)
        {
            Assert.True(loader.Confirmed);
            Assert.Equal(internalImage.Take(0x200), Enumerable.Range(0x08000000, 0x200).Select(loader.Read));
            Assert.Equal(internalImage.Skip(0x200), Enumerable.Range(0x08004000, internalImage.Length - 0x200).Select(loader.Read));
            if (externalImage != null) Assert.Equal(externalImage, Enumerable.Range(0x60000000, externalImage.Length).Select(loader.Read));
        }

        [Theory]
        [InlineData("PGC-EX", "PGCEX", "PGCEX", "PGCEX V1.0.0.2.zip", false)]
        // A DPC-EX without a TMS module, with an ES module behind its host, flashed through it.
        [InlineData("DPC-EX", "DPCEX_A", "DPCEX", "DPCV01.0.0.2.zip", true)]
        public void RebootsIntoTheLoaderFlashesTheHostsImagesAndLoadsTheDDLibrary(string product, string category, string setting, string package, bool esModule)
        {
            ConST320EX device = Scan(product, category, setting, package, esModule);

            UpgradeInfo info = device.Upgrade();

            Assert.Equal(UpgradeResult.Completed, info.UpgradeResult);
            AssertFlashed(dpc.Loader, internalImage, externalImage);
            Assert.Equal(product + " V1.0.0.2", info.VersionInfoDic["MainFirmware"].CurrentVersion);
            Assert.Equal(4000, dpc.DdFiles["0026.json"].Length);
            Assert.Equal("1.0.0.2", info.VersionInfoDic["DDFirmWare"].CurrentVersion);
            if (!esModule) return;
            AssertFlashed(dpc.Loader.Slaves[2], esImage, null);
            Assert.Equal("ES-EX V1.0.0.2", info.VersionInfoDic["ESFirmware"].CurrentVersion);
        }

        /// <summary>
        /// The terminal's scan of two ports, both then upgraded: a package read for the one names
        /// nothing of the other's, nor flashes its images.
        /// </summary>
        [Fact]
        public void ADpcExScannedAfterAPgcExFindsItsOwnPackage()
        {
            var pgc = new DpcexInstrument();
            ConST320EX pgcDevice = Scan("PGC-EX", "PGCEX", "PGCEX", "PGCEX V1.0.0.2.zip", instrument: pgc);
            byte[] pgcInternalImage = internalImage, pgcExternalImage = externalImage;
            ConST320EX dpcDevice = Scan("DPC-EX", "DPCEX_A", "DPCEX", "DPCV01.0.0.2.zip");

            Assert.Equal(UpgradeResult.Completed, pgcDevice.Upgrade().UpgradeResult);
            Assert.Equal(UpgradeResult.Completed, dpcDevice.Upgrade().UpgradeResult);

            AssertFlashed(pgc.Loader, pgcInternalImage, pgcExternalImage);
            AssertFlashed(dpc.Loader, internalImage, externalImage);
            Assert.Equal("PGC-EX V1.0.0.2", pgcDevice.UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion);
            Assert.Equal("DPC-EX V1.0.0.2", dpcDevice.UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion);
        }

        /// <summary>A package numbered higher in one place is offered and flashed, though as text it sorts first.</summary>
        [Fact]
        public void APackageOfTheNextTwoDigitNumberIsFlashed()
        {
            ConST320EX device = Scan("PGC-EX", "PGCEX", "PGCEX", "PGCEX V1.0.0.10.zip", from: "1.0.0.9", to: "1.0.0.10");

            Assert.Equal(UpgradeResult.Completed, device.Upgrade().UpgradeResult);
            AssertFlashed(dpc.Loader, internalImage, externalImage);
            Assert.Equal("PGC-EX V1.0.0.10", device.UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion);
        }

        /// <summary>The host's loader, or a DPC-EX's ES module's behind it, never holds what was written.</summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AChecksumThatNeverMatchesFailsTheUpgrade(bool esModule)
        {
            ConST320EX device = esModule ? Scan("DPC-EX", "DPCEX_A", "DPCEX", "DPCV01.0.0.2.zip", true) : Scan("PGC-EX", "PGCEX", "PGCEX", "PGCEX V1.0.0.2.zip");
            CstLoaderV2Device loader = esModule ? dpc.Loader.Slaves[2] : dpc.Loader;
            loader.BrokenCell = 0x08004000;

            UpgradeInfo info = device.Upgrade();

            Assert.Equal(UpgradeResult.Failed, info.UpgradeResult);
            Assert.Contains(info.UpgradeMsgs, m => m.Content == Resources.UpgradeUpdateCRCFail);
            Assert.False(loader.Confirmed);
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
