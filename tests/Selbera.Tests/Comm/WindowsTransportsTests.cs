using Selbera.Comm.Core.Hid;
using Selbera.IO.USB;
using Xunit;

namespace Selbera.Tests.Comm
{
    // USB, HID, CP2110 and GPIB need Windows and their hardware; these tests hold to what runs
    // without them.
    public class WindowsTransportsTests
    {
        [Fact]
        public void AHidReportIsSentAsItsIdThenItsDataPaddedToTheReportLength()
        {
            var sent = new HidReport(0, new byte[] { 0x31, 0x32 }, 5);
            Assert.Equal(new byte[] { 0, 0x31, 0x32, 0, 0 }, sent.GetBytes());

            var read = new HidReport(new byte[] { 2, 0x4F, 0x4B, 0 });
            Assert.Equal((2, 4), (read.Id, read.Size));
            Assert.Equal(new byte[] { 0x4F, 0x4B, 0 }, read.Data);
            Assert.False(read.IsIrqReport);
            Assert.True(new HidReport(new byte[] { 1, 0, 0 }).IsIrqReport);
        }

        [Fact]
        public void TheUsbAndHidFacadesFindNoDeviceHereAndSaySo()
        {
            var found = new List<DeviceProperties> { new DeviceProperties() };
            Assert.False(USBDevice.Find(0x10C4, 0xEA80, ref found));
            Assert.Empty(found);

            Assert.Equal("Device not found", Assert.Throws<Exception>(() => new USBDevice(0x10C4, 0xEA80)).Message);

            using var hids = new HIDManager();
            Assert.Empty(hids.HIDs);
            hids.Open();
            hids.Close();
        }
    }
}
