using System;
using Selbera.Comm.HartProtocal.Common;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// Hart parser class provde the methods to accomplish interactivity of Xams with the hart device.
    /// </summary>
    public class HartParser
    {
        /// <summary>
        /// Get the Hart device indetifier.
        /// </summary>
        public HartIdentifier Identifier { get; private set; }

        public HartParser(HartIdentifier identifier)
        {
            // A null identifier throws NullReferenceException with a message, not
            // ArgumentNullException.
            if (identifier == null) throw new NullReferenceException("the parameter HartIdentifier is null.");

            Identifier = identifier;
        }

        /// <summary>
        /// This method generate the bytes array request frame for reading the hart device's command 0 response, which is the device identifier.
        /// </summary>
        /// <param name="pollingAddress">the polling address of one hart device.</param>
        /// <returns>a bytes array frame, which is a request for hart device identifier. if return null, input parameter is not a proper hrat device's address. 0~15</returns>
        public static byte[] CreateRequestBytesForPolling(byte pollingAddress)
        {
            // Addresses 16 to 255 return null instead of a frame.
            if (pollingAddress >= 0 && pollingAddress <= 15)
            {
                HartFrame frame = new HartFrame(pollingAddress);

                return frame.ToBuffer();
            }

            return null;
        }

        /// <summary>
        /// This method parse the response frame bytes for polling address to get the hart identifier class instance.
        /// </summary>
        /// <param name="frameBytes">Received bytes for polling.</param>
        /// <param name="start">The start bytes to start locate a frame.</param>
        /// <returns>a identifier for this device or null</returns>
        public static HartIdentifier ParseResponseFrameForPolling(byte[] frameBytes, int start)
        {
            // Only the first frame found is checked. If it is not command 0, the result is null
            // even when a later frame is.
            HartFrame respFrame = HartFrame.Parse(frameBytes, start);

            if (respFrame == null || respFrame.Command != 0)
                return null;

            byte poll_add = (byte)(respFrame.Address[0] & 0x3F); //clear the primary/secondary primary bits

            // Data shorter than 12 bytes gives no identifier, since its MetaData would be null.
            if (respFrame.Data == null || respFrame.Data.Length < 12)
                return null;

            return new HartIdentifier(poll_add, respFrame.Data);
        }

        /// <summary>
        /// Create bytes array frame for reading pv value.
        /// </summary>
        /// <returns></returns>
        public byte[] CreateRequestBytesForReadingPV()
        {
            HartFrame reqFrame = CreateRequestFrameForCommand((byte)HCommandID.HC1_0_ReadPV, null);

            return reqFrame.ToBuffer();            
        }

        /// <summary>
        /// Parse response frame bytes for reading pv.
        /// </summary>
        /// <param name="frameBytes"></param>
        /// <param name="start"></param>
        /// <param name="pv"></param>
        /// <param name="uintId"></param>
        /// <returns></returns>
        public bool ParseResponseFrameForReadingPV(byte[] frameBytes, int start, out float pv, out int uintId)
        {
            // On any failure the outputs stay NaN and 0.
            pv = float.NaN;
            uintId = 0;

            HartFrame respFrame = HartFrame.Parse(frameBytes, start);

            if (respFrame == null || respFrame.Command != (byte)HCommandID.HC1_0_ReadPV)
                return false;

            if (respFrame.Data == null || respFrame.Data.Length < 1)
                return false;

            byte unit_code = (byte)respFrame.Data[0];

            HUnitMaps.GetSystemUnitId(unit_code, out uintId);

            // The float follows the one-byte unit code. Fewer than 5 data bytes give NaN but still
            // return true.
            pv = Helper.BytesToFloat(respFrame.Data, 1);

            return true;
        }

        /// <summary>
        /// Create bytes array frame for reading the loop current and the percent of range.
        /// </summary>
        /// <returns></returns>
        public byte[] CreateRequestBytesForReadingCurrentPercentOfRange()
        {
            HartFrame reqFrame = CreateRequestFrameForCommand((byte)HCommandID.HC2_1_ReadLoopCurrentPercentOfRange, null);

            return reqFrame.ToBuffer();
        }

        /// <summary>
        /// Parse response frame bytes for reading the loop current and the percent of range.
        /// </summary>
        /// <param name="frameBytes"></param>
        /// <param name="start"></param>
        /// <param name="current"></param>
        /// <param name="percent"></param>
        /// <returns></returns>
        public bool ParseResponseFrameForReadingCurrentPercentOfRange(byte[] frameBytes, int start, out float current, out float percent)
        {
            current = float.NaN;
            percent = float.NaN;

            HartFrame respFrame = HartFrame.Parse(frameBytes, start);

            if (respFrame == null || respFrame.Command != (byte)HCommandID.HC2_1_ReadLoopCurrentPercentOfRange)
                return false;

            // Current is in data bytes 0–3 and percent in bytes 4–7. Missing bytes give NaN while
            // the method still returns true.
            current = Helper.BytesToFloat(respFrame.Data, 0);

            percent = Helper.BytesToFloat(respFrame.Data, 4);

            return true;
        }

        /// <summary>
        /// Create bytes array frame for reading the process variables.
        /// </summary>
        /// <returns></returns>
        public byte[] CreateRequestBytesForReadingProcess()
        {
            HartFrame reqFrame = CreateRequestFrameForCommand((byte)HCommandID.HC3_2_ReadDynamicVariablesAndLoopCurrent, null);

            return reqFrame.ToBuffer();
        }

        /// <summary>
        /// Parse response frame bytes for reading the process variables.
        /// </summary>
        /// <param name="frameBytes"></param>
        /// <param name="start"></param>
        /// <param name="processVar"></param>
        /// <returns></returns>
        public bool ParseResponseFrameForReadingProcess(byte[] frameBytes, int start, out ProcessVar processVar)
        {
            processVar = null;

            HartFrame respFrame = HartFrame.Parse(frameBytes, start);

            if (respFrame == null || respFrame.Command != (byte)HCommandID.HC3_2_ReadDynamicVariablesAndLoopCurrent)
                return false;

            // ProcessVar throws on null or fewer than 24 data bytes, so short data raises an
            // exception instead of returning false.
            processVar = new ProcessVar(respFrame.Data);

            return true;
        }

        public byte[] CreateRequestBytesForReadingOutputInfo()
        {
            HartFrame reqFrame = CreateRequestFrameForCommand((byte)HCommandID.HC15_1_ReadOutputInformation, null);

            return reqFrame.ToBuffer();
        }

        public bool ParseResponseFrameForReadingOutputInfo(byte[] frameBytes, int start, out OutputInfo outputInfo)
        {
            outputInfo = null;

            HartFrame respFrame = HartFrame.Parse(frameBytes, start);

            if (respFrame == null || respFrame.Command != (byte)HCommandID.HC15_1_ReadOutputInformation)
                return false;

            // OutputInfo throws on null or fewer than 16 data bytes, so short data raises an
            // exception instead of returning false.
            outputInfo = new OutputInfo(respFrame.Data);

            return true;
        }

        private HartFrame CreateRequestFrameForCommand(byte command, byte[] data)
        {
            // Preambles and the unique address are read from Identifier on every call, so changes
            // to Identifier affect the next request.
            return new HartFrame(Identifier.Preambles, Identifier.UniqueAddress, command, data);
        }
    }
}
