using Xunit;

namespace Selbera.Tests.RecoveryMonitor
{
    /// <summary>
    /// RecoveryMonitor run under Mono as the handheld runs it, one process a boot. The program
    /// waits 5 s before an update boot and before a requested reboot.
    /// </summary>
    public class RecoveryMonitorTests
    {
        [Fact]
        public void AnOsUpdateRequestStoresTheRequestClearsTheRegistryAndReboots()
        {
            using var handheld = new Handheld();
            // The handheld's SD card is the root folder "\SD Card": MONO_IOMAP maps it to "/SD Card".
            string name = Guid.NewGuid().ToString("N");
            // The file name starts with a fresh Guid, so the pattern name*.bin can match only this
            // test's image on the shared card folder.
            Directory.CreateDirectory("/SD Card/ZipPath");
            File.WriteAllBytes($"/SD Card/ZipPath/{name}-nk.bin", new byte[100]);
            handheld.SetRegistry(@"Drivers\USB\FunctionDrivers\Serial_Class",
                "<value name=\"idVendor\" type=\"int\">1155</value><value name=\"idProduct\" type=\"int\">22336</value>");
            try
            {
                // The pattern and the start path are passed as separate arguments after UpdateOS.
                handheld.Boot("CE V2.1.0", "UpdateOS", name + "*.bin", "/opt/app/start");
            }
            finally
            {
                // The card folder lies outside the temp folder, so Dispose never removes this file
                // and it is deleted here even when Boot fails its assert.
                File.Delete($"/SD Card/ZipPath/{name}-nk.bin");
            }

            Assert.Equal("True", handheld["IsSystemUpdate"]);
            Assert.Equal($"/SD Card/ZipPath/{name}-nk.bin", handheld["BinPath"]);
            // Only the version after the "CE V" prefix is kept, as "2.1.0" from "CE V2.1.0".
            Assert.Equal("2.1.0", handheld["SystemVersion"]);
            Assert.Equal(("1155", "22336"), (handheld["VendorId"], handheld["ProductId"]));
            Assert.Equal("/opt/app/start", handheld["AutoRunPath"]);
            Assert.Equal("2", handheld["RebootCount"]);
            Assert.Null(handheld.Registry("ident"));
            Assert.Equal("reboot\n", handheld.Record);
        }

        [Fact]
        public void AnUpdateBootFlashesWhileTheKernelIsUnchangedAndANewKernelEndsTheUpdate()
        {
            using var handheld = new Handheld();
            string image = Path.Combine(handheld.Dir, "nk.bin");
            File.WriteAllBytes(image, new byte[1000]);
            handheld.Store($"IsSystemUpdate=True\nBinPath={image}\nSystemVersion=2.1.0\nRebootCount=2\n");
            // The app's sleep would run for 60 s, so the exit within 5 s below shows that the boot
            // ended it.
            var app = handheld.StartApp();

            handheld.Boot("CE V2.1.0");

            Assert.True(app.WaitForExit(5000));
            Assert.Equal($"flash {image} 1000\nreboot\n", handheld.Record);
            // One boot with the kernel still at the stored 2.1.0 takes RebootCount from 2 to 1.
            Assert.Equal("1", handheld["RebootCount"]);
            Assert.Equal("True", handheld["IsSystemUpdate"]);

            // The kernel now reports 3.0.0, which differs from the stored 2.1.0, so this boot ends
            // the update without flashing.
            handheld.Boot("CE V3.0.0");

            Assert.Equal($"flash {image} 1000\nreboot\nreboot\n", handheld.Record);
            Assert.Equal("False", handheld["IsSystemUpdate"]);
            Assert.Equal("", handheld["BinPath"]);
        }

        [Fact]
        public void AFlashThatFailsIsTriedTwiceThenTheUpdateEnds()
        {
            using var handheld = new Handheld();
            string image = Path.Combine(handheld.Dir, "nk.bin");
            // No image is written at BinPath, so every flash attempt fails and the record shows
            // reboots but no flash line.
            handheld.Store($"IsSystemUpdate=True\nBinPath={image}\nSystemVersion=2.1.0\nRebootCount=2\n");

            handheld.Boot("CE V2.1.0");
            handheld.Boot("CE V2.1.0");
            handheld.Boot("CE V2.1.0");

            Assert.Equal("reboot\nreboot\nreboot\n", handheld.Record);
            Assert.Equal("False", handheld["IsSystemUpdate"]);
        }

        [Fact]
        public void ANormalBootStartsTheStoredProgramOnceAndTheRecoveryToolOnlyWhenTheAppIsNotRunning()
        {
            using var handheld = new Handheld();
            // The stored AutoRunPath is a script from Program, so its start shows up in Started.
            handheld.Store($"IsSystemUpdate=False\nAutoRunPath={handheld.Program("stored")}\nVendorId=1155\nProductId=22336\n");

            handheld.Boot("CE V3.0.0");

            Assert.Equal("stored\nrecovery\n", handheld.WaitStarted(2));
            Assert.Equal("", handheld["AutoRunPath"]);
            Assert.Contains(">1155<", handheld.Registry(@"Drivers\USB\FunctionDrivers\Serial_Class"));
            Assert.Contains(">22336<", handheld.Registry(@"Drivers\USB\FunctionDrivers\Serial_Class"));

            handheld.StartApp();
            handheld.Boot("CE V3.0.0");
            // With the app running nothing is expected to start, so there is no line count to wait
            // for and a fixed pause stands in for WaitStarted.
            Thread.Sleep(1000);

            Assert.Equal("stored\nrecovery\n", handheld.Started);
            Assert.Equal("", handheld.Record);
        }
    }
}
