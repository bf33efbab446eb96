/*
 * Turns typed calls for a DPC-EX pressure controller into text commands of the form "PRESsure:..."
 * and returns the replies as typed results. The constructors only pass transport details (TCP
 * address and port, USB VID/PID/location, serial port settings, a settings object or an existing
 * client) to DPCEXBase, which owns the link. Queries pass a command and, where needed, a parsing
 * delegate to the inherited OnExecute. Setters build the command text and hand it to
 * OnExecuteCheckError. The module range query runs its own retry loop using the inherited
 * RetryCount and RetryTimeSpan and keeps every attempt's raw result in the response.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPCEX;
using Selbera.Domain;
using Selbera.Domain.DataProcessing;
using Selbera.Domain.Electricity;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    /// <summary>
    ///     DPC-EX产品接口类
    /// </summary>
    [Serializable]
    public class DPCEXDevice : DPCEXBase
    {
        #region 构造函数
        
        /// <summary>
        ///     网络TCP构造函数
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口号</param>
        /// <param name="isConnectionOriented">是否是面向连接的</param>
        public DPCEXDevice(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented)
        {
        }

        /// <summary>
        ///     网络TCP构造函数
        /// </summary>
        /// <param name="ipAddress">IP地址</param>
        /// <param name="port">端口号</param>
        public DPCEXDevice(IPAddress ipAddress, int port) : base(ipAddress, port)
        {
        }

        /// <summary>
        ///     USB构造函数，自动匹配VID、PID以及端口号
        /// </summary>
        /// <param name="vid">VID</param>
        /// <param name="pid">PID</param>
        /// <param name="location">USB端口信息</param>
        public DPCEXDevice(ushort vid, ushort pid, string location) : base(vid, pid, location)
        {
        }

        /// <summary>
        ///     串口构造函数
        /// </summary>
        /// <param name="serialPortName">串口信息</param>
        /// <param name="baudrate">波特率</param>
        /// <param name="databits">数据位</param>
        /// <param name="stopBits">停止位</param>
        /// <param name="parity">校验</param>
        public DPCEXDevice(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity)
            : base(serialPortName, baudrate, databits, stopBits, parity)
        {
        }

        /// <summary>
        ///     串口构造函数
        /// </summary>
        /// <param name="serialPortName">串口信息</param>
        public DPCEXDevice(String serialPortName) : base(serialPortName)
        {
        }

        /// <summary>
        /// 通信配置构造函数
        /// <remarks>根据通信配置信息，建立DPCEX设备对象</remarks>
        /// </summary>
        /// <param name="settings">通信配置信息</param>
        public DPCEXDevice(CommSettings settings) : base(settings)
        {
        }

        /// <summary>
        /// 通信实例构造函数
        /// <remarks>根据通信实例，建立DPCEX设备对象</remarks>
        /// </summary>
        /// <param name="commInstance">通信实例（拥有通信方法的对象）</param>
        public DPCEXDevice(ICommClient commInstance) : base(commInstance)
        {
        }
        #endregion


        #region 测试

        public iResponse<String> GetControlPressureModel()
        {
            String command = "";
            return OnExecute(command);
        }
        public iResponse SetControlPressureModel(PressureSwitchTripType tripType)
        {
            String command = "";
            iResult result = Execute(new iPolicy(100, 10, 1), command);
            return new iResponse(new List<iResult> { result });
        }
        /// <summary>设置/查询DP-CE电气控制器的控制模式，VENT，MEASURE，CONTROL</summary>
        /// <returns>DPC-EX电气控制器的控制模式</returns>
        /// ===========================================
        /// 
        /// <remarks>
        /// PRESsure:MODE {VENT|EXHaust|CONTrol|MEASure}
        /// PRESsure:MODE?
        /// </remarks>
        public iResponse<DevicePressureControlMode> GetPressureControlMode()
        {
            String command = "PRESsure:MODE?";
            // The delegate reads only the first reply element and upper-cases it, so "control" and
            // "CONTROL" both match. Only the four full words are recognised; any other text,
            // including a shortened form, sets UnKnown and returns false.
            return OnExecute<DevicePressureControlMode>((string[] returnValue, out DevicePressureControlMode result) =>
                    {
                        String info = returnValue[0].ToUpper();
                        if (info.Equals("CONTROL"))
                        {
                            result = DevicePressureControlMode.CONTROL;
                            return true;
                        }
                        if (info.Equals("VENT"))
                        {
                            result = DevicePressureControlMode.VENT;
                            return true;
                        }
                        if (info.Equals("MEASURE"))
                        {
                            result = DevicePressureControlMode.MEASURE;
                            return true;
                        }
                        if (info.Equals("EXHAUST"))
                        {
                            result = DevicePressureControlMode.EXHAUST;
                            return true;
                        }
                        // Reached only when no known word matched, so the caller gets UnKnown and
                        // a failed parse.
                        result = DevicePressureControlMode.UnKnown;
                        return false;
                    },
                command);
        }
        /// <summary>设置/查询DP-CE电气控制器的控制模式，VENT，MEASURE，CONTROL</summary>
        /// <returns>DPC-EX电气控制器的控制模式</returns>
        /// ===========================================
        /// 
        /// <remarks>
        /// PRESsure:MODE {VENT|EXHaust|CONTrol|MEASure}
        /// PRESsure:MODE?
        /// </remarks>
        public iResponse SetPressureControlMode(DevicePressureControlMode mode)
        {
            // Maps the enum to the full keyword the device expects; the mapping mirrors the one
            // GetPressureControlMode parses back.
            String cmdValue=String.Empty;
            if (mode == DevicePressureControlMode.MEASURE)
            {
                cmdValue = "MEASURE";
            }
            else if (mode == DevicePressureControlMode.CONTROL)
            {
                cmdValue = "CONTROL";
            }
            else if (mode == DevicePressureControlMode.VENT)
            {
                cmdValue = "VENT";
            }
            else if (mode == DevicePressureControlMode.EXHAUST)
            {
                cmdValue = "EXHAUST";
            }
            else
            {
                // Any other mode value, such as UnKnown, sends nothing and returns an empty result
                // list carrying Fault4000.
                return new iResponse(new List<iResult>(), iErrorCode.Fault4000);
            }
            // With mode CONTROL this produces "PRESsure:MODE CONTROL".
            String command = "PRESsure:MODE " + cmdValue;
            return OnExecuteCheckError(command);
        }
        /// <summary>设置/查询DP-CE压力模块信息</summary>
        /// <returns>DPL压力模块芯片存储信息</returns>
        /// ====================================
        /// 
        /// <remarks>
        /// PRESsure:MODule{Index}:INFO?
        /// e.g: :PRES:MOD1:INF?
        /// </remarks>
        public iResponse<String> GetControlPressureModelInfo(PressureModel mode)
        {
            // The enum is cast to int to give the module index, so an enum value of 1 yields
            // "PRESsure:MODule1:INFO?". The raw reply text is returned without parsing.
            String command = String.Format("PRESsure:MODule{0}:INFO?", (int)mode);
            return OnExecute(command);
        }
        /// <summary>设置/查询电气控制器压力模块的范围</summary>
        /// <returns>压力模块的最大最小值，及单位</returns>
        /// =======================================
        /// 
        /// <remarks>
        /// PRESsure:MODule{Index}:RANGe?
        /// e.g: :PRES:MOD1:RANG?
        /// </remarks>
        public iResponse<PressureRange> GetControlPressureModelRange(PressureModel mode)
        {
            // Collects the raw result of every attempt, so a failed call still reports all
            // exchanges made.
            List<iResult> resultList = new List<iResult>();

            // Overwritten by AnalyseResult or the parse checks on each attempt; whatever the last
            // attempt left is what a failed call returns.
            iErrorCode errorCode = new iErrorCode();
            int modeIco = (int)mode;
            String command = String.Format("PRESsure:MODule{0}:RANGe?", modeIco);
            // Runs RetryCount + 1 times because index goes from 0 up to and including RetryCount;
            // with RetryCount 2 there are three attempts.
            for (int index = 0; index <= RetryCount; index++)
            {
                iResult result = Execute(command);
                resultList.Add(result);
                String info = String.Empty;
                // Continues to parsing only when the reply was accepted; otherwise errorCode
                // already holds the reason and the loop moves on to a retry.
                if (AnalyseResult(out info, out errorCode, result))
                {
                    double high = Double.NaN;
                    double low = Double.NaN;
                    // The pattern finds numbers with optional leading minus signs and a decimal
                    // point; the first match is taken as the low limit and the second as the high
                    // limit.
                    Regex rex = new Regex(@"-*\d*\.*\d+");
                    MatchCollection mc = rex.Matches(info);
                    Regex rich = new Regex(@"\(.*?\)");
                    // The unit is what remains after removing the first parenthesised group and
                    // all spaces. For a reply such as "(-14.5, 100) PSI", mc gives "-14.5" and
                    // "100" and unit becomes "PSI".
                    String unit = info.Replace(rich.Match(info).ToString(), "").Replace(" ", "");
                    // Fewer than two numbers cannot form a range, so this attempt fails with
                    // Fault2001 and the loop retries.
                    if (mc.Count < 2)
                    {
                        errorCode = iErrorCode.Fault2001;
                    }
                    else if (iAnalyzer.ICStringToDouble(mc[0].Value, out low)
                             && iAnalyzer.ICStringToDouble(mc[1].Value, out high))
                    {
                        // Returns on the first attempt that parses, so no further retries or
                        // sleeps happen.
                        return new iResponse<PressureRange>(resultList, new PressureRange(low, high, PressureUnit.Parse(unit)));
                    }
                    else
                    {
                        // Two numbers were found but at least one failed conversion, so this
                        // attempt fails with Fault3001.
                        errorCode = iErrorCode.Fault3001;
                    }
                }
                // Sleeps only between attempts, never after the last one, so a final failure
                // returns without waiting.
                if (index < RetryCount)
                {
                    Thread.Sleep(RetryTimeSpan);
                }
            }
            // Reached only when every attempt failed; the response carries all results and the
            // last error code.
            return new iResponse<PressureRange>(resultList, errorCode);
        }
        /// <summary>设置压力模块的压力显示类型,PSIA,PSIG,PSIS,大气压等</summary>
        /// <returns>执行结果信息</returns>
        /// ====================
        /// 
        /// <remarks>
        /// PRESsure:MODule{Index}:PTYPe {PSIA|PSIG|PSID}
        /// e.g: :PRESsure:MODule1:PTYPe PSIA
        /// </remarks>
        public iResponse SetPressureModelPressureType(PressureModel mode, PressureType type)
        {
            // The PressureType enum name is written as the token, so mode 1 with PSIA gives
            // "PRESsure:MODule1:PTYPe PSIA".
            String command = String.Format("PRESsure:MODule{0}:PTYPe {1}", (int)mode, type);
            return OnExecuteCheckError(command);
        }
        /// <summary>设置目标压力值，以默认包括单位数值的设置压力</summary>
        /// <param name="pressureValue">待设置的压力值</param>
        /// <returns>执行结果信息</returns>
        /// =====================
        /// 
        /// <remarks>
        ///  PRESsure:TARGet {pressureValue [, UNIT]}
        ///  e.g: :PRES:TARG 14.6959, PSIA
        /// </remarks>
        #region public iResponse SetTargetPressureValue(Double pressureValue)

        public iResponse SetTargetPressureValue(Double pressureValue)
        {
            // Sends only the number; no unit or pressure type is added. The number's text form
            // comes from DataConverter.DoubleToICString.
            String command = "PRESsure:TARGet " + DataConverter.DoubleToICString(pressureValue);
            return OnExecuteCheckError(command);
        }

        public iResponse SetTargetPressureValue(Pressure targetPressureValue)
        {
            // Splits the Pressure into its number and Unit so the unit's Value text can follow the
            // number after a comma.
            Double pressureValue = targetPressureValue.Value;
            Unit pressureUnit = targetPressureValue.Unit;
            // If the number converts to "14.6959" and the unit's Value is "PSI", the command is
            // "PRESsure:TARGet 14.6959,PSI".
            String command = "PRESsure:TARGet " + DataConverter.DoubleToICString(pressureValue) + ","
                             + pressureUnit.Value;
            return OnExecuteCheckError(command);
        }

        /// <summary>设置目标压力值，以默认包括单位数值的设置压力</summary>
        /// <param name="pressureValue">待设置的压力值</param>
        /// <param name="pressureType">压力值的类型，如PSIG</param>
        /// <returns>执行结果信息</returns>
        /// =====================
        /// 
        /// <remarks>
        ///  PRESsure:TARGet {pressureValue [, PSIG]}
        ///  e.g: :PRES:TARG 14.6959, PSIG
        /// </remarks>
        public iResponse SetTargetPressureValue(Double pressureValue, PressureType pressureType)
        {
            // Appends the PressureType enum name after a comma, giving for example
            // "PRESsure:TARGet 14.6959,PSIG".
            String command = "PRESsure:TARGet " + DataConverter.DoubleToICString(pressureValue) + "," + pressureType;
            return OnExecuteCheckError(command);
        }

        /// <summary>设置目标压力值，以默认包括单位数值的设置压力</summary>
        /// <param name="pressureValue">待设置的压力值</param>
        /// <param name="pressureUnit">压力值的类型，如PSI</param>
        /// <param name="pressureType">压力值的类型，如PSIG</param>
        /// <returns>执行结果信息</returns>
        /// =====================
        /// 
        /// <remarks>
        ///  PRESsure:TARGet {pressureValue [, PSIG]}
        ///  e.g: :PRES:TARG 14.6959, PSIG
        /// </remarks>
        public iResponse SetTargetPressureValue(Double pressureValue, Unit pressureUnit, PressureType pressureType)
        {
            // The fields go in the order value, unit, pressure type, each separated by a comma
            // with no spaces.
            String command = "PRESsure:TARGet " + DataConverter.DoubleToICString(pressureValue) + ","
                             + pressureUnit.Value + "," + pressureType;
            return OnExecuteCheckError(command);
        }
        #endregion

        #region public iResponse<iResistance> GetMeasureValue_OHMOrkOHM()
        public iResponse<Resistance> GetMeasureValue_OHMOrkOHM()
        {
            // Passes straight through to the inherited GetMeasureValue_OHM and returns its
            // response unchanged.
            return GetMeasureValue_OHM();
        }
        #endregion
        #endregion
    }
}
