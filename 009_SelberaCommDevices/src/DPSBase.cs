/*
 * Drives a pressure device by sending short text commands through the inherited Execute and
 * turning each reply into typed responses: version, type, serial number, manufacture date,
 * pressure, temperature, unit, range, zeroing and calibration. Most public methods share one loop.
 * It sends one command, lets the base AnalyseResult judge the reply, and then either returns
 * success or counts a failure and, while the count is at most RetryCount, sleeps RetryTimeSpan and
 * tries again. Every attempt's iResult goes into one list, so a response carries the full exchange
 * even when it reports an error. The calibration and range methods chain these single-command
 * methods into ordered sequences and restart the whole sequence on retry. Retry settings and
 * connection defaults come from ConstructDefaultInfo, which each constructor runs after the base
 * constructor.
 */
namespace Selbera.Comm.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO.Ports;
    using System.Net;
    using System.Threading;
    using Selbera.Comm.Commander;
    using Selbera.Comm.Commander.ConST;
    using Selbera.Comm.Devices.Interface;
    using Selbera.Comm.Core;
    using Selbera.Comm.Data.Common;
    using Selbera.Comm.Data.DPG2;
    using Selbera.Domain;
    using Selbera.Domain.Mechanics;
    using Selbera.Domain.Thermology;

    /// <summary>
    /// Implements the listed readable and modifiable interfaces on top of ConSTBaseDevice. The
    /// constructors differ only in how the base connection is made, and each then applies the same
    /// defaults.
    /// </summary>
    [Serializable]
    public class DPSBase : ConSTBaseDevice, IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IManufactureDateModifiable, IContinuousUploadable, IPressureMeasurementReadable, IPressureRangeReadable, IPressureUnitModifiable, ITemperatureMeasureValueReadable, IPressureZeroable, IPressureRangeChangable
    {
        /// <summary>
        /// Network connection; the connection-oriented flag goes to the base constructor unchanged.
        /// </summary>
        public DPSBase(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented)
        {
            this.ConstructDefaultInfo();
        }

        public DPSBase(IPAddress ipAddress, int port) : base(ipAddress, port)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial connection with caller-chosen line settings, followed by the shared defaults.
        /// </summary>
        public DPSBase(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Serial connection by port name only. The base receives 9600 baud, 8 data bits, two stop
        /// bits and no parity, the same values ConstructDefaultInfo then registers as defaults.
        /// </summary>
        public DPSBase(string serialPortName) : base(serialPortName, new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None))
        {
            this.ConstructDefaultInfo();
        }

        public DPSBase(CommSettings settings) : base(settings)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Wraps an already created comm client; the defaults below are still applied to it.
        /// </summary>
        public DPSBase(ICommClient commInstance) : base(commInstance)
        {
            this.ConstructDefaultInfo();
        }

        /// <summary>
        /// Runs last in every constructor, so these assignments overwrite whatever the base
        /// constructor left in the same members. RetryCount 0 means each command method makes
        /// exactly one attempt until a caller raises it. RetryTimeSpan is passed to Thread.Sleep by
        /// every retry loop, so 300 means 300 ms between attempts.
        /// </summary>
        private void ConstructDefaultInfo()
        {
            base.SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(false, false, true, 9600, 8, StopBits.Two, Parity.None));
            base.Name = "DPS100";
            base.SN = string.Empty;
            base.Tag = new object();
            base.Policy = new iPolicy();
            base.Prefix = string.Empty;
            base.Address = 0xff;
            // A new one-element char array holds the default character '\0', so the postfix list
            // has exactly one entry.
            base.CmdPostfixs = new char[1];
            base.RetryCount = 0;
            base.RetryTimeSpan = 300;
        }

        /// <summary>
        /// Reads OVER and converts the reply with CSTVersionToiVersion, then requires its Prefix to
        /// pass isDPS. Only a reply that AnalyseResult rejects is retried. A reply that parses but
        /// names another device ends the call at once.
        /// </summary>
        public iResponse<iVersion> GetiVersion()
        {
            string cmdName = "OVER";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            // num counts failed attempts. With RetryCount 2: failure one gives num 1 (1 <= 2,
            // sleep and retry), failure two gives num 2 (retry), failure three gives num 3 and
            // breaks. That is three attempts with two sleeps, and no sleep after the last attempt.
            while (true)
            {
                iResult item = this.Execute(RWMark.Read, cmdName, new string[0]);
                // The attempt is recorded before it is judged, so failed attempts also appear in
                // the returned history.
                list.Add(item);
                // On false, correctErrorCode holds the error AnalyseResult reported for this
                // attempt. It is what the method returns if no later attempt succeeds; each new
                // attempt overwrites it.
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    iVersion info = iAnalyzer.CSTVersionToiVersion(dataStr);
                    if (this.isDPS(info.Prefix))
                    {
                        return new iResponse<iVersion>(list, info);
                    }
                    // A non-DPS reply returns Fault3001 without retrying, and the parsed version
                    // is still returned as the result.
                    return new iResponse<iVersion>(list, iErrorCode.Fault3001, info);
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            // Reached only after every attempt was rejected; the result is then iVersion.Empty.
            return new iResponse<iVersion>(list, correctErrorCode, iVersion.Empty);
        }

        /// <summary>
        /// Same OVER command as GetiVersion, but it returns the raw reply text and applies no DPS
        /// check. IsExist builds on this method. On failure, whatever dataStr the last
        /// AnalyseResult call produced is returned along with the error.
        /// </summary>
        public iResponse<string> GetVersion()
        {
            string cmdName = "OVER";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Read, cmdName, new string[0]);
                list.Add(item);
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    return new iResponse<string>(list, dataStr);
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse<string>(list, correctErrorCode, dataStr);
        }

        /// <summary>
        /// Reads OTYPE and returns the reply text unchanged; GetName stores a successful result in
        /// Name.
        /// </summary>
        public iResponse<string> GetDevType()
        {
            string cmdName = "OTYPE";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Read, cmdName, new string[0]);
                list.Add(item);
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    return new iResponse<string>(list, dataStr);
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse<string>(list, correctErrorCode, dataStr);
        }

        /// <summary>
        /// Writes the device type. A reply that passes AnalyseResult but lacks OK becomes Fault3002
        /// and is retried like any rejected reply.
        /// </summary>
        public iResponse SetDevType(string type)
        {
            string cmdName = "OTYPE";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                // Unlike the other setters, the type is appended to the command name itself as
                // OTYPE:724:<type> and the argument array stays empty. AnalyseResult is still
                // given the bare OTYPE.
                iResult item = this.Execute(RWMark.Write, cmdName + ":724:" + type, new string[0]);
                list.Add(item);
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    // Success is judged by the substring OK anywhere in the reply text, so any
                    // reply containing those two letters counts.
                    if (dataStr.Contains("OK"))
                    {
                        return new iResponse(list);
                    }
                    correctErrorCode = iErrorCode.Fault3002;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Reads OCODE. GetSN and GetCode both route through here, so a change affects all three.
        /// </summary>
        public iResponse<string> GetSerialNumber()
        {
            string cmdName = "OCODE";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Read, cmdName, new string[0]);
                list.Add(item);
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    return new iResponse<string>(list, dataStr);
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse<string>(list, correctErrorCode, dataStr);
        }

        /// <summary>
        /// Writes the code as the single argument of OCODE. Success again means the reply contains
        /// OK; otherwise Fault3002 and a retry while RetryCount allows.
        /// </summary>
        public iResponse SetSerialNumber(string code)
        {
            string cmdName = "OCODE";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Write, cmdName, new string[] { code });
                list.Add(item);
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    if (dataStr.Contains("OK"))
                    {
                        return new iResponse(list);
                    }
                    correctErrorCode = iErrorCode.Fault3002;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Parses the OPRDA reply with DateTime.TryParse, which follows the current culture; a
        /// reply such as 03/05/2020 can yield March or May depending on machine settings. A reply
        /// that passes AnalyseResult but does not parse becomes Fault3001 and is retried.
        /// </summary>
        public iResponse<DateTime> GetManufactureDate()
        {
            string cmdName = "OPRDA";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            // Callers see DateTime.MinValue on any failure; TryParse also writes MinValue when
            // parsing fails.
            DateTime result = DateTime.MinValue;
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Read, cmdName, new string[0]);
                list.Add(item);
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    if (DateTime.TryParse(dataStr, out result))
                    {
                        return new iResponse<DateTime>(list, result);
                    }
                    correctErrorCode = iErrorCode.Fault3001;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            // When attempts run out, result is MinValue and the error is the last one recorded.
            return new iResponse<DateTime>(list, correctErrorCode, result);
        }

        public iResponse SetManufactureDate(DateTime date)
        {
            string cmdName = "OPRDA";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                // The date is always sent as yyyy-MM-dd, for example 2020-03-05, with the OPRDA
                // that GetManufactureDate reads.
                iResult item = this.Execute(RWMark.Write, cmdName, new string[] { date.ToString("yyyy-MM-dd") });
                // Only an OK reply ends the loop early; the history keeps every date write that
                // was sent.
                list.Add(item);
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    if (dataStr.Contains("OK"))
                    {
                        return new iResponse(list);
                    }
                    correctErrorCode = iErrorCode.Fault3002;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Switches continuous upload on or off. The enum is cast to int and sent as text, so the
        /// argument on the wire depends on the numeric values OpenCloseState gives Open and Close.
        /// </summary>
        public iResponse SetContinuousUploadState(OpenCloseState state)
        {
            string cmdName = "OCONT";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Write, cmdName, new string[] { ((int) state).ToString() });
                list.Add(item);
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    if (dataStr.Contains("OK"))
                    {
                        return new iResponse(list);
                    }
                    correctErrorCode = iErrorCode.Fault3002;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Shortcut for SetContinuousUploadState(Open); retries and error codes are those of that
        /// method.
        /// </summary>
        public iResponse StartContinuousUpload()
        {
            return this.SetContinuousUploadState(OpenCloseState.Open);
        }

        /// <summary>
        /// Shortcut for SetContinuousUploadState(Close), with the same retry and error behaviour.
        /// </summary>
        public iResponse StopContinuousUpload()
        {
            return this.SetContinuousUploadState(OpenCloseState.Close);
        }

        /// <summary>
        /// Reads MRMD as a value field and a unit field. The first is parsed by ICStringToDouble;
        /// the second is checked with PressureUnit.IsUnit before PressureUnit.Parse. Either failing
        /// gives Fault3001 and another attempt.
        /// </summary>
        public iResponse<Pressure> GetPressure()
        {
            string cmdName = "MRMD";
            List<iResult> list = new List<iResult>();
            string[] dataStrGroup = new string[0];
            iErrorCode correctErrorCode = new iErrorCode();
            Pressure zero = default(Pressure);
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Read, cmdName, new string[0]);
                list.Add(item);
                // This overload fills a string array. The code below indexes fields 0 and 1 only
                // after it returns true, so it relies on a successful analysis giving at least two
                // fields.
                if (base.AnalyseResult(out dataStrGroup, out correctErrorCode, item, cmdName, 5, 3, 2))
                {
                    // The number check is kept in a flag rather than returning at once, so a known
                    // unit still produces a Pressure even when the number failed.
                    bool flag = true;
                    double num3 = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(dataStrGroup[0], out num3))
                    {
                        flag = false;
                    }
                    if (PressureUnit.IsUnit(dataStrGroup[1]))
                    {
                        // Built before the flag is checked, so if all attempts fail, the caller
                        // receives the Pressure from the last attempt with a known unit, or the
                        // default Pressure if there was none.
                        zero = new Pressure(num3, PressureUnit.Parse(dataStrGroup[1]));
                        if (flag)
                        {
                            return new iResponse<Pressure>(list, zero);
                        }
                        correctErrorCode = iErrorCode.Fault3001;
                    }
                    else
                    {
                        correctErrorCode = iErrorCode.Fault3001;
                    }
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse<Pressure>(list, correctErrorCode, zero);
        }

        /// <summary>
        /// Reads ORAN as three fields: lower value, upper value and unit. Both numbers must parse
        /// and the unit must not be PressureUnit.unknown. ChangeToNewPressureRange uses this method
        /// to read back a range it has just written.
        /// </summary>
        public iResponse<PressureRange> GetPressureRange()
        {
            string cmdName = "ORAN";
            List<iResult> list = new List<iResult>();
            string[] dataStrGroup = new string[0];
            iErrorCode correctErrorCode = new iErrorCode();
            PressureRange zero = default(PressureRange);
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Read, cmdName, new string[0]);
                list.Add(item);
                if (base.AnalyseResult(out dataStrGroup, out correctErrorCode, item, cmdName, 6, 3, 3))
                {
                    bool flag = true;
                    double num3 = double.NaN;
                    double num4 = double.NaN;
                    if (!(iAnalyzer.ICStringToDouble(dataStrGroup[0], out num3) && iAnalyzer.ICStringToDouble(dataStrGroup[1], out num4)))
                    {
                        flag = false;
                    }
                    // Parse is called without a prior IsUnit check here; an unrecognised unit is
                    // caught by comparing the result with PressureUnit.unknown.
                    Unit a = PressureUnit.Parse(dataStrGroup[2]);
                    if (a == PressureUnit.unknown)
                    {
                        flag = false;
                    }
                    // The range is constructed even when a check failed, so a failed call still
                    // returns what was parsed in its last analysed attempt.
                    zero = new PressureRange(num3, num4, a);
                    if (flag)
                    {
                        return new iResponse<PressureRange>(list, zero);
                    }
                    correctErrorCode = iErrorCode.Fault3001;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse<PressureRange>(list, correctErrorCode, zero);
        }

        /// <summary>
        /// Sends no command of its own. It runs a full GetPressure and takes the unit from the MRMD
        /// reply, so it costs the same exchange, retries included. On failure the history and error
        /// are copied and no unit is set.
        /// </summary>
        public iResponse<Unit> GetPressureUnit()
        {
            iResponse<Pressure> response = this.GetPressure();
            if (response.IsCorrect)
            {
                return new iResponse<Unit>(response.Content, response.ErrorCode, response.Result.Unit);
            }
            return new iResponse<Unit>(response.Content, response.ErrorCode);
        }

        /// <summary>
        /// Resolves the device's text for the unit through UnitIDConverter.UnitStringDictionary
        /// before anything is sent. An unmapped unit returns Fault4000 with an empty history.
        /// </summary>
        public iResponse SetPressureUnit(Unit unit)
        {
            string cmdName = "OUNIT";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            string str3 = string.Empty;
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(unit))
            {
                str3 = UnitIDConverter.UnitStringDictionary[unit];
            }
            else
            {
                return new iResponse(list, iErrorCode.Fault4000);
            }
            int num = 0;
            while (true)
            {
                // The mapped unit text is the only argument of OUNIT.
                iResult item = this.Execute(RWMark.Write, cmdName, new string[] { str3 });
                list.Add(item);
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    if (dataStr.Contains("OK"))
                    {
                        return new iResponse(list);
                    }
                    correctErrorCode = iErrorCode.Fault3002;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Reads OTEMP and uses only the first field. The value is always tagged as Celsius,
        /// whatever else the reply contains. A number that fails to parse still builds a
        /// Temperature, which is what callers get if no attempt succeeds.
        /// </summary>
        public iResponse<Temperature> GetTemperature()
        {
            string cmdName = "OTEMP";
            List<iResult> list = new List<iResult>();
            string[] dataStrGroup = new string[0];
            iErrorCode correctErrorCode = new iErrorCode();
            Temperature zero = default(Temperature);
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Read, cmdName, new string[0]);
                list.Add(item);
                if (base.AnalyseResult(out dataStrGroup, out correctErrorCode, item, cmdName, 5, 3, 2))
                {
                    bool flag = true;
                    double num3 = double.NaN;
                    if (!iAnalyzer.ICStringToDouble(dataStrGroup[0], out num3))
                    {
                        flag = false;
                    }
                    zero = new Temperature(num3, TemperatureUnit.C);
                    if (flag)
                    {
                        return new iResponse<Temperature>(list, zero);
                    }
                    correctErrorCode = iErrorCode.Fault3001;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse<Temperature>(list, correctErrorCode, zero);
        }

        /// <summary>
        /// Writes OZERO with no arguments. As with the other setters, only an OK in the reply
        /// counts as success.
        /// </summary>
        public iResponse PressureZero()
        {
            string cmdName = "OZERO";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Write, cmdName, new string[0]);
                list.Add(item);
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    if (dataStr.Contains("OK"))
                    {
                        return new iResponse(list);
                    }
                    correctErrorCode = iErrorCode.Fault3002;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Alias for GetSerialNumber; both read OCODE.
        /// </summary>
        public iResponse<string> GetCode()
        {
            return this.GetSerialNumber();
        }

        /// <summary>
        /// Alias for SetSerialNumber; both write OCODE.
        /// </summary>
        public iResponse SetCode(string code)
        {
            return this.SetSerialNumber(code);
        }

        /// <summary>
        /// Reads OTAG with the index as its only argument; the index is sent as given, with no
        /// range check here.
        /// </summary>
        public iResponse<string> GetTag(int index)
        {
            string cmdName = "OTAG";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Read, cmdName, new string[] { index.ToString() });
                list.Add(item);
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    return new iResponse<string>(list, dataStr);
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse<string>(list, correctErrorCode, dataStr);
        }

        /// <summary>
        /// Writes OTAG with two arguments in this order: index, then tag text.
        /// </summary>
        public iResponse SetTag(int index, string tag)
        {
            string cmdName = "OTAG";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Write, cmdName, new string[] { index.ToString(), tag });
                list.Add(item);
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    if (dataStr.Contains("OK"))
                    {
                        return new iResponse(list);
                    }
                    correctErrorCode = iErrorCode.Fault3002;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Sends ORPP as a write with no arguments and accepts any reply containing OK.
        /// </summary>
        public iResponse PCal_ORPP()
        {
            List<iResult> list = new List<iResult>();
            iErrorCode correctErrorCode = new iErrorCode();
            string cmdName = "ORPP";
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Write, cmdName, new string[0]);
                list.Add(item);
                string dataStr = string.Empty;
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    if (dataStr.Contains("OK"))
                    {
                        return new iResponse(list);
                    }
                    correctErrorCode = iErrorCode.Fault3002;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Sends MZERO as a write with no arguments. It has the same OK check and retry loop as
        /// PCal_ORPP.
        /// </summary>
        public iResponse PCal_Mzero()
        {
            List<iResult> list = new List<iResult>();
            iErrorCode correctErrorCode = new iErrorCode();
            string cmdName = "MZERO";
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Write, cmdName, new string[0]);
                list.Add(item);
                string dataStr = string.Empty;
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    if (dataStr.Contains("OK"))
                    {
                        return new iResponse(list);
                    }
                    correctErrorCode = iErrorCode.Fault3002;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Sends OCFS. The composite calibration methods call it after a stop and before either
        /// PCal_Cal or a second stop.
        /// </summary>
        public iResponse PCal_Start()
        {
            List<iResult> list = new List<iResult>();
            iErrorCode correctErrorCode = new iErrorCode();
            string cmdName = "OCFS";
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Write, cmdName, new string[0]);
                list.Add(item);
                string dataStr = string.Empty;
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    if (dataStr.Contains("OK"))
                    {
                        return new iResponse(list);
                    }
                    correctErrorCode = iErrorCode.Fault3002;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Sends OCF with three arguments: the calibration item's enum name, the pressure value
        /// formatted by FixedLengthRoundToString with 6, and the unit's ToString in upper case. The
        /// unit text therefore comes from the Unit type itself, not from UnitIDConverter as in
        /// SetPressureUnit.
        /// </summary>
        public iResponse PCal_Cal(PressureCalItem item, Pressure pressure)
        {
            List<iResult> list = new List<iResult>();
            iErrorCode correctErrorCode = new iErrorCode();
            string cmdName = "OCF";
            int num = 0;
            while (true)
            {
                iResult num2 = this.Execute(RWMark.Write, cmdName, new string[] { item.ToString(), iAnalyzer.FixedLengthRoundToString(pressure.Value, 6), pressure.Unit.ToString().ToUpper() });
                list.Add(num2);
                string dataStr = string.Empty;
                if (base.AnalyseResult(out dataStr, out correctErrorCode, num2, cmdName, 4, 3))
                {
                    if (dataStr.Contains("OK"))
                    {
                        return new iResponse(list);
                    }
                    correctErrorCode = iErrorCode.Fault3002;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Sends OCFOK with 1 when isSave is true and 0 otherwise.
        /// </summary>
        public iResponse PCal_Stop(bool isSave)
        {
            List<iResult> list = new List<iResult>();
            iErrorCode correctErrorCode = new iErrorCode();
            string cmdName = "OCFOK";
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Write, cmdName, new string[] { isSave ? "1" : "0" });
                list.Add(item);
                string dataStr = string.Empty;
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    if (dataStr.Contains("OK"))
                    {
                        return new iResponse(list);
                    }
                    correctErrorCode = iErrorCode.Fault3002;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Runs PCal_Stop(true), PCal_Start and PCal_Stop(false) in order, each only if the
        /// previous one succeeded, then waits 1000 ms (0x3e8). Each step has its own retry loop
        /// inside this outer one, so attempts multiply. With RetryCount 1, a step can try twice per
        /// pass and the sequence can run twice, giving up to four OCFOK:1 sends.
        /// </summary>
        public iResponse PCal_SafeStopAndSave()
        {
            List<iResult> list = new List<iResult>();
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                // allCorrect is reset on each pass, so a retry starts again from the first stop,
                // not from the step that failed.
                bool allCorrect = true;
                iResponse response = this.PCal_Stop(true);
                // The step's whole history, retries included, is appended, so the final list shows
                // every exchange in order.
                list.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    // Fault0000 from any step ends the method at once, skipping the outer retry,
                    // and returns the history collected so far.
                    if (response.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(list, response.ErrorCode);
                    }
                    // Any other error is kept and the remaining steps are skipped; the outer loop
                    // then decides whether to run the sequence again.
                    correctErrorCode = response.ErrorCode;
                    allCorrect = false;
                }
                if (allCorrect)
                {
                    response = this.PCal_Start();
                    list.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(list, response.ErrorCode);
                        }
                        correctErrorCode = response.ErrorCode;
                        allCorrect = false;
                    }
                }
                if (allCorrect)
                {
                    response = this.PCal_Stop(false);
                    list.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(list, response.ErrorCode);
                        }
                        correctErrorCode = response.ErrorCode;
                        allCorrect = false;
                    }
                }
                if (allCorrect)
                {
                    // Success is returned only after this 1000 ms pause, so callers never proceed
                    // straight into the next command.
                    Thread.Sleep(0x3e8);
                    return new iResponse(list);
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Calibrates item Z at pressure p. The sequence is: stop without saving, start, send OCF,
        /// then PCal_SafeStopAndSave. A 300 ms pause precedes each step, and 1000 ms follow overall
        /// success. A failing step makes the next outer attempt begin again at the first stop.
        /// </summary>
        public iResponse PCal_CalLower(Pressure p)
        {
            List<iResult> list = new List<iResult>();
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                bool allCorrect = true;
                Thread.Sleep(300);
                iResponse response = this.PCal_Stop(false);
                list.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(list, response.ErrorCode);
                    }
                    // A first-stop failure with code 1001 does not count as a failure. allCorrect
                    // stays true, correctErrorCode is not updated, and the sequence continues to
                    // PCal_Start.
                    if (response.ErrorCode.Code != "1001")
                    {
                        correctErrorCode = response.ErrorCode;
                        allCorrect = false;
                    }
                }
                if (allCorrect)
                {
                    Thread.Sleep(300);
                    response = this.PCal_Start();
                    list.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(list, response.ErrorCode);
                        }
                        correctErrorCode = response.ErrorCode;
                        allCorrect = false;
                    }
                }
                if (allCorrect)
                {
                    Thread.Sleep(300);
                    // Only this step sends the pressure. p goes to PCal_Cal unchanged, where its
                    // value and unit are formatted.
                    response = this.PCal_Cal(PressureCalItem.Z, p);
                    list.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(list, response.ErrorCode);
                        }
                        correctErrorCode = response.ErrorCode;
                        allCorrect = false;
                    }
                }
                if (allCorrect)
                {
                    Thread.Sleep(300);
                    // The closing save runs its own three-step sequence and retries, so one outer
                    // pass can send many commands.
                    response = this.PCal_SafeStopAndSave();
                    list.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(list, response.ErrorCode);
                        }
                        correctErrorCode = response.ErrorCode;
                        allCorrect = false;
                    }
                }
                if (allCorrect)
                {
                    Thread.Sleep(0x3e8);
                    return new iResponse(list);
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Same steps, pauses and error handling as PCal_CalLower, with calibration item M.
        /// </summary>
        public iResponse PCal_CalMiddle(Pressure p)
        {
            List<iResult> list = new List<iResult>();
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                bool allCorrect = true;
                Thread.Sleep(300);
                iResponse response = this.PCal_Stop(false);
                list.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(list, response.ErrorCode);
                    }
                    // As in PCal_CalLower, code 1001 from the first stop lets the sequence
                    // continue.
                    if (response.ErrorCode.Code != "1001")
                    {
                        correctErrorCode = response.ErrorCode;
                        allCorrect = false;
                    }
                }
                if (allCorrect)
                {
                    Thread.Sleep(300);
                    response = this.PCal_Start();
                    list.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(list, response.ErrorCode);
                        }
                        correctErrorCode = response.ErrorCode;
                        allCorrect = false;
                    }
                }
                if (allCorrect)
                {
                    Thread.Sleep(300);
                    response = this.PCal_Cal(PressureCalItem.M, p);
                    list.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(list, response.ErrorCode);
                        }
                        correctErrorCode = response.ErrorCode;
                        allCorrect = false;
                    }
                }
                if (allCorrect)
                {
                    Thread.Sleep(300);
                    response = this.PCal_SafeStopAndSave();
                    list.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(list, response.ErrorCode);
                        }
                        correctErrorCode = response.ErrorCode;
                        allCorrect = false;
                    }
                }
                if (allCorrect)
                {
                    Thread.Sleep(0x3e8);
                    return new iResponse(list);
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Same steps, pauses and error handling as PCal_CalLower, with calibration item F.
        /// </summary>
        public iResponse PCal_CalUpper(Pressure p)
        {
            List<iResult> list = new List<iResult>();
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                bool allCorrect = true;
                Thread.Sleep(300);
                iResponse response = this.PCal_Stop(false);
                list.AddRange(response.Content);
                if (!response.IsCorrect)
                {
                    if (response.ErrorCode == iErrorCode.Fault0000)
                    {
                        return new iResponse(list, response.ErrorCode);
                    }
                    // As in the other calibration points, code 1001 from the first stop is passed
                    // over.
                    if (response.ErrorCode.Code != "1001")
                    {
                        correctErrorCode = response.ErrorCode;
                        allCorrect = false;
                    }
                }
                if (allCorrect)
                {
                    Thread.Sleep(300);
                    response = this.PCal_Start();
                    list.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(list, response.ErrorCode);
                        }
                        correctErrorCode = response.ErrorCode;
                        allCorrect = false;
                    }
                }
                if (allCorrect)
                {
                    Thread.Sleep(300);
                    response = this.PCal_Cal(PressureCalItem.F, p);
                    list.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(list, response.ErrorCode);
                        }
                        correctErrorCode = response.ErrorCode;
                        allCorrect = false;
                    }
                }
                if (allCorrect)
                {
                    Thread.Sleep(300);
                    response = this.PCal_SafeStopAndSave();
                    list.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(list, response.ErrorCode);
                        }
                        correctErrorCode = response.ErrorCode;
                        allCorrect = false;
                    }
                }
                if (allCorrect)
                {
                    Thread.Sleep(0x3e8);
                    return new iResponse(list);
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Cancels a calibration. The 0 is appended to the command name, giving OCFCL:0, while
        /// AnalyseResult checks against plain OCFCL.
        /// </summary>
        public iResponse PCal_CancelCal()
        {
            string cmdName = "OCFCL";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Write, cmdName + ":0", new string[0]);
                list.Add(item);
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    if (dataStr.Contains("OK"))
                    {
                        return new iResponse(list);
                    }
                    correctErrorCode = iErrorCode.Fault3002;
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Sends OSRAN:0, waits 200 ms, sends OCRAN with lower:upper:unit, waits 200 ms, then reads
        /// the range back with GetPressureRange. Success requires the read-back lower, upper and
        /// unit to equal the request. The whole sequence repeats while RetryCount allows.
        /// </summary>
        public override iResponse ChangeToNewPressureRange(PressureRange range)
        {
            string cmdName = "OSRAN";
            string str2 = "OCRAN";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            string str4 = string.Empty;
            // An unmapped unit returns Fault4000 before any command is sent, with an empty
            // history.
            if (UnitIDConverter.UnitStringDictionary.ContainsKey(range.Unit))
            {
                str4 = UnitIDConverter.UnitStringDictionary[range.Unit];
            }
            else
            {
                return new iResponse(list, iErrorCode.Fault4000);
            }
            int num = 0;
            while (true)
            {
                bool allCorrect = true;
                if (allCorrect)
                {
                    iResult item = this.Execute(RWMark.Write, cmdName + ":0", new string[0]);
                    list.Add(item);
                    if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3) && !dataStr.Contains("OK"))
                    {
                        correctErrorCode = iErrorCode.Fault3002;
                        allCorrect = false;
                    }
                }
                Thread.Sleep(200);
                if (allCorrect)
                {
                    // InvariantCulture keeps a dot as the decimal separator. Bounds 0 and 1.6 are
                    // sent as 0:1.6: followed by the mapped unit text, whatever the machine's
                    // culture.
                    iResult item = this.Execute(RWMark.Write, str2, new string[] { string.Format(CultureInfo.InvariantCulture, "{0}:{1}:{2}", range.LowerValue, range.UpperValue, str4)} );
                    list.Add(item);
                    if (base.AnalyseResult(out dataStr, out correctErrorCode, item, str2, 4, 3) && !dataStr.Contains("OK"))
                    {
                        correctErrorCode = iErrorCode.Fault3002;
                        allCorrect = false;
                    }
                }
                Thread.Sleep(200);
                PressureRange range2 = default(PressureRange);
                if (allCorrect)
                {
                    // The read-back adds its own attempts to the history. Fault0000 there returns
                    // immediately, as in the calibration sequences.
                    iResponse<PressureRange> response = this.GetPressureRange();
                    list.AddRange(response.Content);
                    if (!response.IsCorrect)
                    {
                        if (response.ErrorCode == iErrorCode.Fault0000)
                        {
                            return new iResponse(list, response.ErrorCode);
                        }
                        correctErrorCode = response.ErrorCode;
                        allCorrect = false;
                    }
                    // range2 is taken even from a failed read, but it is only compared while
                    // allCorrect is still true.
                    range2 = response.Result;
                }
                // Doubles are compared exactly. A read-back of 1.59999 for a requested 1.6 counts
                // as a mismatch and leads to another pass of the whole sequence.
                if (allCorrect && ((((range2.LowerValue != range.LowerValue) || (range2.UpperValue != range.UpperValue)) || (range2.Unit != range.Unit))))
                {
                    allCorrect = false;
                }
                if (allCorrect)
                {
                    return new iResponse(list);
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Each attempt sends OSRAN:1 and then OSRAN:0 and records both, but only the reply to the
        /// second is analysed.
        /// </summary>
        public iResponse ResetPressureRange()
        {
            string cmdName = "OSRAN";
            List<iResult> list = new List<iResult>();
            string dataStr = string.Empty;
            iErrorCode correctErrorCode = new iErrorCode();
            int num = 0;
            while (true)
            {
                iResult item = this.Execute(RWMark.Write, cmdName + ":1", new string[0]);
                list.Add(item);
                item = this.Execute(RWMark.Write, cmdName + ":0", new string[0]);
                list.Add(item);
                if (base.AnalyseResult(out dataStr, out correctErrorCode, item, cmdName, 4, 3))
                {
                    if (dataStr.Contains("OK"))
                    {
                        return new iResponse(list);
                    }
                    correctErrorCode = iErrorCode.Fault3002;
                }
                else if (correctErrorCode.Code == "1001")
                {
                    return new iResponse(list);
                }
                num++;
                if (num <= base.RetryCount)
                {
                    Thread.Sleep(base.RetryTimeSpan);
                    continue;
                }
                break;
            }
            return new iResponse(list, correctErrorCode);
        }

        /// <summary>
        /// Maps a device error code to its text from FaultIDConverter.FaultDictionary. An unknown
        /// code keeps the code itself with an empty description.
        /// </summary>
        protected override iErrorCode GetDeviceErrorCode(string code)
        {
            if (FaultIDConverter.FaultDictionary.ContainsKey(code))
            {
                return new iErrorCode(code, FaultIDConverter.FaultDictionary[code]);
            }
            return new iErrorCode(code, string.Empty);
        }

        /// <summary>
        /// Sends OVER through GetVersion and checks the raw version string, not a parsed prefix,
        /// for DPS. A communication failure or a reply from another device yields false.
        /// </summary>
        public override bool IsExist()
        {
            iResponse<string> response = this.GetVersion();
            if (response.IsCorrect && this.isDPS(response.Result))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends nothing to the device and always returns true.
        /// </summary>
        public override bool Test()
        {
            return true;
        }

        /// <summary>
        /// Reads OTYPE. On success it stores the result in Name. On failure it returns an empty
        /// string and leaves Name as it was, which starts as DPS100.
        /// </summary>
        public override string GetName()
        {
            iResponse<string> response = this.GetDevType();
            if (response.IsCorrect)
            {
                base.Name = response.Result;
                return response.Result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Reads OCODE. On success it stores the result in SN. On failure it returns an empty
        /// string and leaves SN unchanged, which starts empty.
        /// </summary>
        public override string GetSN()
        {
            iResponse<string> response = this.GetSerialNumber();
            if (response.IsCorrect)
            {
                base.SN = response.Result;
                return response.Result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Case-insensitive substring test, so dps100 and X-DPS-2 both match. ToUpper is called
        /// directly, so a null argument throws NullReferenceException. Because the method is
        /// virtual, a subclass can change what IsExist and GetiVersion accept.
        /// </summary>
        public virtual bool isDPS(string versionPrefix)
        {
            if (versionPrefix.ToUpper().Contains("DPS"))
            {
                return true;
            }
            return false;
        }
    }
}
