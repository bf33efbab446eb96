/*
 * Runs the PelveLin loader client through a full upgrade over TCP against a CppiV3Bootloader stub.
 * It then checks a refused step, a checksum mismatch, and the telegram framing and CRCs
 * themselves. Images are random bytes from a fixed seed, and their CRC16 CCITT-FALSE is computed
 * here so Verify has a value to match.
 */
using Bots.TestBench.Device.PelveLin.Base;
using Bots.TestBench.Device.PelveLin.CRC;
using Bots.TestBench.Device.PelveLin.Model;
using Selbera.Stubs;
using Xunit;

namespace Selbera.Tests.PelveLinLoader
{
    public class LoaderUpgradeBaseTests
    {
        private static DownloadParameter Image(int length, int seed)
        {
            var image = new byte[length];
            new Random(seed).NextBytes(image);
            return new DownloadParameter { FirmwareData = image, FrimwareCRC = (ushort)CRC16.CCITT_FALSE.CheckSum(image, 0, image.Length) };
        }

        [Fact]
        public void UpgradesTheApplicationOverTcp()
        {
            using var device = new CppiV3Bootloader(0x08030000, 0x10000);
            DownloadParameter parameter = Image(5000, 1);   // packets of 2048, 2048 and 904 bytes
            var loader = new LoaderUpgradeBase("127.0.0.1", device.Port);
            string version = null;

            // The calls follow the bootloader's order: open, handshake, version, erase, download,
            // verify, confirm and run.
            Assert.True(loader.Open());
            Assert.True(loader.Handshake());
            Assert.True(loader.GetLoaderVersion(ref version));
            Assert.True(loader.ErasureFlash(parameter));
            Assert.True(loader.Download(parameter));
            Assert.True(loader.Verify(parameter));
            Assert.True(loader.Confirm());
            Assert.True(loader.RunApplication());
            loader.Close();

            Assert.Equal(device.LoaderVersion, version);
            // Only the first 5000 bytes of the flash hold the image.
            Assert.Equal(parameter.FirmwareData, device.Flash.Take(5000));
            Assert.True(device.Running);
        }

        [Fact]
        public void ARefusedStepOrAWrongChecksumFails()
        {
            using var device = new CppiV3Bootloader(0x08030000, 0x1000);
            var loader = new LoaderUpgradeBase("127.0.0.1", device.Port);
            Assert.True(loader.Open());

            // The device answers with a non-zero response code: the image does not fit the flash.
            Assert.False(loader.ErasureFlash(Image(0x1001, 2)));

            DownloadParameter parameter = Image(300, 3);
            Assert.True(loader.ErasureFlash(parameter));
            Assert.True(loader.Download(parameter));
            // Flipping the lowest bit of the expected CRC makes Verify fail even though the data
            // is intact.
            Assert.False(loader.Verify(parameter.FlashStartAddress, 300, (ushort)(parameter.FrimwareCRC ^ 1)));
            loader.Close();
        }

        [Fact]
        public void TelegramsAreFramedAndCheckedAsTheProtocolSays()
        {
            byte[] digits = "123456789"u8.ToArray();
            // These are the standard check values of CRC-8 and CRC-16/CCITT-FALSE for the digits 1
            // to 9.
            Assert.Equal(0xF4u, CRC8.DEFAULT.CheckSum(digits));
            Assert.Equal(0x29B1u, CRC16.CCITT_FALSE.CheckSum(digits));

            // A handshake request to device 1: header, control, target, source, function, serial,
            // length (little-endian), head CRC8, then the CRC16 of all before it.
            byte[] handshake = new CppiV3Telegram(0x00, 1, 0, 0xFD00, 0, null).Telegram;
            // The length bytes 0x0E, 0x00 give 14, the length of the whole telegram.
            Assert.Equal(new byte[] { 0x55, 0, 1, 0, 0, 0, 0, 0xFD, 0, 0x0E, 0, 0x13, 0x72, 0x28 }, handshake);

            // The reply adds a response code and two data bytes to the framing, making 17 bytes.
            byte[] reply = new CppiV3Telegram(0x00, 0, 1, 0xFD02, 0, 0x00, new byte[] { 0x41, 0x42 }).Telegram;
            byte[] stream = new byte[] { 0x55, 0x01 }.Concat(reply).ToArray();   // noise first
            CppiV3Telegram parsed = CppiV3Telegram.Parse(stream, 0, out int begin, out int count);
            Assert.True(parsed.IsOK() && parsed.IsResponseSuccess());
            // The leading 0x55 looks like a header but does not start a telegram, so the search
            // moves on to index 2.
            Assert.Equal((2, 17), (begin, count));
            Assert.Equal(new byte[] { 0x41, 0x42 }, parsed.ResponseData);

            // The input is one byte short of the full 17.
            Assert.Equal(CppiV3TelegramStatus.NotEnoughLength_Telegram, CppiV3Telegram.Check(stream.Take(stream.Length - 1).ToArray(), 0, out _, out _));
            // Damages a byte inside the reply after its header, so the length can still be read
            // but the frame fails its check.
            stream[15] ^= 0x10;
            Assert.True(CppiV3Telegram.Parse(stream, 0, out _, out count).IsInvalidTelegram());
            Assert.Equal(17, count);   // a damaged frame is skipped whole
        }
    }
}
