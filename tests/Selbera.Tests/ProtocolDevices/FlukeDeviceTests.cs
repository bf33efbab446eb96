/*
 * Tests FlukeBaseDevice against a FlukeInstrument stub whose Values map command names to replies.
 * Initialize writes setup values into the stub, and OnExecute runs a query and hands the reply
 * text to a parse delegate. The delegate's result decides whether the response is correct and
 * which error code it carries.
 */
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices;
using Selbera.Stubs.Instruments;
using Xunit;

namespace Selbera.Tests.ProtocolDevices
{
    public class FlukeDeviceTests
    {
        /// <summary>
        /// A reply that does not parse as a double becomes Fault3001.
        /// </summary>
        private static bool ToDouble(string value, out double result, out iErrorCode errCode)
        {
            errCode = double.TryParse(value, out result) ? iErrorCode.Empty : iErrorCode.Fault3001;
            return errCode == iErrorCode.Empty;
        }

        /// <summary>A fault number of 0 means none; any other is the device's error code.</summary>
        private static bool NoFault(string value, out iErrorCode errCode)
        {
            errCode = value == "0" ? iErrorCode.Empty : new iErrorCode(value);
            return value == "0";
        }

        [Fact]
        public void FlukeDeviceInitializesIdentifiesAndReads()
        {
            var calibrator = new FlukeInstrument();
            calibrator.Values["*IDN"] = "FLUKE,729,0,1.02";
            calibrator.Values["PRES"] = "14.696";
            using var host = new TcpInstrumentHost(calibrator);
            var device = new FlukeBaseDevice(IPAddress.Loopback, host.Port) { Password = "4321" };

            // Initialize leaves "h" under du and the Password under SYSTem:PASS:CEN in the stub.
            device.Initialize();
            Assert.Equal("FLUKE,729,0,1.02", device.IDN().Result);
            Assert.Equal("h", calibrator.Values["du"]);
            Assert.Equal("4321", calibrator.Values["SYSTem:PASS:CEN"]);
            // The command string RST sends ends in CR LF.
            Assert.Equal("*RST\r\n", device.RST().Content[0].GetCommandString());

            Assert.Equal(14.696, device.OnExecute<double>(ToDouble, "PRES?").Result);
            // With Echo on, the stub repeats the command before its reply, and the same value is
            // still read.
            calibrator.Echo = true;
            Assert.Equal(14.696, device.OnExecute<double>(ToDouble, "PRES?").Result);
            device.Close();
        }

        [Fact]
        public void FlukeDeviceErrorsAndLostRepliesAreRetried()
        {
            var calibrator = new FlukeInstrument();
            calibrator.Values["FAULT"] = "103";
            using var host = new TcpInstrumentHost(calibrator);
            var device = new FlukeBaseDevice(IPAddress.Loopback, host.Port) { RetryCount = 1, RetryTimeSpan = 10, Policy = new iPolicy(300, 50, 1) };

            // A non-zero fault becomes the error code. With RetryCount 1 it is tried twice, giving
            // two Content entries.
            var fault = device.OnExecute(NoFault, "FAULT?");
            Assert.Equal("103", fault.ErrorCode.Code);
            Assert.Equal(2, fault.Content.Count);

            calibrator.Values["FAULT"] = "0";
            calibrator.DropRequests = 1;
            var retried = device.OnExecute(NoFault, "FAULT?");
            Assert.True(retried.IsCorrect);
            Assert.Equal(2, retried.Content.Count);
            // The stub holds no value for NONE, so no reply comes and the result is Fault0000.
            Assert.Equal(iErrorCode.Fault0000, device.OnExecute(NoFault, "NONE?").ErrorCode);
            device.Close();
        }
    }
}
