/*
 * Hardware tests for a HID-to-UART bridge, which must be plugged in while they run. UartUnitTest
 * calls the SLABHIDTOUART wrapper directly against device index 0 with vendor ID 0x10C4 and
 * product ID 0xEA80, and it treats a return code of 0 as success. Tests that need an open handle
 * pass a lambda to Run, which opens the device, hands over the handle and closes it afterwards.
 * ConST273UnitTest drives the same device through Cp2110CommClient: one test uses background
 * writes with an event-driven reader, and the other makes repeated Execute calls.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;

namespace Selbera.IO.CP2110HID
{
    [TestClass]
    public class UartUnitTest
    {
        [TestCategory("Basic")]
        [TestProperty("Api", "HidUart_GetNumDevices")]
        [TestMethod]
        public void GetNumHidDevices()
        {
            uint deviceNum = 0;
            int result = SLABHIDTOUART.HidUart_GetNumDevices(ref deviceNum, 0x10C4, 0xEA80);
            Assert.IsTrue(result == 0);
            // Expects exactly one matching device; a second bridge with the same IDs makes this
            // test fail.
            Assert.AreEqual<uint>(1, deviceNum);
        }

        [TestCategory("Basic")]
        [TestProperty("Api", "HidUart_GetString")]
        [TestMethod]
        public void GetString()
        {
            // The StringBuilder is the buffer the native call writes into, and its capacity is the
            // room it has. The same builder is reused for every request code.
            StringBuilder deviceString = new StringBuilder(260);
            List<byte> requests = new List<byte>() { 6, 5, 3, 4 };
            for (int i = 0; i < requests.Count; i++)
            {
                int result = SLABHIDTOUART.HidUart_GetString(0, 0x10C4, 0xEA80, deviceString, requests[i]);
                Assert.IsTrue(deviceString.ToString().Length > 0);
                // Each request code only has to yield some text; the text is written to the debug
                // output so it can be inspected.
                System.Diagnostics.Debug.WriteLine(requests[i].ToString() + ":" + deviceString);
            }
        }

        [TestCategory("Basic")]
        [TestProperty("Api", "GetOpendedString")]
        [TestMethod]
        public void GetOpendedString()
        {
            // Uses the same request codes as GetString, but reads them through the handle opened
            // by Run instead of by index and IDs.
            Run((intPtr) =>
            {
                StringBuilder deviceString = new StringBuilder(260);
                List<byte> requests = new List<byte>() { 6, 5, 3, 4 };
                for (int i = 0; i < requests.Count; i++)
                {
                    int result = SLABHIDTOUART.HidUart_GetOpenedString(intPtr, deviceString, requests[i]);
                    Assert.IsTrue(deviceString.ToString().Length > 0);
                    System.Diagnostics.Debug.WriteLine(requests[i].ToString() + ":" + deviceString);
                }
            });
        }

        [TestCategory("Basic")]
        [TestProperty("Api", "HidUart_GetAttributes")]
        [TestMethod]
        public void GetAttributes()
        {
            ushort vid = 0;
            ushort pid = 0;
            ushort releaseNumber = 0;
            // Queried by index and IDs without opening the device. The returned IDs must echo the
            // ones used to find it, and the release number must be 0x0100.
            int result = SLABHIDTOUART.HidUart_GetAttributes(0, 0x10C4, 0xEA80, ref vid, ref pid, ref releaseNumber);
            Assert.IsTrue(result == 0);
            Assert.AreEqual<int>(0x10C4, vid);
            Assert.AreEqual<int>(0xEA80, pid);
            Assert.AreEqual<int>(0x0100, releaseNumber);
        }

        [TestCategory("Basic")]
        [TestProperty("Api", "HidUart_GetOpenedAttributes")]
        [TestMethod]
        public void GetOpenedAttributes()
        {
            Run((intPtr) =>
            {
                ushort vid = 0;
                ushort pid = 0;
                ushort releaseNumber = 0;
                // Makes the same checks as GetAttributes, but through the open handle.
                int result = SLABHIDTOUART.HidUart_GetOpenedAttributes(intPtr, ref vid, ref pid, ref releaseNumber);
                Assert.IsTrue(result == 0);
                Assert.AreEqual<int>(0x10C4, vid);
                Assert.AreEqual<int>(0xEA80, pid);
                Assert.AreEqual<int>(0x0100, releaseNumber);
            });
        }

        [TestCategory("Basic")]
        [TestProperty("Api", "HidUart_GetLibraryVersion")]
        [TestMethod]
        public void GetLibraryVersion()
        {
            byte major = 0;
            byte minor = 0;
            bool release = false;
            // Only the return code is checked; the version bytes are not compared with any
            // expected value.
            int result = SLABHIDTOUART.HidUart_GetLibraryVersion(ref major, ref minor, ref release);
            Assert.IsTrue(result == 0);
        }

        [TestCategory("Basic")]
        [TestProperty("Api", "HidUart_GetHidLibraryVersion")]
        [TestMethod]
        public void GetHidLibraryVersion()
        {
            byte major = 0;
            byte minor = 0;
            bool release = false;
            int result = SLABHIDTOUART.HidUart_GetHidLibraryVersion(ref major, ref minor, ref release);
            Assert.IsTrue(result == 0);
        }

        [TestCategory("Basic")]
        [TestProperty("Api", "HidUart_GetHidGuid")]
        [TestMethod]
        public void GetHidGuid()
        {
            // Starts from Guid.Empty and is filled through ref; only the return code is asserted.
            Guid uuid = Guid.Empty;
            int result = SLABHIDTOUART.HidUart_GetHidGuid(ref uuid);
            Assert.IsTrue(result == 0);
        }

        [TestCategory("Basic")]
        [TestProperty("Api", "HidUart_GetPartNumber")]
        [TestMethod]
        public void GetPartNumber()
        {
            Run((intPtr) =>
            {
                byte partNumber = 0;
                byte version = 0;
                int result = SLABHIDTOUART.HidUart_GetPartNumber(intPtr, ref partNumber, ref version);
                Assert.IsTrue(result == 0);
            });
        }

        [TestCategory("UART")]
        [TestProperty("Api", "HidUart_GetUartEnable")]
        [TestMethod]
        public void UartEnable()
        {
            Run((intPtr) =>
            {
                // Reads the current enable state, flips it and confirms the flip, then writes the
                // original value back and confirms that too, so a passing run leaves the device as
                // it found it.
                bool uartEnable = false;
                int result = SLABHIDTOUART.HidUart_GetUartEnable(intPtr, ref uartEnable);
                SLABHIDTOUART.HidUart_SetUartEnable(intPtr, !uartEnable);
                bool tmp = false;
                result = SLABHIDTOUART.HidUart_GetUartEnable(intPtr, ref tmp);
                Assert.IsTrue(tmp == !uartEnable);
                SLABHIDTOUART.HidUart_SetUartEnable(intPtr, uartEnable);
                result = SLABHIDTOUART.HidUart_GetUartEnable(intPtr, ref tmp);
                Assert.IsTrue(tmp == uartEnable);
            });
        }

        [TestCategory("UART")]
        [TestProperty("Api", "HidUart_SetUartConfig")]
        [TestMethod]
        public void UartConfig()
        {
            Run((intPtr) =>
            {
                uint baud = 0;
                byte parity = 0;
                byte length = 0;
                byte stop = 0;
                byte flowControl = 0;
                // The current configuration is read only to check that the call succeeds; the
                // values are not used afterwards.
                int result = SLABHIDTOUART.HidUart_GetUartConfig(intPtr, ref baud,ref parity, ref length,ref stop, ref flowControl);
                Assert.IsTrue(result == 0);
                // Arguments follow the order parity, flow control, data bits, stop bits. The call
                // sets 9600 baud, no parity, no flow control, eight data bits and one stop bit,
                // and the device keeps this setting after the test.
                result = SLABHIDTOUART.HidUart_SetUartConfig(intPtr, 9600, SLABHIDTOUART.HidUart_Parity.HID_UART_NO_PARITY, 
                                                                            SLABHIDTOUART.HidUart_FlowControl.HID_UART_NO_FLOW_CONTROL, 
                                                                            SLABHIDTOUART.HidUart_DataBits.HID_UART_EIGHT_DATA_BITS, 
                                                                            SLABHIDTOUART.HidUart_StopBits.HID_UART_ONE_STOP_BIT);
                Assert.IsTrue(result == 0);
            });
        }

        [TestCategory("UART")]
        [TestProperty("Api", "HidUart_SetUartConfig")]
        [TestMethod]
        public void GetUartStatus()
        {
            Run((intPtr) =>
            {
                ushort txSize = 0;
                ushort rxSize = 0;
                byte overflow = 0;
                byte framing = 0;
                // Fills the two sizes and the overflow and framing bytes through ref; only the
                // return code is asserted.
                int result = SLABHIDTOUART.HidUart_GetUartStatus(intPtr, ref txSize, ref rxSize, ref overflow, ref framing);
                Assert.IsTrue(result == 0);
            });
        }

        [TestCategory("USB")]
        [TestProperty("Api", "HidUart_GetUsbConfig")]
        [TestMethod]
        public void UsbConfig()
        {
            Run((intPtr) =>
            {
                ushort vid = 0;
                ushort pid = 0;
                ushort maxPower = 0;
                byte powerMode = 0;
                byte releaseNumber = 0;
                byte flushBufferFlag = 0;
                // No assertion follows, so this test passes whenever the call returns without
                // throwing, whatever code it gives.
                int result = SLABHIDTOUART.HidUart_GetUsbConfig(intPtr, ref vid,ref pid, ref releaseNumber, ref powerMode, ref maxPower, ref flushBufferFlag);
            });
        }

        [TestCategory("UART")]
        [TestProperty("Api", "HidUart_GetUartEnable")]
        [TestMethod]
        public void ExecuteCommand()
        {
            Run((intPtr) =>
            {
                // These values, 200 and 50, match RequestTimeOut and ReceiveIdleTimeOut in the
                // policy used by GetVersion2.
                SLABHIDTOUART.HidUart_SetTimeouts(intPtr, 200, 50);
                // The request ends with a '\0' character, the same terminator that GetVersion and
                // GetVersion2 send as new char[1].
                string request = string.Format("255:R:OVER{0}", '\0');
                var dataSend = System.Text.Encoding.ASCII.GetBytes(request);
                uint bytesWrite = 0;
                int result = SLABHIDTOUART.HidUart_Write(intPtr, dataSend as byte[], (uint)dataSend.Length, ref bytesWrite);
                byte[] dataBuffer = new byte[1024];
                uint bytesRead = 0;
                // Reads up to 1024 bytes into a scratch buffer and then copies only the bytesRead
                // bytes that came back. A 12-byte reply, for example, gives a 12-byte array for
                // ASCII decoding.
                result = SLABHIDTOUART.HidUart_Read(intPtr, dataBuffer, 1024, ref bytesRead);
                byte[] data = new byte[bytesRead];
                Array.Copy(dataBuffer, 0, data, 0, bytesRead);
                string content = System.Text.Encoding.ASCII.GetString(data);
                // Ends with a buffer flush; the decoded reply in content is never asserted.
                result = SLABHIDTOUART.HidUart_FlushBuffers(intPtr, true, false);
            });
        }

        /// <summary>
        /// Opens device index 0 with the shared IDs and asserts a zero return code and a non-zero
        /// handle. It then runs the test body and closes the handle in finally, so a failed
        /// assertion inside the body still releases the device for the next test.
        /// </summary>
        public void Run(Action<IntPtr> action)
        {
            uint deviceNum = 0;
            // Only the return code of the count query is checked here, not the number of devices
            // found.
            int result = SLABHIDTOUART.HidUart_GetNumDevices(ref deviceNum, 0x10C4, 0xEA80);
            Assert.IsTrue(result == 0);
            IntPtr intPtr = IntPtr.Zero;
            result = SLABHIDTOUART.HidUart_Open(ref intPtr, 0, 0x10C4, 0xEA80);
            Assert.IsTrue(result == 0);
            Assert.AreNotEqual<IntPtr>(intPtr, IntPtr.Zero);
            bool isOpened = false;
            result = SLABHIDTOUART.HidUart_IsOpened(intPtr, ref isOpened);
            Assert.IsTrue(result == 0);
            try
            {
                action.Invoke(intPtr);
            }
            finally
            {
                // If this assertion fails, its exception replaces any exception the body threw,
                // because it is raised from within finally.
                result = SLABHIDTOUART.HidUart_Close(intPtr);
                Assert.IsTrue(result == 0);
            }
        }
    }

    [TestClass]
    public class ConST273UnitTest
    {
        /// <summary>
        /// The System.IO.Ports enums select two stop bits and no parity. Both tests in this class
        /// share these settings.
        /// </summary>
        private SerialPortCommSettings spSettings = new SerialPortCommSettings(@"", 9600, 8, System.IO.Ports.StopBits.Two, System.IO.Ports.Parity.None);

        /// <summary>
        /// Kept in a field so Client_DataReceived can reach the client. It must be assigned before
        /// the handler is attached, as GetVersion does.
        /// </summary>
        Cp2110CommClient client = null;
        [TestMethod]
        public void GetVersion()
        {
            this.client = new Cp2110CommClient(0x10C4,
                                                                            0xEA80,
                                                                            0,
                                                                            4096,
                                                                            spSettings);
            // The handler is attached before Connect, so it is already in place when the
            // connection opens.
            client.DataReceived += Client_DataReceived;
            client.Connect();
            // Sends the request 1000 times, 50 ms apart, on a thread-pool task, about 50 seconds
            // in all. Wait blocks the test until the loop ends, while replies come in through
            // DataReceived.
            var coreTask = System.Threading.Tasks.Task.Factory.StartNew(() =>
            {                
                for (int i = 0; i < 1000; i++)
                {
                    // new char[1] holds a single '\0' character, which is passed as the command
                    // terminator; GetCommandBytes is called through the iCommand interface.
                    client.Write(((iCommand)new iTextCommand(@"255:R:OVER", new char[1])).GetCommandBytes());
                    System.Threading.Thread.Sleep(50);
                }
            });
            coreTask.Wait();
        }

        private void Client_DataReceived()
        {
            // Available is checked first, and buffer is still tested for null and zero length
            // before it is decoded and printed with a millisecond timestamp.
            if (client.Available > 0)
            {
                byte[] buffer;
                client.Read(out buffer);
                if (buffer != null && buffer.Length > 0)
                    System.Diagnostics.Debug.WriteLine(System.DateTime.Now.ToString("HH:mm:ss,fff") + ":" + System.Text.ASCIIEncoding.ASCII.GetString(buffer));
            }
        }

        [TestMethod]
        public void GetVersion2()
        {
            this.client = new Cp2110CommClient(0x10C4,
                                                                            0xEA80,
                                                                            0,
                                                                            4096,
                                                                            spSettings);
            client.Connect();
            // Runs 10000 Execute calls one after another, with no delay between them.
            for (int i = 0; i < 10000; i++)
            {
                // The policy repeats the native test's timing: 200 for RequestTimeOut and 50 for
                // ReceiveIdleTimeOut. Eof is one '\0' character, matching the terminator sent with
                // the request.
                var result = client.Execute(new iTextCommand(@"255:R:OVER", new char[1]),
                    new iPolicy { RequestTimeOut = 200, ReceiveIdleTimeOut = 50, TryCount = 2, Eof = new char[1] });
                // Only results flagged IsCorrect are printed, decoded with the client's own
                // Encoding rather than with ASCII.
                if (result.IsCorrect)
                {
                    System.Diagnostics.Debug.WriteLine(System.DateTime.Now.ToString("HH:mm:ss,fff") + ":" + client.Settings.Encoding.GetString(result.Data));
                    System.Diagnostics.Debug.WriteLine(System.Environment.NewLine);
                }
            }
        }
    }
}
