/*
 * Wraps a device that speaks a text command protocol. Each public query builds a command string
 * and sends it through `OnExecute` or `Execute`, with a handler lambda that parses the first reply
 * field into a typed value inside an `iResponse`. Task records travel in both directions as
 * protobuf-serialized objects encoded in Base64, quoted and separated by commas.
 * `GetDeserializeObject` and the `ToBase64String` overloads convert between those strings and
 * objects, and the task's Category number decides which instrument type fills the instrument slot.
 * `GetTaskCatalogList` pages through `GetTaskCatalog`, while `GetTaskCalculate` works out error
 * statistics from a Result locally, without talking to the device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;
using System.Net;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Commander;
using System.Threading;
using Selbera.Comm.Common;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Domain.DataProcessing;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// DPCEX设备pc调试，测试方法
    /// </summary>
    [Serializable]
    public class DPCEXDocumentorDevice : DPCEXBase
    {
        #region 通讯方式
        /// <summary>
        /// Each constructor only passes its transport arguments to `DPCEXBase`, which owns the
        /// connection. The class declares no fields of its own, so every method below acts through
        /// the base's `Execute`/`OnExecute` and its retry settings.
        /// </summary>
        public DPCEXDocumentorDevice(IPAddress ipAddress, int port, bool isConnectionOriented)
            : base(ipAddress, port, isConnectionOriented)
        {
        }
        public DPCEXDocumentorDevice(IPAddress ipAddress, int port)
            : base(ipAddress, port)
        {
        }
        public DPCEXDocumentorDevice(ushort vid, ushort pid, string location)
            : base(vid, pid, location)
        {
        }
        public DPCEXDocumentorDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }
        public DPCEXDocumentorDevice(string serialPortName)
            : base(serialPortName)
        {
        }

        /// <summary>
        /// Same forwarding as the other constructors, with all transport parameters bundled in one
        /// `CommSettings`.
        /// </summary>
        public DPCEXDocumentorDevice(CommSettings settings)
            : base(settings)
        {
        }

        /// <summary>
        /// Wraps a communication client that already exists instead of creating one from
        /// parameters.
        /// </summary>
        public DPCEXDocumentorDevice(ICommClient commInstance): base(commInstance)
        { }

        #endregion

        #region 产品SN
        /// <summary>
        /// 获取ProductSN。
        /// eg. 01.44000001.14
        /// </summary>
        public iResponse<string> GetComponentSN()
        {
            // Every attempt is appended to `results`, so the response carries the full attempt
            // history, whether the read succeeds or fails.
            List<iResult> results = new List<iResult>();
            iErrorCode errorCode = new iErrorCode();
            string cmd = "DIAGnostic:HostComponentSN?";

            // `count` counts failures, so there are at most RetryCount + 1 attempts. For example,
            // with RetryCount 2, the third failure makes count 3, which is greater than 2, and the
            // loop breaks. The sleep runs only between attempts, not after the last one.
            int count = 0;
            while (true)
            {
                iResult result = this.Execute(cmd);
                results.Add(result);
                string readValue = string.Empty;

                // `AnalyseResult` fills both out values. On success the parsed serial is returned
                // at once, and on failure `errorCode` is overwritten by each attempt.
                if (this.AnalyseResult(out readValue, out errorCode, result))
                {
                    return new iResponse<string>(results, readValue);
                }
                else
                {
                    count++;
                    if (count > this.RetryCount)
                    {
                        break;
                    }
                    else
                    {
                        Thread.Sleep(this.RetryTimeSpan);
                    }
                }
            }

            // Only the error code of the final failed attempt is reported, alongside all collected
            // results.
            return new iResponse<string>(results, errorCode);
        }

        public iResponse SetComponentSN(string code)
        {
            // The serial goes to the device as one argument between double quotes.
            string cmd = "DIAGnostic:HostComponentSN \"" + code + "\"";

            // Uses a one-off `iPolicy` instead of the RetryCount loop in `GetComponentSN`. The
            // response wraps that single result and carries no parsed value.
            iResult result = this.Execute(new iPolicy(100, 10, 1), cmd);
            return new iResponse(new List<iResult>() { result });
        }
        #endregion

        #region 任务接口
        /// <summary>
        /// 任务个数
        /// </summary>
        /// <remarks>
        /// 任务相关接口
        /// </remarks>
        public iResponse<int> GetTaskCount(InstrumentCategory instrument)
        {
            // The category enum is sent as its integer value.
            string cmd = string.Format("TASK:COUNt? {0}", (int)instrument);
            // A blank first reply field yields false with result 0. Otherwise the field is
            // converted with `DataConverter`.
            AnalyseReturnValueHandler<int> handler = (returnValue, out result) =>
                {
                    if (string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        result = 0;
                        return false;
                    }
                    result = DataConverter.ICStringToInt32(returnValue[0]);
                    return true;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 获取任务表头
        /// </summary>
        /// <remarks>
        /// "任务相关"
        /// </remarks>
        public iResponse<List<TTask>> GetTaskCatalog(InstrumentCategory category, int readStart, int readCount)
        {
            // Category, start index and count are sent as three comma-separated integers, for
            // example "TASK:CATalog? 3,0,10".
            string cmd = string.Format("TASK:CATalog? {0},{1},{2}", (int)category, readStart, readCount);
            AnalyseReturnValueHandler<List<TTask>> handler = (returnValue, out result) =>
                {
                    result = new List<TTask>();
                    if (string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        return false;
                    }

                    // The reply is a count followed by one quoted Base64 TTask per field. For
                    // example, `2,"AAA","BBB"` gives two loop passes, over fields 1 and 2.
                    var rets = returnValue[0].Split(',');

                    int readCount1 = DataConverter.ICStringToInt32(rets[0]);
                    for (int i = 1; i < rets.Length; i++)
                    {
                        // Quotes and whitespace are stripped before decoding. A field that is not
                        // valid Base64 makes `Convert.FromBase64String` throw inside the handler.
                        byte[] sb = Convert.FromBase64String(rets[i].Replace("\"", "").Trim());
                        System.IO.Stream _stream = new System.IO.MemoryStream(sb);
                        result.Add( ProtoBuf.Serializer.Deserialize(typeof(TTask), _stream) as TTask);
                    }
                    return true;
                };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 获取任务的仪器信息
        /// </summary>
        /// <remarks>
        /// "任务相关"
        /// </remarks>
        public iResponse<TaskInstrument> GetTaskInstrumentOnly(TTask taskHeader)
        {
            // The task Id is sent as a quoted string.
            string cmd = string.Format("TASK:DATA:INSTrument? \"{0}\"", taskHeader.Id);
            AnalyseReturnValueHandler<TaskInstrument> handler = (returnValue, out result) =>
            {
                result = new TaskInstrument();
                if (string.IsNullOrWhiteSpace(returnValue[0]))
                {
                    return false;
                }
                var rets = returnValue[0].Split(',');
                if (rets.Length == 0)
                {
                    return false;
                }
                // The header is the caller's object, not one read from the reply, so the caller's
                // Category drives the type choice below.
                result.TTask = taskHeader;
                // Category picks the instrument type: up to 6 is pressure, 7 to 10 is loop, 11 to
                // 14 or exactly 19 is temperature, and every other value is flow. For example,
                // Category 12 deserializes a `TempInstrument`. Each branch also copies that type's
                // `basicInfor` into `Instrument`, so callers get a shared view whatever the type.
                if (result.TTask.Category <= 6u)
                {
                    result.PressureInstrument = GetDeserializeObject<PressureInstrument>(rets[0]);
                    result.Instrument = result.PressureInstrument.basicInfor;
                }
                else if (result.TTask.Category <= 10u)
                {
                    result.LoopInstrument = GetDeserializeObject<LoopInstrument>(rets[0]);
                    result.Instrument = result.LoopInstrument.basicInfor;
                }
                else if (result.TTask.Category <= 14u || result.TTask.Category == 19u)
                {
                    result.TempInstrument = GetDeserializeObject<TempInstrument>(rets[0]);
                    result.Instrument = result.TempInstrument.basicInfor;
                }
                else
                {
                    result.FlowInstrument = GetDeserializeObject<FlowInstrument>(rets[0]);
                    result.Instrument = result.FlowInstrument.basicInfor;
                }

                //返回仪器信息
                return true;
            };
            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 获取任务数据
        /// </summary>
        /// <remarks>
        /// "任务相关"
        /// </remarks>
        public iResponse<TaskInstrument> GetTaskInstrumentData(TTask taskHeader)
        {
            // The reply carries the AsFound Result in field 0 and the AsLeft Result in field 1.
            string cmd = string.Format("TASK:DATA:DATA? \"{0}\"", taskHeader.Id);
            AnalyseReturnValueHandler<TaskInstrument> handler = (returnValue, out result) =>
                {
                    result = new TaskInstrument();
                    if (string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        return false;
                    }
                    result.TTask = taskHeader;
                    var rets = returnValue[0].Split(',');
                    if (rets.Length != 0)
                    {
                        // Both fields are read, so the reply must hold at least two
                        // comma-separated values.
                        result.AsFoudResult = GetDeserializeObject<Result>(rets[0]);
                        result.AsLeftResult = GetDeserializeObject<Result>(rets[1]);
                    }

                    return true;
                };
            return OnExecute(handler, cmd);
        }


        public iResponse<TaskInstrument> GetTaskInstrumentAll(TTask taskHeader)
        {
            // The reply holds four fields in a fixed order: task header, instrument, AsFound and
            // AsLeft.
            string cmd = string.Format("TASK:DATA:ALL? \"{0}\"", taskHeader.Id);
            AnalyseReturnValueHandler<TaskInstrument> handler = (string[] returnValue, out TaskInstrument result) =>
                {
                    result = new TaskInstrument();
                    if (string.IsNullOrWhiteSpace(returnValue[0]))
                    {
                        return false;
                    }
                    var rets = returnValue[0].Split(',');
                    if (rets.Length == 0)
                    {
                        return false;
                    }

                    // Unlike `GetTaskInstrumentOnly`, the header comes from the device reply, so
                    // the device's own Category picks the instrument type for field 1.
                    result.TTask = this.GetDeserializeObject<TTask>(rets[0]);
                    // Same Category thresholds as `GetTaskInstrumentOnly`, so the two reads agree
                    // on which type an instrument field holds.
                    if (result.TTask.Category <= 6u)
                    {
                        result.PressureInstrument = this.GetDeserializeObject<PressureInstrument>(rets[1]);
                        result.Instrument = result.PressureInstrument.basicInfor;
                    }
                    else if (result.TTask.Category <= 10u)
                    {
                        result.LoopInstrument = this.GetDeserializeObject<LoopInstrument>(rets[1]);
                        result.Instrument = result.LoopInstrument.basicInfor;
                    }
                    else if (result.TTask.Category <= 14u || result.TTask.Category == 19u)
                    {
                        result.TempInstrument = this.GetDeserializeObject<TempInstrument>(rets[1]);
                        result.Instrument = result.TempInstrument.basicInfor;
                    }
                    else
                    {
                        result.FlowInstrument = this.GetDeserializeObject<FlowInstrument>(rets[1]);
                        result.Instrument = result.FlowInstrument.basicInfor;
                    }
                    // Fields 2 and 3 must be present; the two Results always follow the instrument
                    // field.
                    result.AsFoudResult = this.GetDeserializeObject<Result>(rets[2]);
                    result.AsLeftResult = this.GetDeserializeObject<Result>(rets[3]);
                    return true;
                };

            return OnExecute(handler, cmd);
        }

        /// <summary>
        /// 新建任务，将任务信息，仪器信息， 计算数据上传小机
        /// </summary>
        public iResponse<bool> CreateTaskInstrument(string guid, string base64Header, string base64Instrument, string base64AsFound, string base64AsLeft)
        {
            // The caller supplies parts already Base64-encoded. Each part is quoted and joined
            // with commas, and a space and CRLF end the command.
            string cmd = "TASK:INSTrument:CREAte? "
                        + "\"" + guid + "\"" + ","
                        + "\"" + base64Header + "\"" + ","
                        + "\"" + base64Instrument + "\"" + ","
                        + "\"" + base64AsFound + "\"" + ","
                        + "\"" + base64AsLeft + "\"" + " " + "\r\n";

            // Success only when the first field is exactly "1". The handler's return value and the
            // result are the same flag, so a "0" reply reads as both a false result and a failed
            // parse.
            AnalyseReturnValueHandler<bool> handler = (returnValue, out result) =>
                {
                    result = false;
                    // Only an exact "1" counts as success here, as in the other create paths.
                    if (!string.IsNullOrEmpty(returnValue[0]) && returnValue[0].Equals("1"))
                    {
                        result = true;
                    }
                    return result;
                };

            return this.OnExecute(handler, cmd);
        }

        /// <summary>
        /// 删除任务
        /// GUID GUID文本。
        /// </summary>
        public iResponse<bool> DeleteTaskByGuid(int fileCount, List<string> guids)
        {
            // `fileCount` is sent as given and is not derived from `guids`, so the caller keeps
            // the two consistent. For example, 2 with ["a","b"] gives `TASK:GUID:DELEte?
            // 2,"a","b"`.
            string cmd = string.Format("TASK:GUID:DELEte? {0}", fileCount);
            // Each GUID is appended as a quoted field after the count, in list order.
            foreach (var guid in guids)
            {
                cmd += @",""" + guid + @"""";
            }

            AnalyseReturnValueHandler<bool> handler = (returnValue, out result) =>
            {
                result = false;
                if (!string.IsNullOrEmpty(returnValue[0]) && returnValue[0].Equals("1"))
                {
                    result = true;
                }
                return result;
            };

            return this.OnExecute(handler, cmd);
        }

        /// <summary>
        /// 删除任务按类别
        /// Category
        /// </summary>
        public iResponse<bool> DeleteTaskByCategory(InstrumentCategory category)
        {
            // The category is sent as its integer value, and the device reply must be exactly "1"
            // for success.
            string cmd = string.Format("TASK:CATEgory:DELEte? {0}", (int)category);
            AnalyseReturnValueHandler<bool> handler = (returnValue, out result) =>
            {
                result = false;
                if (!string.IsNullOrEmpty(returnValue[0]) && returnValue[0].Equals("1"))
                {
                    result = true;
                }
                return result;
            };
            return this.OnExecute(handler, cmd);
        }
        #endregion

        /// <summary>
        /// Returns null when the base live-data query reports an incorrect response. Otherwise the
        /// returned string is deserialized with protobuf into a `LiveDataDocumentor`.
        /// </summary>
        public LiveDataDocumentor GetLiveData()
        {
            try
            {
                var result = this.GetLiveDataCom();
                if (result.IsCorrect)
                {
                    LiveDataDocumentor dUTLiveData = result.Result.DeserializeFromString_PB<LiveDataDocumentor>();
                    return dUTLiveData;
                }
                return null;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Both the IDN and category queries must succeed before the identity check, and any
        /// failure counts as "not present".
        /// </summary>
        public override bool IsExist()
        {
            iResponse<Tuple<string,iVersion>> Idn = GetDeviceIDN();
            iResponse<CategoryEnum> Category = this.GetCategory();
            if (Idn.IsCorrect && Category.IsCorrect)
            {
                // `Item2.Prefix` of the IDN tuple holds the version prefix tested for the device
                // family.
                if (isDPCEXDoc(Idn.Result.Item2.Prefix, Category.Result))
                {
                    return true;
                }
                else
                    return false;
            }
            return false;
        }

        #region 常用方法
        /// <summary>
        /// 获取相应类型的TASK表头
        /// </summary>
        public List<Selbera.Comm.Devices.DPCEX.TTask> GetTaskCatalogList(Selbera.Comm.Devices.DPCEX.InstrumentCategory category, int readStart = 0, int readCount = 10)
        {
            try
            {
                // Pages are always requested in blocks of 10, whatever `readCount` is, and the
                // loop continues while `readStart` is at most `readCount`. With the defaults (0,
                // 10), requests go out at 0 and 10, so up to 20 tasks come back.
                List<Selbera.Comm.Devices.DPCEX.TTask> tasks = new List<Selbera.Comm.Devices.DPCEX.TTask>();
                do
                {
                    var tasksOEM = this.GetTaskCatalog(category, readStart, 10);
                    List<Selbera.Comm.Devices.DPCEX.TTask> taskOEM = tasksOEM.Result;
                    tasks.AddRange(taskOEM);
                    // The start index advances by the fixed page size, not by how many tasks the
                    // page returned.
                    readStart += 10;
                } while (readStart <= readCount);


                return tasks;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 新建任务，将任务信息，仪器信息， 计算数据上传小机
        /// </summary>
        public iResponse<bool> CreateTaskInstrument(Selbera.Comm.Devices.DPCEX.TaskInstrument taskInfo)
        {
            // Each of the four parts is serialized into its own stream and turned into Base64.
            // Empty strings are used for parts that are skipped.
            byte[] sb = null;
            string dataTTaskStr = string.Empty;
            string dataInstrumentStr = string.Empty;
            string dataAsFoundStr = string.Empty;
            string dataAsLeftStr = string.Empty;
            using (System.IO.Stream _stream = new System.IO.MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(_stream, taskInfo.TTask);
                sb = new byte[_stream.Length];
                // Serializing leaves the stream position at the end. Rewinding is what lets `Read`
                // copy the bytes into `sb`; without it the array would stay zeroed.
                _stream.Seek(0, System.IO.SeekOrigin.Begin);
                _stream.Read(sb, 0, sb.Length);
                dataTTaskStr = Convert.ToBase64String(sb);
            }

            using (System.IO.Stream _stream = new System.IO.MemoryStream())
            {
                // The same Category thresholds as the read paths pick which typed instrument is
                // written. This keeps the uploaded instrument field readable by
                // `GetTaskInstrumentAll`.
                if (taskInfo.TTask.Category <= 6u)
                {
                    ProtoBuf.Serializer.Serialize(_stream, taskInfo.PressureInstrument);
                }
                else if (taskInfo.TTask.Category <= 10u)
                {
                    ProtoBuf.Serializer.Serialize(_stream, taskInfo.LoopInstrument);
                }
                else if (taskInfo.TTask.Category <= 14u || taskInfo.TTask.Category == 19u)
                {
                    ProtoBuf.Serializer.Serialize(_stream, taskInfo.TempInstrument);
                }
                else
                {
                    ProtoBuf.Serializer.Serialize(_stream, taskInfo.FlowInstrument);
                }

                sb = new byte[_stream.Length];
                _stream.Seek(0, System.IO.SeekOrigin.Begin);
                _stream.Read(sb, 0, sb.Length);
                dataInstrumentStr = Convert.ToBase64String(sb);
            }
            

            using (System.IO.Stream _stream = new System.IO.MemoryStream())
            {
                // A null AsFound result leaves `dataAsFoundStr` empty, so its quoted slot is sent
                // as `""`.
                if (taskInfo.AsFoudResult != null)
                {
                    ProtoBuf.Serializer.Serialize(_stream, taskInfo.AsFoudResult);
                    sb = new byte[_stream.Length];
                    _stream.Seek(0, System.IO.SeekOrigin.Begin);
                    _stream.Read(sb, 0, sb.Length);
                    dataAsFoundStr = Convert.ToBase64String(sb);
                }
            }

            using (System.IO.Stream _stream = new System.IO.MemoryStream())
            {
                // A null AsLeft result is handled the same way and sent as an empty quoted field.
                if (taskInfo.AsLeftResult != null)
                {
                    ProtoBuf.Serializer.Serialize(_stream, taskInfo.AsLeftResult);
                    sb = new byte[_stream.Length];
                    _stream.Seek(0, System.IO.SeekOrigin.Begin);
                    _stream.Read(sb, 0, sb.Length);
                    dataAsLeftStr = Convert.ToBase64String(sb);
                }
            }

            // This overload joins fields with bare commas and no trailing space, while the
            // overload below uses ", ".
            string cmd = "TASK:INSTrument:CREAte? "
                        + "\"" + taskInfo.TTask.Id + "\"" + ","
                        + "\"" + dataTTaskStr + "\"" + ","
                        + "\"" + dataInstrumentStr + "\"" + ","
                        + "\"" + dataAsFoundStr + "\"" + ","
                        + "\"" + dataAsLeftStr + "\"" + "\r\n";

            AnalyseReturnValueHandler<bool> handler = (returnValue, out result) =>
            {
                result = false;
                // The first reply field must be exactly "1" for success.
                if (returnValue[0].Equals("1"))
                {
                    result = true;
                }
                return result;
            };

            return this.OnExecute(handler, cmd);
        }

        /// <summary>
        /// Serializes the four parts through `ToBase64String(object)`. A null argument, or one that
        /// is not a TTask, Instrument or Result, becomes an empty string.
        /// </summary>
        public iResponse<bool> CreateTaskInstrument(Selbera.Comm.Devices.DPCEX.TTask taskHeader, Selbera.Comm.Devices.DPCEX.Instrument instrument, Selbera.Comm.Devices.DPCEX.Result asFound, Selbera.Comm.Devices.DPCEX.Result asLeft)
        {
            using (System.IO.Stream _stream = new System.IO.MemoryStream())
            {
                // The instrument is serialized through the `Instrument` branch of
                // `ToBase64String`, without the Category-based type choice used by the
                // `TaskInstrument` overload.
                string dataTTaskStr = this.ToBase64String(taskHeader);
                string dataInstrumentStr = this.ToBase64String(instrument);
                string dataAsFoundStr = this.ToBase64String(asFound);
                string dataAsLeftStr = this.ToBase64String(asLeft);

                // Fields here are separated by ", ", and a space and CRLF end the command.
                string cmd = "TASK:INSTrument:CREAte? "
                            + "\"" + taskHeader.Id + "\"" + ", "
                            + "\"" + dataTTaskStr + "\"" + ", "
                            + "\"" + dataInstrumentStr + "\"" + ", "
                            + "\"" + dataAsFoundStr + "\"" + ", "
                            + "\"" + dataAsLeftStr + "\"" + " " + "\r\n";

                AnalyseReturnValueHandler<bool> handler = (returnValue, out result) =>
                {
                    result = returnValue[0].Equals("1");
                    return result;
                };

                return this.OnExecute(handler, cmd);
            }

            
        }
        /// <summary>
        /// 获取计算统计计算
        /// </summary>
        public Selbera.Comm.Devices.DPCEX.TaskCalculate GetTaskCalculate(Selbera.Comm.Devices.DPCEX.Result result)
        {
            try
            {
                // The four statistics are signed extremes. Each one keeps whichever value has the
                // largest magnitude seen so far, sign included, so errors 0.2, -0.5 and 0.3 give
                // -0.5. Assigning fields on `default(...)` requires `TaskCalculate` to be a value
                // type, whose fields start at zero.
                Selbera.Comm.Devices.DPCEX.TaskCalculate taskRes = default(Selbera.Comm.Devices.DPCEX.TaskCalculate);

                // Loop count comes from `runInfo.loopNum`, not from `Datas.Count`, so `Datas` must
                // have at least that many entries.
                for (int index_Loop = 0; index_Loop < result.runInfo.loopNum; index_Loop++)
                {
                    var loop = result.Datas[index_Loop];
                    for (int i = 0; i < loop.Ups.Count; i++)
                    {
                        // MaxError compares Output minus Input over every up point, then every
                        // down point, of every loop.
                        float error = loop.Ups[i].Output - loop.Ups[i].Input;
                        taskRes.MaxError = Math.Abs(error) > Math.Abs(taskRes.MaxError) ? error : taskRes.MaxError;
                    }

                    for (int i = 0; i < loop.Downs.Count; i++)
                    {
                        float hy = loop.Downs[i].Output - loop.Downs[i].Input;
                        taskRes.MaxError = (Math.Abs(hy) > Math.Abs(taskRes.MaxError)) ? hy : taskRes.MaxError;
                    }
                }

                //回程误差
                for (int index_Loop = 0; index_Loop < result.runInfo.loopNum; index_Loop++)
                {
                    var loop = result.Datas[index_Loop];
                    for (int i = 0; i < loop.Ups.Count; i++)
                    {
                        // Pairs each up point with the down point in reverse order. With 5 points,
                        // Ups[0] is paired with Downs[4] and Ups[4] with Downs[0]. Downs must
                        // therefore be at least as long as Ups.
                        float error = loop.Ups[i].Input - loop.Downs[loop.Ups.Count - i - 1].Input;
                        taskRes.MaxHysteresis = Math.Abs(error) > Math.Abs(taskRes.MaxHysteresis) ? error : taskRes.MaxHysteresis;
                    }
                }

                //初值误差
                for (int index_Loop = 0; index_Loop < result.runInfo.loopNum; index_Loop++)
                {
                    var ProcessPoint = result.Datas[index_Loop];
                    // ZeroError compares the first up input with `Downs[Ups.Count - 1]`, which is
                    // the last down point when both lists have the same length.
                    float error = ProcessPoint.Ups[0].Input - ProcessPoint.Downs[ProcessPoint.Ups.Count - 1].Input;
                    taskRes.ZeroError = Math.Abs(error) > Math.Abs(taskRes.ZeroError) ? error : taskRes.ZeroError;
                }

                //满度误差
                for (int index_Loop = 0; index_Loop < result.runInfo.loopNum; index_Loop++)
                {
                    var ProcessPoint = result.Datas[index_Loop];
                    // FullError is the span of the up inputs, last minus first. For example,
                    // inputs from 0 to 100 give 100, and the largest span across loops is kept.
                    float span = ProcessPoint.Ups[ProcessPoint.Ups.Count - 1].Input - ProcessPoint.Ups[0].Input;
                    taskRes.FullError = Math.Abs(span) > Math.Abs(taskRes.FullError) ? span : taskRes.FullError;
                }

                return taskRes;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// GBase64转换为object类型
        /// </summary>
        private T GetDeserializeObject<T>(string base64String)
        {
            // Quotes are stripped and the Base64 text decoded. The bytes are deserialized with
            // protobuf into the exact type T, and the object is cast back to T.
            byte[] sb = Convert.FromBase64String(base64String.Replace("\"", "").ToString());
            System.IO.Stream _stream = new System.IO.MemoryStream(sb);
            if (typeof(T).Equals(typeof(TTask)))
            {
                var obj = ProtoBuf.Serializer.Deserialize(typeof(TTask), _stream) as TTask;
                return (T)Convert.ChangeType(obj, typeof(T));
            }
            else if (typeof(T).Equals(typeof(PressureInstrument)))
            {
                var obj = ProtoBuf.Serializer.Deserialize(typeof(PressureInstrument), _stream) as PressureInstrument;
                return (T)Convert.ChangeType(obj, typeof(T));
            }
            else if (typeof(T).Equals(typeof(TempInstrument)))
            {
                var obj = ProtoBuf.Serializer.Deserialize(typeof(TempInstrument), _stream) as TempInstrument;
                return (T)Convert.ChangeType(obj, typeof(T));
            }
            else if (typeof(T).Equals(typeof(LoopInstrument)))
            {
                var obj = ProtoBuf.Serializer.Deserialize(typeof(LoopInstrument), _stream) as LoopInstrument;
                return (T)Convert.ChangeType(obj, typeof(T));
            }
            else if (typeof(T).Equals(typeof(FlowInstrument)))
            {
                var obj = ProtoBuf.Serializer.Deserialize(typeof(FlowInstrument), _stream) as FlowInstrument;
                return (T)Convert.ChangeType(obj, typeof(T));
            }
            else if (typeof(T).Equals(typeof(Instrument)))
            {
                var obj = ProtoBuf.Serializer.Deserialize(typeof(Instrument), _stream) as Instrument;
                return (T)Convert.ChangeType(obj, typeof(T));
            }
            else if (typeof(T).Equals(typeof(Result)))
            {
                var obj = ProtoBuf.Serializer.Deserialize(typeof(Result), _stream) as Result;
                return (T)Convert.ChangeType(obj, typeof(T));
            }
            else
            {
                // For any T outside the seven listed types, nothing is deserialized and
                // `default(T)` is returned, which is null for a class.
                return default(T);
            }
        }

        /// <summary>
        /// object转换为Base64
        /// guid转换可为空，需上传时传值确保惟一性
        /// </summary>
        private string ToBase64String(object objType, string guid = "")
        {
            // Dispatch goes by runtime type in the order TTask, Instrument, Result. Any other
            // object, or null, returns an empty string before any bytes are read.
            using (System.IO.Stream _stream = new System.IO.MemoryStream())
            {
                if (objType is TTask)
                {
                    ProtoBuf.Serializer.Serialize(_stream, (objType as TTask));
                }
                else if (objType is Instrument)
                {
                    ProtoBuf.Serializer.Serialize(_stream, (objType as Instrument));
                }
                else if (objType is Result)
                {
                    ProtoBuf.Serializer.Serialize(_stream, (objType as Result));
                }
                else
                    return string.Empty;

                // Rewinds and copies the whole serialized stream so the Base64 text covers every
                // written byte.
                byte[] sb = new byte[_stream.Length];
                _stream.Seek(0, System.IO.SeekOrigin.Begin);
                _stream.Read(sb, 0, sb.Length);
                return Convert.ToBase64String(sb);
            }
        }

        /// <summary>
        /// Decodes the Base64 input and deserializes it as the class chosen by the runtime type of
        /// `objType`, which is used only for that test. The object is then serialized again and
        /// re-encoded.
        /// </summary>
        private string ToBase64String(string base64string, object objType, string guid = "")
        {
            byte[] sb = Convert.FromBase64String(base64string.Replace("\"", "").ToString());
            System.IO.Stream _stream = new System.IO.MemoryStream(sb);
            object _object = new object();
            using (System.IO.Stream _stream1 = new System.IO.MemoryStream())
            {
                if (objType is TTask)
                {
                    _object = ProtoBuf.Serializer.Deserialize(typeof(TTask), _stream) as TTask;
                    (_object as TTask).Id = guid.ToString().Replace("-", "");
                    ProtoBuf.Serializer.Serialize(_stream1, _object as TTask);
                }
                else if (objType is Instrument)
                {
                    _object = ProtoBuf.Serializer.Deserialize(typeof(Instrument), _stream) as Instrument;
                    ProtoBuf.Serializer.Serialize(_stream1, (_object as Instrument));
                }
                else if (objType is Result)
                {
                    _object = ProtoBuf.Serializer.Deserialize(typeof(Result), _stream) as Result;
                    ProtoBuf.Serializer.Serialize(_stream1, (_object as Result));
                }
                else
                    return string.Empty;

                byte[] sb1 = new byte[_stream1.Length];
                _stream1.Seek(0, System.IO.SeekOrigin.Begin);
                _stream1.Read(sb1, 0, sb1.Length);
                return Convert.ToBase64String(sb1);
            }
        }
        #endregion

        #region 产品自检信息
        private iResponse<List<string>> GetInstrumentBase64(TaskStruct task)
        {

            // Requests the stored record for a task by its Guid, quoted.
            string cmd = string.Format("TASK:INSTrument? \"{0}\" ", task.Guid);

            AnalyseReturnValueHandler<List<string>> handler = (returnValue, out result) =>
            {
                result = new List<string>();
                // More than three fields are required. The first four are returned as
                // quote-stripped Base64 strings, in the order header, instrument, AsFound, AsLeft,
                // and are not decoded here.
                var rets = returnValue[0].Split(',');
                if (rets.Length > 3)
                {
                    string taskBase64 = rets[0].Replace("\"", "").ToString();
                    string instrumentBase64 = rets[1].Replace("\"", "").ToString();
                    string afResultBase64 = rets[2].Replace("\"", "").ToString();
                    string alResultBase64 = rets[3].Replace("\"", "").ToString();
                    result.Add(taskBase64);
                    result.Add(instrumentBase64);
                    result.Add(afResultBase64);
                    result.Add(alResultBase64);

                    return true;
                }
                else
                {
                    result = new List<string>();
                    return false;
                }

            };

            return this.OnExecute(handler, cmd);
        }
        #endregion
        #region 返回值处理
        /// <summary>
        /// The prefix is uppercased before the substring test, so any casing of "DPC-EX" matches.
        /// The device category must also be Documentor.
        /// </summary>
        public bool isDPCEXDoc(string versionPrefix, CategoryEnum model)
        {
            if (versionPrefix.ToUpper().Contains("DPC-EX") && model == CategoryEnum.Documentor)
            {
                return true;
            }
            else
                return false;
        }



        /// <summary>
        /// Matching is exact and case-sensitive, so "ma" or " mA" maps to `ChannelType.Unknown`.
        /// </summary>
        private ChannelType GetChannelType(string returnValue)
        {
            switch (returnValue)
            {
                case "mA":
                    return ChannelType.mA;
                case "V":
                    return ChannelType.V;
                case "Hz":
                    return ChannelType.Hz;
                case "Pulse":
                    return ChannelType.Pulse;
                case "TC":
                    return ChannelType.TC;
                case "RTD":
                    return ChannelType.RTD;
                case "EPMA":
                    return ChannelType.EPMA;
                case "EPMB":
                    return ChannelType.EPMB;
                case "DPM":
                    return ChannelType.DPM;
                default:
                    return ChannelType.Unknown;
            }
        }

        /// <summary>
        /// Only "1" and "0" are recognized; any other text, including null, gives `UnKnown`.
        /// </summary>
        [Obsolete]
        private OpenCloseState ConverterSwitchStatus(string param)
        {
            switch (param)
            {
                case "1":
                    return OpenCloseState.Open;
                case "0":
                    return OpenCloseState.Close;
                default:
                    return OpenCloseState.UnKnown;
            }
        }

        /// <summary>
        /// An empty or null parameter maps to `TCSensorTypes.U`. Otherwise the number is cast
        /// straight to the enum, and a value outside its named members still casts to an unnamed
        /// value.
        /// </summary>
        private TCSensorTypes ConverterTCSensorType(string param)
        {
            if (string.IsNullOrEmpty(param))
            {
                return TCSensorTypes.U;
            }
            return (TCSensorTypes)DataConverter.ICStringToInt32(param);
        }

        #endregion

    }
}
