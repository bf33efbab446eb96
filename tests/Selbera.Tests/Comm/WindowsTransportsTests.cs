/*
 * Checks, on a machine without the hardware, that the USB lookup, the HID manager and the HID comm
 * client report that no device is present instead of failing. It also checks that the receive
 * buffer used by the CP2110 code drops its oldest bytes when it is overfilled.
 */
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.IO.CP2110HID;
using Selbera.IO.USB;
using Xunit;

namespace Selbera.Tests.Comm
{
    // USB, HID, CP2110 and GPIB need Windows and their hardware; these tests hold to what runs
    // without them.
    public class WindowsTransportsTests
    {
        [Fact]
        public void TheUsbAndHidFacadesAndClientsFindNoDeviceHereAndSaySo()
        {
            // The list starts with one entry so the assertion below can show that Find clears it
            // when nothing matches.
            var found = new List<DeviceProperties> { new DeviceProperties() };
            Assert.False(USBDevice.Find(0x10C4, 0xEA80, ref found));
            Assert.Empty(found);

            Assert.Equal("Device not found", Assert.Throws<Exception>(() => new USBDevice(0x10C4, 0xEA80)).Message);

            using var hids = new HIDManager();
            Assert.Empty(hids.HIDs);
            hids.Open();
            hids.Close();

            using var client = CommBuilder.CreateCommClient(new HidCommSettings(0x10C4, 0xEA80));
            Assert.IsType<iHidClient>(client);
            Assert.False(client.Connect());
            Assert.False(client.Execute(new iBinaryCommand(new byte[] { 0x2A })).IsCorrect);
        }

        [Fact]
        public void TheCp2110ReceiveBufferKeepsTheNewestBytesAndGivesThemOldestFirst()
        {
            // The capacity is four, so after six bytes are written only 3, 4, 5 and 6 remain, and
            // 1 and 2 are overwritten.
            var buffer = new DataBuffer<byte>(4);
            buffer.Write(new byte[] { 1, 2, 3 });
            buffer.Write(new byte[] { 4, 5, 6 });

            Assert.Equal(2, buffer.Read(out byte[] head, 2));
            Assert.Equal(new byte[] { 3, 4 }, head);
            Assert.Equal(2, buffer.Read(out byte[] rest));
            Assert.Equal(new byte[] { 5, 6 }, rest);
            Assert.True(buffer.IsEmpty());
        }
    }
}
