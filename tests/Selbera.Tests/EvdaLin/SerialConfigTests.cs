/*
 * Checks that SerialConfig builds a form body from serial port settings and posts it to a device
 * web form, here a local stub server. It also checks that a failed post returns false and keeps
 * the error in ExceptionInfo.
 */
using System.IO.Ports;
using System.Net;
using EvdaLin.Tool;
using Selbera.Stubs;
using Xunit;

namespace Selbera.Tests.EvdaLin
{
    public class SerialConfigTests
    {
        [Fact]
        public void ConfigCompleteThenExecutePostsThePortSettingsToTheForm()
        {
            IPAddress ip = SerialServerWebForm.AnyLoopbackAddress();
            using var server = new SerialServerWebForm(ip);
            var config = new SerialConfig();

            string body = config.ConfigComplete(3, 9600, 8, StopBits.One, Parity.Even);

            Assert.True(config.Execute(ip, body), config.ExceptionInfo);
            Assert.Equal(("/null.htm", "A17_2_9=9600&A17_2_8=RS232&A17_2_0=8&A17_2_1=1&A17_2_2=e"), Assert.Single(server.Posts));
        }

        [Fact]
        public void APostNobodyAnswersReturnsFalseAndKeepsTheReason()
        {
            var config = new SerialConfig();

            // No server listens on this address, so the connection is refused.
            Assert.False(config.Execute(SerialServerWebForm.AnyLoopbackAddress(), "sav=1"));
            Assert.Contains("refused", config.ExceptionInfo, StringComparison.OrdinalIgnoreCase);
        }
    }
}
