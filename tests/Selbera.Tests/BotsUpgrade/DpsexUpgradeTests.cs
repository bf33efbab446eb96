/*
 * Scans and upgrades a DPS-EX module stub reached through a pseudo-terminal at 4800 baud, with its
 * image held in a temporary FirmwareProgram cache. Each test instance makes its own folder and
 * points the static UpgradeFile.LocalCacheRoot at it, so the class joins the non-parallel Bots
 * upgrade collection. The image must be in the DPSEX folder before Terminal.Scan runs, because the
 * scan already reports the offered version.
 */
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.DPSEX;
using Bots.TestBench.Device.Upgrade;
using Selbera.Stubs.Instruments;
using Xunit;

namespace Selbera.Tests.BotsUpgrade
{
    /// <summary>
    /// A DPS-EX module on a serial port (a pseudo-terminal) at 4800 baud, which the terminal lists
    /// under DPSEX, scanned and upgraded with the DPSEX setting and its image in FirmwareProgram.
    /// </summary>
    [Collection("Bots upgrade")]
    public class DpsexUpgradeTests : IDisposable
    {
        private readonly string folder = Directory.CreateTempSubdirectory("dpsex").FullName;
        private readonly DpsModuleInstrument module = new DpsModuleInstrument(true);
        private readonly PtyInstrumentHost pty;

        public DpsexUpgradeTests()
        {
            UpgradeFile.LocalCacheRoot = Path.Combine(folder, "FirmwareProgram");
            module.Values["OVER"] = "DPS-EX V1.0.0.0";
            module.Values["OTYPE"] = "SN0042";
            pty = new PtyInstrumentHost(module);
        }

        public void Dispose()
        {
            pty.Dispose();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void IsListedWithItsVersionsThenFlashedThroughItsLoaderAndReportsTheImagesVersion()
        {
            // The image is 0x200 + 3000 = 3512 bytes, and the fixed seed 3 gives the same random
            // content on every run.
            var image = new byte[0x200 + 3000];
            new Random(3).NextBytes(image);
            // Once flashed, the version text at offset 0x300 lands 0x100 past 0x08004000.
            Packages.Text("DPS-EX V1.1.0.0").CopyTo(image, 0x300);
            File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(UpgradeFile.LocalCacheRoot, "DPSEX")).FullName, "DPS-EX V1.1.0.0.bin"), image);

            var device = Terminal.Scan<DPSEX>(new SerialPortConfig { SPName = pty.SlaveName, Bauds = 4800 }, "DPSEX", Terminal.Setting("DPSEX"));
            Assert.Equal("DPS-EX V1.0.0.0", device.UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion);
            Assert.Equal("DPS-EX V1.1.0.0", device.UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion);

            UpgradeInfo info = device.Upgrade();

            Assert.Equal(UpgradeResult.UPGRADE_SUCCESS, info.UpgradeResult);
            Assert.True(module.Loader.Confirmed);
            // The loader must hold the first 0x200 bytes at 0x08000000 and the other 3000 bytes
            // from 0x08004000 to 0x08004BB7, and nothing between those two ranges is read.
            Assert.Equal(image, Enumerable.Range(0x08000000, 0x200).Concat(Enumerable.Range(0x08004000, image.Length - 0x200)).Select(module.Loader.Read));
            Assert.Equal("DPS-EX V1.1.0.0", info.VersionInfoDic["MainFirmware"].CurrentVersion);
        }
    }
}
