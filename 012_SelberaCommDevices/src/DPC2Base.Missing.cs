using System;
using System.Collections.Generic;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.DPC2;
using Selbera.Domain;
using Selbera.Comm.Data.Common;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// Members DPC2Base's pieces call that none of them holds.
    /// </summary>
    public partial class DPC2Base
    {
        /// <summary>
        /// The parsers read a request's answers as one text, joined by ';' in the order sent (for
        /// example the seven pressure-module queries).
        /// </summary>
        public override iResponse<T> OnExecute<T>(AnalyseReturnValueHandler<T> analyseReturnValue, iPolicy policy, params string[] commands)
        {
            return base.OnExecute<T>((string[] values, out T result) => analyseReturnValue(new string[] { string.Join(";", values) }, out result), policy, commands);
        }

        /// <summary>
        /// A parser that reads the reply's fields by position; a null result fails.
        /// </summary>
        public iResponse<T> OnExecute<T>(Func<DevCmndResponse, T> analyse, params string[] commands)
        {
            return base.OnExecute<T>((string[] values, out T result) => (result = analyse(new DevCmndResponse(values))) != null, Policy, commands);
        }

        /// <summary>
        /// One exchange with a reply timeout of waitInMilliSecs and no retry: the reply's values,
        /// one per command.
        /// </summary>
        protected TransferStringResult TransferString(int waitInMilliSecs, out string[] returnValue, string command)
        {
            iErrorCode errCode;
            return new TransferStringResult(AnalyseResult(out returnValue, out errCode, Execute(new iPolicy(waitInMilliSecs, Policy.ReceiveIdleTimeOut, 1, CmdPostfixs), command)));
        }

        public struct TransferStringResult
        {
            public TransferStringResult(bool success)
            {
                Success = success;
            }

            public bool Success { get; private set; }

            public bool Failed
            {
                get { return !Success; }
            }
        }

        /// <summary>
        /// The AC/DC voltage reading "ACDC_Volt,value,unit,frequency,unit": a reading whose first
        /// field is not a number (the input is open) is disconnected; isVoltage tells whether
        /// the value is a voltage, which it is not while the channel shows the frequency.
        /// </summary>
        private static bool ParseACMValue(string[] returnValue, out ACMValue value, out bool isVoltage)
        {
            value = new ACMValue();
            isVoltage = false;
            string[] s = returnValue[0].Split(',');
            double v = double.NaN;
            if (s.Length < 5 || !iAnalyzer.ICStringToDouble(s[1], out v))
            {
                value.isDisconnect = true;
                return true;
            }
            value.ACValue = v;
            value.ACUnit = Unit.Parse(int.Parse(s[2]));
            if (iAnalyzer.ICStringToDouble(s[3], out v)) value.Frequency = v;
            value.FrequencyUnit = Unit.Parse(int.Parse(s[4]));
            isVoltage = value.ACUnit.Symbol.EndsWith("V");
            return true;
        }

        /// <summary>
        /// Both AC measure modes, AC and DC, measure a voltage.
        /// </summary>
        private static bool IsVoltageType(ACMType type)
        {
            return type == ACMType.AC || type == ACMType.DC;
        }

        /// <summary>
        /// The marker file the test bench leaves on the host before a host upgrade restarts it.
        /// </summary>
        private const string UpgradeMarkerFile = "UpgradeFlag";

        public iResponse CreateFile()
        {
            return OnExecuteCheckError("MMEMory:FILE \"" + UpgradeMarkerFile + "\"");
        }

        public iResponse<bool> IsExistsFile()
        {
            return OnExecute<bool>(iAnalyzer.ICStringToBool, "MMEMory:EXISt:FILE? \"" + UpgradeMarkerFile + "\"");
        }

        /// <summary>
        /// Starts the upgrade of the system (operating-system) package fileName.
        /// </summary>
        public iResponse UpdateStartSystem(string fileName)
        {
            return OnExecuteCheckError("UPDate:STARt:SYSTem \"" + fileName + "\"");
        }
    }
}
