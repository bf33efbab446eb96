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
    /// A PGC-EX on a serial port (a pseudo-terminal), scanned and upgraded as the terminal does with
    /// its PGCEX setting: the host's package and the DD library in FirmwareProgram. SerialPort.GetPortNames
    /// never lists a pty, so the scan finds its USB location in a by-path folder of the test's own.
    /// </summary>
    [Collection("Bots upgrade")]
    public class ConST320EXUpgradeTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory("const320ex").FullName;
        private readonly DpcexInstrument dpc = new DpcexInstrument();
        private readonly CstLoaderV2Device loader;
        private readonly PtyInstrumentHost pty;
        private readonly byte[] internalImage, externalImage;

        public ConST320EXUpgradeTests()
        {
            UpgradeFile.LocalCacheRoot = Path.Combine(folder, "FirmwareProgram");
            dpc.Values["SYSTem:DEVice:IDN"] = "PGC-EX,PGC-EX100,1.0.0.1";
            dpc.Values["DIAGnostic:CATEgory"] = "PGCEX";
            dpc.Values["VERSion:APPLication"] = "PGC-EX V1.0.0.1";
            dpc.Values["HART:DDVersion"] = "1.0.0.1,2025-01-01";
            loader = new CstLoaderV2Device(dpc) { External = new CSTLoaderV2ExternalFlash { PackageMaxLength = 1024, PackageMaxTimeout = 500, ErasureFlashTimeoutFor1M = 1000, FlashAddress = 0x60000000, FlashUsableLength = 0x100000, FlashOffset = 0 } };
            pty = new PtyInstrumentHost(loader);
            USBHelper.SerialByPath = Directory.CreateDirectory(Path.Combine(folder, "by-path")).FullName;
            File.CreateSymbolicLink(Path.Combine(USBHelper.SerialByPath, "test-" + Guid.NewGuid().ToString("N")), pty.SlaveName);

            internalImage = new byte[0x200 + 5000];
            new Random(1).NextBytes(internalImage);
            Packages.Text("PGC-EX V1.0.0.2").CopyTo(internalImage, 0x1000);
            externalImage = new byte[3000];
            new Random(2).NextBytes(externalImage);
            Packages.Zip(Path.Combine(Directory.CreateDirectory(Path.Combine(UpgradeFile.LocalCacheRoot, "PGCEX", "OS")).FullName, "PGCEX V1.0.0.2.zip"), "ZIP_PASSWORD_PLACEHOLDER",
                ("DPC-EX/PGC-EX V1.0.0.2.int", internalImage), ("DPC-EX/PGC-EX V1.0.0.2.ext", externalImage));
            Packages.Zip(Path.Combine(Directory.CreateDirectory(Path.Combine(UpgradeFile.LocalCacheRoot, "PGCEX", "DD")).FullName, "DD.zip"), "ZIP_PASSWORD_PLACEHOLDER",
                ("0026.json", Packages.Text(new string('d', 4000))), ("DD.ini", Packages.Text("1.0.0.2\n2026-12-01\n")));
        }

        public void Dispose()
        {
            pty.Dispose();
            Directory.Delete(folder, true);
        }

        private ConST320EX Scan()
        {
            var device = Terminal.Scan<ConST320EX>(new SerialPortConfig { SPName = pty.SlaveName, Bauds = 115200 }, "ConST320EX", Terminal.Setting("PGCEX"));
            Assert.Equal("PGC-EX V1.0.0.1", device.UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion);
            Assert.Equal("PGC-EX V1.0.0.2", device.UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion);
            Assert.Equal("1.0.0.2", device.UpgradeInfo.VersionInfoDic["DDFirmWare"].UpgradeVersion);
            return device;
        }

        [Fact]
        public void RebootsIntoTheLoaderFlashesTheHostsImagesAndLoadsTheDDLibrary()
        {
            ConST320EX device = Scan();
            dpc.Handlers["DIAGnostic:SYSTem:REBoot"] = _ => { loader.InLoader = true; return null; };
            loader.Run += () =>
            {
                dpc.Values["VERSion:APPLication"] = loader.FlashedVersion("PGC-EX");
                // After the run the device polls until GetPortNames lists its port, which a pty never
                // is: with a location it would poll 500 × 2 s, without one it goes on at once.
                device.DeviceLocation = null;
            };

            UpgradeInfo info = device.Upgrade();

            Assert.Equal(UpgradeResult.Completed, info.UpgradeResult);
            Assert.True(loader.Confirmed);
            Assert.Equal(internalImage.Take(0x200), Enumerable.Range(0x08000000, 0x200).Select(loader.Read));
            Assert.Equal(internalImage.Skip(0x200), Enumerable.Range(0x08004000, internalImage.Length - 0x200).Select(loader.Read));
            Assert.Equal(externalImage, Enumerable.Range(0x60000000, externalImage.Length).Select(loader.Read));
            Assert.Equal("PGC-EX V1.0.0.2", info.VersionInfoDic["MainFirmware"].CurrentVersion);
            Assert.Equal(4000, dpc.DdFiles["0026.json"].Length);
            Assert.Equal("1.0.0.2", info.VersionInfoDic["DDFirmWare"].CurrentVersion);
        }

        [Fact]
        public void ALoaderThatNeverAnswersFailsTheUpgrade()
        {
            UpgradeInfo info = Scan().Upgrade();

            Assert.Equal(UpgradeResult.Failed, info.UpgradeResult);
            Assert.Contains(info.UpgradeMsgs, m => m.Content == Resources.GetFailed);
            Assert.Empty(loader.Flash);
        }
    }
}
