/*
 * Adds diagnosis, address, tag, test-mode and stored-verification commands to the DPSEXBase
 * device. Almost every method follows one pattern. It sends a command head through Execute, keeps
 * each raw result in a list, and parses the reply with AnalyseResult. A failure is mapped through
 * GetDeviceErrorCode, and the command is repeated up to RetryCount more times with RetryTimeSpan
 * sleeps between tries. Reads return parsed text or a filled data object, and the retried writes
 * succeed only when the reply holds "OK", otherwise Fault3002. Stored verification is a chain of
 * separate commands, each with its own retries, and GetVerificationTotalNumber and
 * GetPointVerificationInfo read records back.
 */
namespace Selbera.Comm.Devices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using Selbera.Comm.Commander;
    using ProtocolConst;
    using Selbera.Comm.Data.DPSEX;

    using Selbera.Comm.Devices.Interface;

    /// <summary>  
    /// 电子空机  
    /// </summary>  
    public partial class DPSEXBase : ConSTBaseDevice,
        IPressureCalDataResumable,
        IVersionReadable,
        IVersionStringReadable,
        ISerialNumberModifiable,
        IManufactureDateModifiable,
        IContinuousUploadable,
        IResettable,
        IPressureMeasurementReadable,
        IPressureRangeReadable,
        IPressureRangeDetailedInfoReadable,
        IPressureUnitModifiable,
        IPressureZeroable,
        IPressureWorkModeChangable,
        IPressureCalibratable,
        IPressureRangeChangable,
        ITemperatureMeasureValueReadable,
        IPressureTypeModifiable
    {
        /// <summary>
        /// Reads the bus address. The command is tried RetryCount + 1 times in all, with
        /// RetryTimeSpan between tries. For example, a RetryCount of 2 gives three commands and two
        /// sleeps.
        /// </summary>
        public iResponse<string> GetDeviceAddress()
        {
            // ls goes into both the success and the failure response. It has one entry per Execute
            // call, so the caller can also see how many attempts were made.
            List<iResult> ls = new List<iResult>();
            // This initial value is never read. AnalyseResult must assign errCode through its out
            // parameter before errCode is used, so the object made here is replaced on the first
            // attempt.
            iErrorCode errCode = new iErrorCode();
            string head = "OADD";
            // The loop has no condition of its own. It ends only by returning on success or by the
            // break below. With a RetryCount of 0, or any negative value, i = 1 already passes
            // that check, so exactly one command is sent.
            for (int i = 1; ; i++)
            {
                // Every raw result is kept in ls, including failed attempts, so the caller gets
                // the full exchange history.
                iResult result = this.Execute(RWMark.Read, head);
                ls.Add(result);

                // This empty array is only a placeholder, because the out parameter replaces it.
                // buf[0] is read only after AnalyseResult returns true.
                string[] buf = new string[0];
                if (this.AnalyseResult(out buf, out errCode, result, head, 4, 3, 1))
                {
                    // A success returns at once, with no sleep. The error code from this attempt
                    // is dropped and the response carries only the text.
                    return new iResponse<string>(ls, buf[0]);
                }

                // A failed parse maps the device's raw code to a driver error code. The code from
                // the last attempt is what is returned.
                errCode = this.GetDeviceErrorCode(errCode.Code);

                // This check runs after the attempt and before the sleep, so no sleep follows the
                // final try.
                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // Reached only after every attempt failed. When RetryCount is zero or more, ls then
            // holds RetryCount + 1 results, and errCode is the mapped code from the final attempt.
            return new iResponse<string>(ls, errCode);
        }


        /// <summary>
        /// Writes a new bus address. The write only counts as done when the reply contains "OK".
        /// </summary>
        public iResponse SetDeviceAddress(string address)
        {
            string head = "OADD";
            List<iResult> ls = new List<iResult>();
            string buf = string.Empty;
            iErrorCode errCode = new iErrorCode();
            for (int i = 1; ; i++)
            {

                // The address text is sent as given. Nothing here checks its format or range, so
                // the device's reply alone decides whether the write is accepted.
                iResult result = this.Execute(RWMark.Write, head, address);
                ls.Add(result);

                // This is the string overload without the trailing 1, so buf is one parsed string
                // and the "OK" test below runs on all of it.
                if (this.AnalyseResult(out buf, out errCode, result, head, 4, 3))
                {
                    // A reply that parses but has no "OK" is reported as Fault3002 and is still
                    // retried.
                    if (buf.Contains("OK")) return new iResponse(ls);
                    else
                    {
                        // Fault3002 keeps a well-formed reply without "OK" apart from a parse or
                        // transport failure. Those failures go through GetDeviceErrorCode in the
                        // else branch instead.
                        errCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    // Only failed parses are mapped. The raw code AnalyseResult put in errCode is
                    // swapped for the driver's code before the retry check.
                    errCode = this.GetDeviceErrorCode(errCode.Code);
                }

                // With a RetryCount of 2 this breaks when i reaches 3, after the third write, so
                // two sleeps happen in all.
                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // The failure response holds every attempt's result together with the error from the
            // final try.
            return new iResponse(ls, errCode);
        }

        /// <summary>
        /// 标识
        /// </summary>
        /// <param name="length">标识长度</param>
        /// <param name="str">标识内容</param>
        public iResponse SetTag(int length, string str)
        {
            string head = "TAG";
            List<iResult> ls = new List<iResult>();
            string buf = string.Empty;
            iErrorCode errCode = new iErrorCode();
            for (int i = 1; ; i++)
            {

                // Length and content are joined as "length:content". For example, 8 and "ABCD1234"
                // give "8:ABCD1234". Nothing checks that length equals str.Length.
                iResult result = this.Execute(RWMark.Write, head, string.Format("{0}:{1}", length, str));
                ls.Add(result);

                if (this.AnalyseResult(out buf, out errCode, result, head, 4, 3))
                {
                    // Contains is an ordinal, case-sensitive substring test. A reply of "ok"
                    // counts as a failure, and any text that holds "OK" anywhere counts as
                    // success.
                    if (buf.Contains("OK")) return new iResponse(ls);
                    else
                    {
                        errCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    // As in the other writes, a parse failure is mapped to the driver's code and
                    // then retried.
                    errCode = this.GetDeviceErrorCode(errCode.Code);
                }

                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // After the retries run out, the code of the final attempt is returned, either
            // Fault3002 or a mapped device code.
            return new iResponse(ls, errCode);
        }

        /// <summary>
        /// 标识
        /// </summary>
        /// <param name="length">标识长度</param>
        public iResponse<string> GetTag(int length)
        {
            List<iResult> ls = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string head = "TAG";
            for (int i = 1; ; i++)
            {
                // The requested length goes out as decimal text with the read. The returned tag is
                // not compared with that length.
                iResult result = this.Execute(RWMark.Read, head, length.ToString());
                ls.Add(result);

                string[] buf = new string[0];
                if (this.AnalyseResult(out buf, out errCode, result, head, 4, 3, 1))
                {
                    // Only buf[0] is used. The tag text is returned exactly as AnalyseResult
                    // extracted it.
                    return new iResponse<string>(ls, buf[0]);
                }

                errCode = this.GetDeviceErrorCode(errCode.Code);

                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // Same failure path as GetDeviceAddress. All attempts are in ls, and errCode comes
            // from the last one.
            return new iResponse<string>(ls, errCode);
        }

        /// <summary>
        /// 读取自检数据
        /// </summary>
        public iResponse<SelfDiagnosisData> GetSelfDiagnosis()
        {
            List<iResult> ls = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            // Reads the hardware self-diagnosis. Success needs exactly 14 comma-separated entries,
            // each of which splits into three fields: item index, fault number and measured value.
            // If any entry does not parse, the whole reply is dropped and the command is retried.
            string head = "SELACK";
            for (int i = 1; ; i++)
            {
                // Each attempt sends a fresh SELACK read. A reply whose entry count is wrong is
                // therefore replaced by a new reading, not repaired.
                iResult result = this.Execute(RWMark.Read, head);
                ls.Add(result);

                // The one-element array is a placeholder that the out parameter overwrites.
                string[] buff = new string[1];
                if (this.AnalyseResult(out buff, out errCode, result, head, 4, 3, 1))
                {
                   
                    // An entry count other than 14 is not treated as a device error. The loop goes
                    // on to the next attempt.
                    string[] values = buff[0].Split(',');
                    if (values.Length==14)
                    {
                        // ok stays true unless an entry fails the three-token check. It decides
                        // whether this attempt returns data or falls through to the retry check.
                        bool ok = true;
                        SelfDiagnosisData cData = new SelfDiagnosisData();
                        List<SelfDiagnosisItem> iData = new List<SelfDiagnosisItem>();
                        // Entries are handled in reply order, and iData keeps that order. Items
                        // are not sorted by their index field.
                        for (int j = 0; j <values.Length; j++)
                        {
                            // Splitting on spaces with RemoveEmptyEntries lets runs of spaces
                            // between fields count as one separator.
                            string[] k = values[j].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            // A negative measured value can arrive joined to the fault number, for
                            // example "5 0-0.01". That gives only two tokens.
                            if (k.Length==2&&values[j].Contains("-"))
                            {
                                // Putting a space before every '-' turns "5 0-0.01" into "5 0
                                // -0.01", so the re-split gives three tokens. This only runs when
                                // the first split gave two tokens.
                                values[j] = values[j].Replace("-", " -");
                                k = values[j].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            }
                            // Each entry gets a fresh item, so any property the switch below does
                            // not set keeps the SelfDiagnosisItem default.
                            SelfDiagnosisItem item = new SelfDiagnosisItem();
                            // For example, "7 0 2.498" gives Sort 7, FaultNo 0 and MeasureValue
                            // "2.498", then matches case "7".
                            if (k.Length == 3)
                            {
                                // Convert.ToInt32 throws on a non-numeric index or fault field.
                                // Such a throw is not caught here and leaves the retry loop.
                                item.Sort = Convert.ToInt32(k[0]);
                                item.FaultNo = Convert.ToInt32(k[1]);                              
                                // MeasureValue stays text, so a reading that is not a number still
                                // passes without error.
                                item.MeasureValue = k[2];
                                // The switch uses the raw index text, so "00" matches no case. An
                                // item with an index outside 0..13 is still added, just without
                                // names or units.
                                switch (k[0])
                                {
                                    // Index 0 is one of the few items with more than two fault
                                    // numbers. It names four codes, 0 to 3, each for a different
                                    // combination of the checked parts.
                                    case "0":
                                        item.ItemTypeName = "电源电压";
                                        item.MeasureValueUnit = "V";
                                        item.Name = "AD7124内基准测电源电压、恒流+比对电阻测电源电压";
                                        // A fault number with no branch leaves FaultName unset but
                                        // still adds the item.
                                        if (k[1] == "3")
                                        {
                                            item.FaultName = "内基准、恒流电阻正常、AVDD故障";
                                        }
                                        else if (k[1] == "2")
                                        {
                                            item.FaultName = "恒流电阻正常、AVDD正常、内基准故障";
                                        }
                                        else if (k[1] == "1")
                                        {
                                            item.FaultName = "内基准、AVDD正常，恒流电阻故障";
                                        }
                                        else if (k[1] == "0")
                                        {
                                            item.FaultName = "内基准、恒流电阻、AVDD正常";
                                        }
                                        break;
                                    // Indexes 1 to 8 and 10 to 13 name only fault numbers 1 and 0.
                                    // Any other number leaves FaultName unset.
                                    case "1":
                                        item.ItemTypeName = "STM32单片机";
                                        item.Name = "VCC电源电压";
                                        item.MeasureValueUnit = "V";
                                        if (k[1] == "1")
                                        {
                                            item.FaultName = "电源电压故障";
                                        }
                                        else if (k[1] == "0")
                                        {
                                            item.FaultName = "电源电压正常";
                                        }
                                        break;
                                    case "2":
                                        item.ItemTypeName = "STM32单片机";
                                        item.Name = "MCU温度";
                                        item.MeasureValueUnit = "℃";
                                        if (k[1] == "1")
                                        {
                                            item.FaultName = "MCU故障";
                                        }
                                        else if (k[1] == "0")
                                        {
                                            item.FaultName = "MCU正常";
                                        }
                                        break;
                                    case "3":
                                        item.ItemTypeName = "AD7124";
                                        item.Name = "CRC检查";
                                        item.MeasureValueUnit = "/";
                                        if (k[1] == "1")
                                        {
                                            item.FaultName = "7124 CRC校验故障";
                                        }
                                        else if (k[1] == "0")
                                        {
                                            item.FaultName = "7124 CRC校验正常";
                                        }
                                        break;
                                    case "4":
                                        item.ItemTypeName = "AD7124";
                                        item.Name = "ALDO检查";
                                        item.MeasureValueUnit = "/";
                                        if (k[1] == "1")
                                        {
                                            item.FaultName = "AD7124 ALDO故障";
                                        }
                                        else if (k[1] == "0")
                                        {
                                            item.FaultName = "AD7124 ALDO正常";
                                        }
                                        break;
                                    case "5":
                                        item.ItemTypeName = "AD7124";
                                        item.Name = "DLDO检查";
                                        item.MeasureValueUnit = "/";
                                        if (k[1] == "1")
                                        {
                                            item.FaultName = "AD7124DLDO故障";
                                        }
                                        else if (k[1] == "0")
                                        {
                                            item.FaultName = "AD7124DLDO正常";
                                        }
                                        break;
                                    case "6":
                                        item.ItemTypeName = "AD7124";
                                        item.Name = "AD7124温度";
                                        item.MeasureValueUnit = "℃";
                                        if (k[1] == "1")
                                        {
                                            item.FaultName = "AD7124故障";
                                        }
                                        else if (k[1] == "0")
                                        {
                                            item.FaultName = "AD7124正常";
                                        }
                                        break;
                                    case "7":
                                        item.ItemTypeName = "AD7124";
                                        item.Name = "内部参考电压REF";
                                        item.MeasureValueUnit = "V";
                                        if (k[1] == "1")
                                        {
                                            item.FaultName = "AD7124内基准故障";
                                        }
                                        else if (k[1] == "0")
                                        {
                                            item.FaultName = "AD7124内基准正常";
                                        }
                                        break;
                                    case "8":
                                        item.ItemTypeName = "TMP117温度传感器";
                                        item.Name = "TMP117温度";
                                        item.MeasureValueUnit = "℃";
                                        if (k[1] == "1")
                                        {
                                            item.FaultName = "ATMP117故障";
                                        }
                                        else if (k[1] == "0")
                                        {
                                            item.FaultName = "TMP117正常";
                                        }
                                        break;
                                    // Index 9 is the other item with three fault numbers. Code 1
                                    // and code 2 are separate faults here, and 0 is the normal
                                    // state.
                                    case "9":
                                        item.ItemTypeName = "压力传感器";
                                        item.Name = "传感器输入阻抗";
                                        item.MeasureValueUnit = "Ω";
                                        if (k[1] == "1")
                                        {
                                            item.FaultName = "压力传感器开路故障";
                                        }
                                        else if (k[1] == "2")
                                        {
                                            item.FaultName = "压力传感器短路故障";
                                        }
                                        else if (k[1] == "0")
                                        {
                                            item.FaultName = "压力传感器正常";
                                        }
                                        break;
                                    // Cases "10" to "13" match two-character text, so these
                                    // indexes must come without padding, as with the single
                                    // digits.
                                    case "10":
                                        item.ItemTypeName = "压力传感器";
                                        item.Name = "恒流0.35mA激励（对恒流传感器有效）";
                                        item.MeasureValueUnit = "mA";
                                        if (k[1] == "1")
                                        {
                                            item.FaultName = "恒流电阻故障";
                                        }
                                        else if (k[1] == "0")
                                        {
                                            item.FaultName = "恒流电阻正常";
                                        }
                                        break;
                                    case "11":
                                        item.ItemTypeName = "压力传感器";
                                        item.Name = "恒压2.5V激励（对恒压传感器有效）";
                                        item.MeasureValueUnit = "V";
                                        if (k[1] == "1")
                                        {
                                            item.FaultName = "恒压激励（模拟开关ADG819）故障";
                                        }
                                        else if (k[1] == "0")
                                        {
                                            item.FaultName = "恒压激励（模拟开关ADG819）正常";
                                        }
                                        break;
                                    case "12":
                                        item.ItemTypeName = "存储器测试";
                                        item.Name = "MCU内置EEPROM测试";
                                        item.MeasureValueUnit = "/";
                                        if (k[1] == "1")
                                        {
                                            item.FaultName = "MCU内置EEPROM存储故障";
                                        }
                                        else if (k[1] == "0")
                                        {
                                            item.FaultName = "MCU内置EEPROM存储正常";
                                        }
                                        break;
                                    case "13":
                                        item.ItemTypeName = "存储器测试";
                                        item.Name = "外扩EEPROM测试";
                                        item.MeasureValueUnit = "/";
                                        if (k[1] == "1")
                                        {
                                            item.FaultName = "外扩EEPROM存储故障";
                                        }
                                        else if (k[1] == "0")
                                        {
                                            item.FaultName = "外扩EEPROM存储正常";
                                        }
                                        break;
                                }                               
                                // The item is added whether or not a case matched, so an unknown
                                // index still counts toward the 14 items.
                                iData.Add(item);
                            }
                            else
                            {
                                // A malformed entry stops the parse. The partial item list is
                                // thrown away, not returned.
                                ok = false;
                                // This break leaves only the inner for loop. Control then reaches
                                // the ok test and, since ok is false, the retry check.
                                break;
                            }
                          


                        }
                        // If the parse failed, errCode still holds whatever AnalyseResult returned
                        // for a well-formed reply. That is the value returned after the last
                        // attempt.
                        if (ok)
                        {
                            // ItemData gets all 14 parsed items in reply order.
                            cData.ItemData = iData;
                          
                            // The response holds the full exchange in ls and no error code.
                            return new iResponse<SelfDiagnosisData>(ls, cData);
                        }
                        
                    }
                   
                }
                else
                {
                    // Only a failed AnalyseResult is mapped. A reply with the wrong entry count or
                    // a bad entry keeps the unmapped errCode from the successful parse.
                    errCode = this.GetDeviceErrorCode(errCode.Code);
                }

                // The retry check is the same for transport failures and content failures, so both
                // use up attempts from one RetryCount budget.
                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // errCode here is from the final attempt, either a mapped device code or the value
            // AnalyseResult gave for a reply whose content did not parse.
            return new iResponse<SelfDiagnosisData>(ls, errCode);
        }

        /// <summary>
        /// Switches test mode on ("1") or off ("0") with the OSCK write, under the same retry and
        /// "OK" rules as the other writes.
        /// </summary>
        public iResponse SetPattern(bool flag)
        {
            string head = "OSCK";
            List<iResult> ls = new List<iResult>();
            string buff = string.Empty;
            iErrorCode errCode = new iErrorCode();
            for (int i = 1; ; i++)
            {
                // true becomes "1" and false becomes "0". The value is worked out again on each
                // try, but it never changes inside one call.
                string isflag = flag ? "1" : "0";
                iResult result = this.Execute(RWMark.Write, head, isflag);
                ls.Add(result);

                // The string overload of AnalyseResult is used, as in SetDeviceAddress, so the
                // "OK" test covers the whole parsed reply.
                if (this.AnalyseResult(out buff, out errCode, result, head, 4, 3))
                {

                    if (buff.Contains("OK")) return new iResponse(ls);
                    else
                    {
                        // A parsed reply without "OK" is retried like a failed parse, but it is
                        // reported as Fault3002.
                        errCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    // Parse failures are mapped to the driver's code before the retry check.
                    errCode = this.GetDeviceErrorCode(errCode.Code);
                }
                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // SetPatternGetResult calls this method with false, so its retries and sleeps also add
            // to that method's run time.
            return new iResponse(ls, errCode);
        }

        /// <summary>
        /// Turns test mode on or off and returns the device's raw reply text. This path sends the
        /// command only once, with no retry.
        /// </summary>
        public iResponse<string> SetPatternGetResult(bool flag)
        {
            // The receive idle timeout is raised to 3000 ms and is not restored here, so later
            // commands on this device use the same value.
            this.Policy.ReceiveIdleTimeOut = 3000;
            string head = "OSCK";
            List<iResult> ls = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            // The flag is turned into "1" or "0" once, and both writes below send the same value.
            string isflag = flag ? "1" : "0";
            // The first write's result is overwritten. Only the second reply, sent after a 1000 ms
            // pause, is decoded and kept in ls.
            iResult result = this.Execute(RWMark.Write, head, isflag);
            // The fixed 1000 ms pause does not depend on RetryTimeSpan.
            System.Threading.Thread.Sleep(1000);
            result = this.Execute(RWMark.Write, head, isflag);
            // The reply bytes are decoded with Encoding.Default, the system ANSI code page, so
            // non-ASCII text depends on the machine's locale.
            string buff = Encoding.Default.GetString(result.Data);
            // AnalyseResult is not called on this path, so the reply is never checked for the head
            // or for "OK".
            ls.Add(result);
            // Test mode is always switched off again before returning. This happens even when flag
            // was true, and its own result is not included in the response.
            this.SetPattern(false);
            // The response never carries an error code. Callers have to judge the returned text
            // themselves.
            return new iResponse<string>(ls, buff);
        }

        /// <summary>
        /// 读取堵管系数
        /// </summary>
        public iResponse<string> GetDanger()
        {
            List<iResult> ls = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            // DANGP is read with no argument. The reply goes through the same read-retry loop as
            // GetDeviceAddress and is returned as buf[0] text.
            string head = "DANGP";
            for (int i = 1; ; i++)
            {
                iResult result = this.Execute(RWMark.Read, head);
                ls.Add(result);

                string[] buf = new string[0];
                if (this.AnalyseResult(out buf, out errCode, result, head, 4, 3, 1))
                {
                    // The value is not parsed as a number here, so any text the device sends
                    // counts as success.
                    return new iResponse<string>(ls, buf[0]);
                }

                errCode = this.GetDeviceErrorCode(errCode.Code);

                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // All attempts failed. errCode is the mapped code from the final try.
            return new iResponse<string>(ls, errCode);
        }

        /// <summary>
        /// Writes DANGP with no arguments and needs "OK" in the first reply field.
        /// </summary>
        public iResponse SetDanger()
        {
            List<iResult> ls = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string head = "DANGP";
            for (int i = 1; ; i++)
            {
                // No value is sent, so the write carries only the command head.
                iResult result = this.Execute(RWMark.Write, head);
                ls.Add(result);

                string[] buf = new string[1];
                // The 4, 3, 1 form puts the reply into an array, so success is judged on buf[0].
                if (this.AnalyseResult(out buf, out errCode, result, head, 4, 3, 1))
                {
                    // The "OK" test looks only at the first parsed field. Any later fields are not
                    // checked.
                    if (buf[0].Contains("OK")) return new iResponse(ls);
                    else
                    {
                        errCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    // A failed parse is mapped and then retried like the other writes.
                    errCode = this.GetDeviceErrorCode(errCode.Code);
                }

                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(ls, errCode);
        }


        /// <summary>
        /// Reads the overpressure value as the device's raw text, with no numeric parsing.
        /// </summary>
        public iResponse<string> GetOverPressure()
        {
            List<iResult> ls = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string head = "OVERP";
            for (int i = 1; ; i++)
            {
                iResult result = this.Execute(RWMark.Read, head);
                ls.Add(result);

                string[] buf = new string[0];
                if (this.AnalyseResult(out buf, out errCode, result, head, 4, 3, 1))
                {
                    // As with GetDanger, the raw text is returned, and converting it is left to
                    // the caller.
                    return new iResponse<string>(ls, buf[0]);
                }

                errCode = this.GetDeviceErrorCode(errCode.Code);

                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // Same failure return as the other reads, with every attempt kept in ls.
            return new iResponse<string>(ls, errCode);
        }

        /// <summary>
        /// Starts a stored verification record. Items, standard info, precision and data are
        /// written after this, and SaveVerification commits them.
        /// </summary>
        public iResponse StartStore()
        {
            List<iResult> ls = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string head = "OCALS";
            for (int i = 1; ; i++)
            {
                // Each retry sends OCALS again. A start whose reply was lost or malformed is
                // therefore sent to the device a second time.
                iResult result = this.Execute(RWMark.Write, head);
                ls.Add(result);

                string[] buff = new string[1];
                if (this.AnalyseResult(out buff, out errCode, result, head, 4, 3, 1))
                {
                    // Success needs "OK" in the first field. Any other parsed reply becomes
                    // Fault3002 and is retried.
                    if (buff[0].Contains("OK")) return new iResponse(ls);
                    else
                    {
                        errCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    errCode = this.GetDeviceErrorCode(errCode.Code);
                }

                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // A failed start still returns normally. Nothing in these methods stops a caller from
            // going on with the later OCAL writes, so the caller has to check this response.
            return new iResponse(ls, errCode);
        }



        /// <summary>
        /// Picks which point or record slot later OCAL writes go to. The number is sent as decimal
        /// text.
        /// </summary>
        public iResponse SetItemNumber(int number)
        {
            List<iResult> ls = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string head = "OCALDOT";
            for (int i = 1; ; i++)
            {
                // The number is sent as decimal text, for example 3 becomes "3". Negative values
                // go out with a leading '-' and are not range-checked here.
                iResult result = this.Execute(RWMark.Write, head,number.ToString());
                ls.Add(result);

                string[] buff = new string[1];
                if (this.AnalyseResult(out buff, out errCode, result, head, 4, 3, 1))
                {
                    if (buff[0].Contains("OK")) return new iResponse(ls);
                    else
                    {
                        errCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    errCode = this.GetDeviceErrorCode(errCode.Code);
                }

                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // The code of the final attempt is returned after all retries fail.
            return new iResponse(ls, errCode);
        }


        /// <summary>
        /// Sends time, sensor name, range and accuracy joined by ':'. A trailing space follows the
        /// last field.
        /// </summary>
        public iResponse SetStandardInfo(VerificationData item)
        {
            List<iResult> ls = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            // For example, time "T1", name "S", range "0-1" and accuracy "0.02" give
            // "T1:S:0-1:0.02 ". string.Format writes a null property as empty text, which leaves
            // an empty field between the colons.
            string head = "OCALIN";
            for (int i = 1; ; i++)
            {
                // A ':' inside any field would shift the fields on the device side, because ':' is
                // also the separator.
                iResult result = this.Execute(RWMark.Write, head,string.Format("{0}:{1}:{2}:{3} ", item.VerificatiTime, item.SensorName, item.SensorRange, item.SensorAccuracy));
                ls.Add(result);

                string[] buff = new string[1];
                if (this.AnalyseResult(out buff, out errCode, result, head, 4, 3, 1))
                {
                    // A reply that parses but lacks "OK" is retried and, at the end, reported as
                    // Fault3002.
                    if (buff[0].Contains("OK")) return new iResponse(ls);
                    else
                    {
                        errCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    errCode = this.GetDeviceErrorCode(errCode.Code);
                }

                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // The final attempt's error code is returned after the retries.
            return new iResponse(ls, errCode);
        }


        /// <summary>
        /// Sends the indication and hysteresis maximum errors before and after adjustment, in that
        /// order, using the same ':' framing.
        /// </summary>
        public iResponse SetCheckedPrecision(VerificationData item)
        {
            List<iResult> ls = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string head = "OCALAC";
            for (int i = 1; ; i++)
            {
                // For example, "0.1", "0.05", "0.02" and "0.01" give "0.1:0.05:0.02:0.01 ". This
                // is the same order GetPointVerificationInfo uses for values[4] to values[7].
                iResult result = this.Execute(RWMark.Write, head, string.Format("{0}:{1}:{2}:{3} ", item.IndicationMaxErrorBefore, item.HysterisisMaxErrorBefore, item.IndicationMaxErrorAfter, item.HysterisisMaxErrorAfter));
                ls.Add(result);

                string[] buff = new string[1];
                if (this.AnalyseResult(out buff, out errCode, result, head, 4, 3, 1))
                {
                    // Same first-field "OK" rule as the other OCAL writes.
                    if (buff[0].Contains("OK")) return new iResponse(ls);
                    else
                    {
                        errCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    errCode = this.GetDeviceErrorCode(errCode.Code);
                }

                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(ls, errCode);
        }


        /// <summary>
        /// Sends the five check-point strings. Each one is expected to hold three values, as
        /// GetPointVerificationInfo reads them back.
        /// </summary>
        public iResponse SetCheckedData(VerificationData item)
        {
            List<iResult> ls = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string head = "OCALDA";
            for (int i = 1; ; i++)
            {
                // Each point string goes out as it is, spaces included. GetPointVerificationInfo
                // later splits each point on spaces into three numbers, for example "0 0.001
                // 0.002".
                iResult result = this.Execute(RWMark.Write, head, string.Format("{0}:{1}:{2}:{3}:{4} ", item.FirstStr, item.SecondStr, item.ThirdStr, item.FourthStr, item.FifthStr));
                ls.Add(result);

                string[] buff = new string[1];
                if (this.AnalyseResult(out buff, out errCode, result, head, 4, 3, 1))
                {
                    // Success needs "OK" in the first parsed field. Otherwise Fault3002 is set and
                    // the write is retried.
                    if (buff[0].Contains("OK")) return new iResponse(ls);
                    else
                    {
                        errCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    errCode = this.GetDeviceErrorCode(errCode.Code);
                }

                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse(ls, errCode);
        }

        /// <summary>
        /// Commits the record started with StartStore, using the OCAKOK command.
        /// </summary>
        public iResponse SaveVerification()
        {
            List<iResult> ls = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string head = "OCAKOK";
            for (int i = 1; ; i++)
            {
                // Like StartStore, only the head is sent. A retry after a lost reply sends a
                // second OCAKOK.
                iResult result = this.Execute(RWMark.Write, head);
                ls.Add(result);

                string[] buff = new string[1];
                if (this.AnalyseResult(out buff, out errCode, result, head, 4, 3, 1))
                {
                    // Same first-field "OK" test used by every OCAL write in the chain.
                    if (buff[0].Contains("OK")) return new iResponse(ls);
                    else
                    {
                        errCode = iErrorCode.Fault3002;
                    }
                }
                else
                {
                    errCode = this.GetDeviceErrorCode(errCode.Code);
                }

                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // A failed commit returns the final attempt's code, with every attempt kept in ls.
            return new iResponse(ls, errCode);
        }

        /// <summary>
        /// Returns the number of stored verification records as raw text.
        /// </summary>
        public iResponse<string> GetVerificationTotalNumber()
        {
            List<iResult> ls = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string head = "CALSUM";
            for (int i = 1; ; i++)
            {
                iResult result = this.Execute(RWMark.Read, head);
                ls.Add(result);

                string[] buf = new string[0];
                if (this.AnalyseResult(out buf, out errCode, result, head, 4, 3, 1))
                {
                    // The count is not parsed here, so a reply that is not a number still counts
                    // as success. The caller converts it.
                    return new iResponse<string>(ls, buf[0]);
                }

                errCode = this.GetDeviceErrorCode(errCode.Code);

                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            return new iResponse<string>(ls, errCode);
        }

        /// <summary>
        /// Reads one stored record by index and rebuilds a VerificationData from it. A
        /// whitespace-only payload is treated as a failed attempt and retried.
        /// </summary>
        public iResponse<VerificationData> GetPointVerificationInfo(int number)
        {
            List<iResult> ls = new List<iResult>();
            iErrorCode errCode = new iErrorCode();
            string head = "CALINFO";
            for (int i = 1; ; i++)
            {
                // The record index is sent as decimal text. It is not range-checked against the
                // count from GetVerificationTotalNumber.
                iResult result = this.Execute(RWMark.Read, head,number.ToString());
                ls.Add(result);

                string buff = string.Empty;
                // This uses the string overload with 5, 4 instead of the 4, 3 forms used
                // elsewhere, so the framing of the CALINFO reply is parsed differently.
                if (this.AnalyseResult(out buff, out errCode, result, head, 5, 4))
                {
                    // A whitespace-only payload skips this block and goes to the retry check.
                    // errCode still holds what AnalyseResult returned for the successful parse.
                    if (!string.IsNullOrWhiteSpace(buff))
                    {
                        // The split is on ',', so a comma inside any stored field, such as the
                        // sensor name, raises the count above 14 and gives Fault2011.
                        string[] values = buff.Split(',');
                        // Exactly 14 top-level fields are needed: eight text fields, five point
                        // strings and one diagnostic string. Any other count returns Fault2011 at
                        // once, without retrying.
                        if(values.Length==14)
                        {
                            VerificationData cData = new VerificationData();
                            // Fields 0 to 7 are copied as text, in the same order SetStandardInfo
                            // and SetCheckedPrecision send them.
                            cData.VerificatiTime =values[0];
                            cData.SensorName = values[1];
                            cData.SensorRange = values[2];
                            cData.SensorAccuracy = values[3];
                            cData.IndicationMaxErrorBefore = values[4];
                            cData.HysterisisMaxErrorBefore = values[5];
                            cData.IndicationMaxErrorAfter = values[6];
                            cData.HysterisisMaxErrorAfter = values[7];
                            cData.FirstStr = values[8];
                            // Each point string must split into exactly three parts: standard
                            // value, cancel value and effect value. Otherwise Fault2011 is
                            // returned at once.
                            string[] value01 = cData.FirstStr.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (!(value01.Length == 3))
                            {
                                // This return skips the remaining attempts. The fields already set
                                // on cData are dropped along with it.
                                return new iResponse<VerificationData>(ls,iErrorCode.Fault2011);
                            }
                            // A part that fails TryParse leaves the matching property at its
                            // previous value. The NaN set here is overwritten by TryParse and is
                            // never stored.
                            double value01v1 = double.NaN;
                            double value02v1 = double.NaN;
                            double value03v1 = double.NaN;

                            // double.TryParse with no culture argument uses the current culture's
                            // number format, so the decimal separator the device sends must match
                            // it. For example, "0.5 1.2 3" gives FirstStdValue 0.5,
                            // FirstCancelValue 1.2 and FirstEffectValue 3.
                            if (double.TryParse(value01[0],out value01v1))
                            {
                                cData.FirstStdValue = value01v1;
                            }
                            if (double.TryParse(value01[1], out value02v1))
                            {
                                cData.FirstCancelValue = value02v1;
                            }
                            if (double.TryParse(value01[2], out value03v1))
                            {
                                cData.FirstEffectValue = value03v1;
                            }

                            // The second point follows the same rule: exactly three
                            // space-separated parts, or Fault2011 at once.
                            cData.SecondStr = values[9];
                            string[] value02 = cData.SecondStr.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (!(value02.Length == 3))
                            {
                                return new iResponse<VerificationData>(ls, iErrorCode.Fault2011);
                            }
                            value01v1 = double.NaN;
                            value02v1 = double.NaN;
                            value03v1 = double.NaN;
                            if (double.TryParse(value02[0], out value01v1))
                            {
                                cData.SecondStdValue = value01v1;
                            }
                            if (double.TryParse(value02[1], out value02v1))
                            {
                                cData.SecondCancelValue = value02v1;
                            }
                            if (double.TryParse(value02[2], out value03v1))
                            {
                                cData.SecondEffectValue = value03v1;
                            }

                            // The third point is checked and parsed the same way, into the Third
                            // properties.
                            cData.ThirdStr = values[10];
                            string[] value03 = cData.ThirdStr.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (!(value03.Length == 3))
                            {
                                return new iResponse<VerificationData>(ls, iErrorCode.Fault2011);
                            }
                            value01v1 = double.NaN;
                            value02v1 = double.NaN;
                            value03v1 = double.NaN;
                            if (double.TryParse(value03[0], out value01v1))
                            {
                                cData.ThirdStdValue = value01v1;
                            }
                            if (double.TryParse(value03[1], out value02v1))
                            {
                                cData.ThirdCancelValue = value02v1;
                            }
                            if (double.TryParse(value03[2], out value03v1))
                            {
                                cData.ThirdEffectValue = value03v1;
                            }

                            // The fourth point repeats the three-part check and parse.
                            cData.FourthStr = values[11];
                            string[] value04 = cData.FourthStr.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (!(value04.Length == 3))
                            {
                                return new iResponse<VerificationData>(ls, iErrorCode.Fault2011);
                            }
                            value01v1 = double.NaN;
                            value02v1 = double.NaN;
                            value03v1 = double.NaN;
                            if (double.TryParse(value04[0], out value01v1))
                            {
                                cData.FourthStdValue = value01v1;
                            }
                            if (double.TryParse(value04[1], out value02v1))
                            {
                                cData.FourthCancelValue = value02v1;
                            }
                            if (double.TryParse(value04[2], out value03v1))
                            {
                                cData.FourthEffectValue = value03v1;
                            }
                            // The fifth point is the last one checked for three parts. values[13]
                            // below has no such check.
                            cData.FifthStr = values[12];
                            string[] value05 = cData.FifthStr.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                            if (!(value05.Length == 3))
                            {
                                return new iResponse<VerificationData>(ls, iErrorCode.Fault2011);
                            }
                            value01v1 = double.NaN;
                            value02v1 = double.NaN;
                            value03v1 = double.NaN;

                            if (double.TryParse(value05[0], out value01v1))
                            {
                                cData.FifthStdValue = value01v1;
                            }
                            if (double.TryParse(value05[1], out value02v1))
                            {
                                cData.FifthCancelValue = value02v1;
                            }
                            if (double.TryParse(value05[2], out value03v1))
                            {
                                cData.FifthEffectValue = value03v1;
                            }

                            // The last field carries power voltage, input impedance, excitation,
                            // TMP117 reading and MCU reading, in that order. Its part count is not
                            // checked before indexing.
                            string[] value06 = values[13].Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                            value01v1 = double.NaN;
                            value02v1 = double.NaN;
                            value03v1 = double.NaN;
                            double value04v1 = double.NaN;
                            double value05v1 = double.NaN;

                            // For example, "24.1 350 0.35 25.0 26.2" gives PowerVoltage 24.1,
                            // InputImpedance 350, ConstantStimulate 0.35, TMP117 25 and MCU 26.2.
                            if (double.TryParse(value06[0], out value01v1))
                            {
                                cData.PowerVoltage = value01v1;
                            }
                            if (double.TryParse(value06[1], out value02v1))
                            {
                                cData.InputImpedance = value02v1;
                            }
                            if (double.TryParse(value06[2], out value03v1))
                            {
                                cData.ConstantStimulate = value03v1;
                            }
                            if (double.TryParse(value06[3], out value04v1))
                            {
                                cData.TMP117 = value04v1;
                            }
                            if (double.TryParse(value06[4], out value05v1))
                            {
                                cData.MCU = value05v1;
                            }

                            // A full record returns with no error code, even if some parts failed
                            // TryParse and kept their default values.
                            return new iResponse<VerificationData>(ls, cData);
                           
                        }

                        // Any reply that parses but is not 14 fields ends the method with
                        // Fault2011 rather than going to another attempt.
                        return new iResponse<VerificationData>(ls, iErrorCode.Fault2011);
                    }

                }
                else
                {
                    // Only a failed AnalyseResult is mapped through GetDeviceErrorCode before the
                    // next attempt.
                    errCode = this.GetDeviceErrorCode(errCode.Code);
                }

                // Only failed parses and whitespace-only payloads reach this check. Every
                // wrong-shape reply has already returned Fault2011.
                if (i > this.RetryCount)
                {
                    break;
                }

                System.Threading.Thread.Sleep(this.RetryTimeSpan);
            }

            // Reached only when every attempt failed to parse or gave a blank payload. errCode is
            // from the final attempt.
            return new iResponse<VerificationData>(ls, errCode);
        }
    }
}
