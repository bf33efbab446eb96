using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// ConST frames. A request is Prefix + address (three digits) + ":" + R|W + ":" + command,
    /// then ":" + each value, ended with CmdPostfixs (NUL), e.g. "255:R:OVER\0". The device answers
    /// "aaa:F:COMMAND:value[:value...]" (writes answer "OK" as the value), or
    /// "aaa:E:COMMAND:code" for an error, which GetDeviceErrorCode maps to the family's fault.
    /// Execute makes one exchange; the drivers retry it RetryCount times, RetryTimeSpan apart, and
    /// read the fields with AnalyseResult.
    /// </summary>
    [Serializable]
    public class ConSTBaseDevice : BaseDevice
    {
        public ConSTBaseDevice(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented) { ConstructDefaultInfo(); }
        public ConSTBaseDevice(IPAddress ipAddress, int port) : base(ipAddress, port) { ConstructDefaultInfo(); }
        public ConSTBaseDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity) { ConstructDefaultInfo(); }
        public ConSTBaseDevice(string serialPortName, DefaultDeviceCommSettings defaultDeviceCommSetting) : base(serialPortName, defaultDeviceCommSetting) { ConstructDefaultInfo(); }
        public ConSTBaseDevice(ushort vid, ushort pid, string location) : base(vid, pid, location) { ConstructDefaultInfo(); }
        public ConSTBaseDevice(CommSettings settings) : base(settings) { ConstructDefaultInfo(); }
        public ConSTBaseDevice(ICommClient commInstance) : base(commInstance) { ConstructDefaultInfo(); }

        private void ConstructDefaultInfo()
        {
            CmdPostfixs = new char[1];
        }

        public string Prefix { get; set; } = string.Empty;

        public int Address { get; set; } = 0xff;

        #region Execute: one exchange

        public virtual iResult Execute(RWMark mark, string command, params string[] values)
        {
            return Execute(Policy, mark, command, values);
        }

        public iResult Execute(iPolicy policy, RWMark mark, string command, params string[] values)
        {
            return Execute(new iConSTCommand(Prefix, Address, mark, command, CmdPostfixs, CommInstance.Settings.Encoding, values), policy);
        }

        /// <summary>
        /// One exchange with the given address and terminator instead of Address and CmdPostfixs.
        /// </summary>
        public iResult Execute(int address, RWMark mark, string command, char[] cmdPostfixs, string[] values)
        {
            return Execute(new iConSTCommand(Prefix, address, mark, command, cmdPostfixs, CommInstance.Settings.Encoding, values), Policy);
        }

        /// <summary>
        /// Sends a whole ConST line (e.g. "255:W:OIAS:0") without waiting; the result carries the
        /// command and no reply.
        /// </summary>
        public iResult ExetuteNonQuery(string command)
        {
            iCommand cmd = new iTextCommand(command, CmdPostfixs, CommInstance.Settings.Encoding);
            ExetuteNonQuery(cmd);
            return new iResult(CommInstance, cmd, Policy);
        }

        #endregion

        #region AnalyseResult: read the fields of a reply

        /// <summary>
        /// Checks a reply and returns its fields (split on ':'). Fails with Fault0000 for no reply,
        /// the mapped device code for an "E" answer, Fault2011 for a reply in no ConST form,
        /// Fault2002 for the answer to another command and Fault2001 for fewer than fieldCount
        /// fields. A command with ':' in it ("OTYPE:724") matches when the reply's fields start
        /// with its parts.
        /// </summary>
        private bool AnalyseFields(out string[] fields, out iErrorCode errCode, iResult result, string command, int fieldCount)
        {
            fields = new string[0];
            errCode = iErrorCode.Empty;
            if (result == null || !result.IsCorrect || result.Data.Length == 0)
            {
                errCode = iErrorCode.Fault0000;
                return false;
            }
            fields = result.GetResultString().Replace("\0", "").Replace("\r", "").Replace("\n", "").Split(':');
            if (fields.Length < 3)
            {
                errCode = iErrorCode.Fault2011;
                return false;
            }
            if (fields[1] == "E")
            {
                errCode = GetDeviceErrorCode(fields.Length > 3 ? fields[fields.Length - 1] : string.Empty);
                return false;
            }
            string[] parts = (command ?? string.Empty).Split(':');
            if (fields[1] != "F")
            {
                errCode = iErrorCode.Fault2011;
                return false;
            }
            if (!fields.Skip(2).Take(parts.Length).SequenceEqual(parts))
            {
                errCode = iErrorCode.Fault2002;
                return false;
            }
            if (fields.Length < fieldCount)
            {
                errCode = iErrorCode.Fault2001;
                return false;
            }
            return true;
        }

        /// <summary>
        /// The field at valueIndex, e.g. (r, "OVER", 4, 3) reads "V1.2" from "255:F:OVER:V1.2".
        /// </summary>
        public bool AnalyseResult(out string returnValue, out iErrorCode errCode, iResult result, string command, int fieldCount, int valueIndex)
        {
            string[] fields;
            bool ok = AnalyseFields(out fields, out errCode, result, command, Math.Max(fieldCount, valueIndex + 1));
            returnValue = ok ? fields[valueIndex] : string.Empty;
            return ok;
        }

        /// <summary>
        /// count fields from startIndex on.
        /// </summary>
        public bool AnalyseResult(out string[] returnValue, out iErrorCode errCode, iResult result, string command, int fieldCount, int startIndex, int count)
        {
            string[] fields;
            bool ok = AnalyseFields(out fields, out errCode, result, command, Math.Max(fieldCount, startIndex + count));
            returnValue = ok ? fields.Skip(startIndex).Take(count).ToArray() : new string[0];
            return ok;
        }

        /// <summary>
        /// The first field after the command (index 3).
        /// </summary>
        public bool AnalyseResult(out string returnValue, out iErrorCode errCode, iResult result, string command, int fieldCount)
        {
            return AnalyseResult(out returnValue, out errCode, result, command, fieldCount, 3);
        }

        /// <summary>
        /// Every field after the command (index 3 on).
        /// </summary>
        public bool AnalyseResult(out string[] returnValue, out iErrorCode errCode, iResult result, string command, int fieldCount)
        {
            string[] fields;
            bool ok = AnalyseFields(out fields, out errCode, result, command, Math.Max(fieldCount, 4));
            returnValue = ok ? fields.Skip(3).ToArray() : new string[0];
            return ok;
        }

        /// <summary>
        /// The fault for a device code; families map their codes to descriptions.
        /// </summary>
        protected virtual iErrorCode GetDeviceErrorCode(string code)
        {
            return new iErrorCode(code, string.Empty);
        }

        #endregion

        #region Steps the pressure families override

        public virtual iResponse GetOffsetState()
        {
            return NotSupported();
        }

        public virtual iResponse SetOffset(double value)
        {
            return NotSupported();
        }

        public virtual iResponse CloseOffset()
        {
            return NotSupported();
        }

        public virtual iResponse ChangeToNewPressureRange(PressureRange range)
        {
            return NotSupported();
        }

        public virtual iResponse PCal_SetAllCal(List<PressureCalData> calDataList)
        {
            return NotSupported();
        }

        public virtual iResponse PCal_DoubleRange(LinearCorrectionData data)
        {
            return NotSupported();
        }

        public virtual iResponse<int> GetManyRangeCalibrationPointCount()
        {
            return new iResponse<int>(new List<iResult>(), iErrorCode.Fault4000);
        }

        public virtual iResponse SetManyRangeCalibrationPointCount(int count)
        {
            return NotSupported();
        }

        #endregion
    }
}
