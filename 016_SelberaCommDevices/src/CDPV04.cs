/*
 * Command-set class for the CDPV04 protocol version. It sets Name, recognises CDPV04 version
 * prefixes and adds one frequency read that uses ORFEQ and accepts values carrying a Hz suffix.
 * That read follows the shared retry pattern: one request per attempt, every raw result kept, and
 * up to RetryCount + 1 attempts separated by RetryTimeSpan.
 */
using Selbera.Comm.Data;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using System;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using Selbera.Comm.Core;
using Selbera.Comm.Data.OnlineCal;
using Selbera.Comm.Data.CDP;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Data.PMKTestUnit;
using System.Collections.Generic;


namespace Selbera.Comm.Devices
{
    [global::System.Serializable]
    public class CDPV04 : CDPTradCalBase
    {
        #region Constructor and Destructor
        public CDPV04(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
            ConstructDefaultInfo();
        }

        public CDPV04(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
            ConstructDefaultInfo();
        }

        public CDPV04(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            ConstructDefaultInfo();
        }

        public CDPV04(string serialPortName)
            : base(serialPortName)
        {
            ConstructDefaultInfo();
        }

        public CDPV04(CommSettings settings)
            : base(settings)
        {
            ConstructDefaultInfo();
        }

        public CDPV04(ICommClient commInstance)
            : base(commInstance)
        {
            ConstructDefaultInfo();
        }
        #endregion

        private void ConstructDefaultInfo()
        {
            base.Name = "CDPV04";
        }

        #region *CDP specific methods

        /// <summary>
        /// Reads two frequency values with ORFEQ; 2 is passed to AnalyseResult, and the code then
        /// reads fields 0 and 1. Both must parse for success; otherwise the attempt fails with
        /// Fault3001 and is retried.
        /// </summary>
        public iResponse<FrequencyData> GetFrequency()
        {
            const string COMMANDNAME = "ORFEQ";
            List<iResult> results = new List<iResult>();
            string[] returnValue = new string[] { };
            iErrorCode errorCode = new iErrorCode();
            FrequencyData data = new FrequencyData();

            int retryCnt = 0;
            while (true)
            {
                iResult rest = base.Execute(RWMark.Read, COMMANDNAME);
                results.Add(rest);
                if (base.AnalyseResult(out returnValue, out errorCode, rest, COMMANDNAME, ArrayReceiveEndMark, PMK.ReceiveCrlf.HasReceivedCrlf, 2))
                {
                    bool allOK = true;

                    // The unit suffix is removed before parsing, so "50.25Hz" becomes "50.25";
                    // Replace removes every occurrence, not only a trailing one.
                    returnValue[0] = returnValue[0].Replace("Hz", "");
                    returnValue[1] = returnValue[1].Replace("Hz", "");

                    double dou1 = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValue[0], out dou1))
                        allOK = false;

                    double dou2 = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(returnValue[1], out dou2))
                        allOK = false;

                    // Both fields are stored before the success check, so data is filled even on a
                    // failed attempt, and the last attempt's values go into a failure response.
                    data.FrequencyData1 = dou1;
                    data.FrequencyData2 = dou2;

                    if (allOK) return new iResponse<FrequencyData>(results, data);
                    else errorCode = iErrorCode.Fault3001;
                }

                // Attempts stop once retryCnt exceeds RetryCount: with RetryCount 2 there are
                // three attempts and two sleeps.
                retryCnt++;
                if (retryCnt > base.RetryCount) break;
                System.Threading.Thread.Sleep(base.RetryTimeSpan);
            }

            return new iResponse<FrequencyData>(results, errorCode, data);
        }

        /// <summary>
        /// Uppercases the prefix and searches for CDPV04 anywhere in it, so the test ignores case.
        /// </summary>
        public override bool isCDP(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("CDPV04")) return true;
            else return false;
        }

        #endregion
    }
}
