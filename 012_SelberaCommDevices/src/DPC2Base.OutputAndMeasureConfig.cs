/*
 * Turns calibrator operations into text commands for the device. Each getter builds one or more
 * query strings ending in "?" and hands them to OnExecute along with a reply reader such as
 * ReadRange or HartFastReadPluseRead. Each setter formats one or more command strings and passes
 * them to OnExecuteCheckError, so the caller gets only a success or error response. Where several
 * queries are sent, they are listed in a fixed order that is paired with their reader. Setters
 * that take a config object build their commands in a fixed order, usually an enable switch before
 * its parameters. GetPressureRange_EPM and SetCalibratorOutputFrequencyConfig branch on earlier
 * responses before sending their main command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.DPC2;
using Selbera.Comm.HartProtocal;
using Selbera.Domain;
using Selbera.Domain.Common;
using Selbera.Domain.Mechanics;

namespace Selbera.Comm.Devices
{
    public partial class DPC2Base
    {
        /// <summary>
        /// 获取在线外部压力模块的压力范围
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureRange> GetPressureRange_EPM()
        {
            // pElement stays empty until a module is found online, and the checks below test for
            // emptiness to decide whether module B is asked and whether a range query is sent at
            // all.
            string pElement = string.Empty;
            // Collects the result records of the online-state queries so the failure response can
            // carry them. On success the returned response comes from OnExecute alone, and these
            // records are not included.
            List<iResult> allResults = new List<iResult>();
            iResponse<OnOFFLineState> resA = GetPM_ExtAOnlineState();
            allResults.AddRange(resA.Content);
            // Module A is chosen only when its query succeeded and it reports Online. A failed
            // query is treated the same as Offline.
            if (resA.IsCorrect && resA.Result == OnOFFLineState.Online)
                pElement = "EXTA";
            // Module B is queried only when A was not chosen. If both are online, A wins and B is
            // never asked.
            if (string.IsNullOrEmpty(pElement))
            {
                iResponse<OnOFFLineState> resB = GetPM_ExtBOnlineState();
                // B's result records are added only on this path, so the failure response holds
                // one or two sets of records depending on how far the checks went.
                allResults.AddRange(resB.Content);
                if (resB.IsCorrect && resB.Result == OnOFFLineState.Online)
                    pElement = "EXTB";
            }
            if (!string.IsNullOrEmpty(pElement))
            {
                // The range argument is fixed at 0 here. With module A online the command text is
                // "PRESure:RANGe? EXTA,0".
                string cmd = string.Concat("PRESure:RANGe? ", pElement, ",0");
                return OnExecute<PressureRange>(ReadRange, cmd);
            }
            // Reached when neither module is online or both queries failed: the response carries
            // Fault0000, PressureRange.Empty and the gathered records.
            return new iResponse<PressureRange>(allResults, iErrorCode.Fault0000, PressureRange.Empty);
        }
        /// <summary>
        /// 套自动调零
        /// </summary>
        /// <returns></returns>
        public iResponse SetCalibrationMeasureZero()
        {
            // Bare command with no parameters; the response only tells whether the device reported
            // an error.
            string cmd = "CALibrator:MEASure:ZERO";
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 单点校准
        /// </summary>
        /// <returns></returns>
        public iResponse SetCalibrationMeasureCZERo()
        {
            // Same shape as SetCalibrationMeasureZero, with CZERo in place of ZERO.
            string cmd = "CALibrator:MEASure:CZERo";
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 读取滤波配置
        /// </summary>
        /// <returns></returns>
        public iResponse<FilterConfig> GetCalibrationMeasureFilter()
        {
            // The enable state is queried first and the filter parameters second.
            // ReadTriggerFilter combines both replies into one FilterConfig.
            string cmd = "CALibrator:MEASure:FILTer:ENABle?";
            string cmd1 = "CALibrator:MEASure:FILTer?";
            return OnExecute<FilterConfig>(ReadTriggerFilter, cmd, cmd1);
        }
        /// <summary>
        /// 滤波器设置
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public iResponse SetCalibrationMeasureFilter(FilterConfig config)
        {
            // The device takes the enable flag as 1 or 0, not as true or false text.
            int enable = config.Enable ? 1 : 0;
            List<string> cmds = new List<string>();
            // The enable command is always first and always sent, so turning the filter off goes
            // out even when no mode command follows.
            cmds.Add(string.Format("CALibrator:MEASure:FILTer:ENABle {0}", enable));
            switch (config.FilterMode)
            {
                case FilterMode.FIRST_ORDER:
                    // First-order mode sends the mode as its int value and then one coefficient.
                    // For example, a coefficient of 0.2 gives "CALibrator:MEASure:FILTer m,0.2",
                    // where m is (int)FilterMode.FIRST_ORDER.
                    cmds.Add(string.Format("CALibrator:MEASure:FILTer {0},{1}", (int)config.FilterMode, config.FirstFilterCoefficient)); break;
                case FilterMode.AVERAGE:
                    // Averaging mode sends the mode value, then the sample count, then the
                    // extremum count, in that positional order.
                    cmds.Add(string.Format("CALibrator:MEASure:FILTer {0},{1},{2}", (int)config.FilterMode,
                        config.SampleQuantity, config.ExtremumQuantity)); break;
                // Any other mode adds no parameter command, so only the enable switch is sent.
                default: break;
            }
            // All commands are passed in one call, in the order they were added.
            return OnExecuteCheckError(cmds.ToArray());
        }
        /// <summary>
        /// 读取标度变换配置
        /// </summary>
        /// <returns></returns>
        public iResponse<ScaleConfig> GetCalibrationMeasureScale()
        {
            // Same two-part pattern as the filter read: the enable query first, then the scale
            // parameter query, joined by ReadTransSetting into a ScaleConfig.
            string cmd = "CALibrator:MEASure:SCALe:ENABle?";
            string cmd1 = "CALibrator:MEASure:SCALe?";
            return OnExecute<ScaleConfig>(ReadTransSetting, cmd, cmd1);
        }
        /// <summary>
        /// 标度变换设置
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public iResponse SetCalibrationMeasureScale(ScaleConfig config)
        {
            int enable = config.Enable ? 1 : 0;
            string cmd = string.Format("CALibrator:MEASure:SCALe:ENABle {0}", enable);
            // Seven positional fields: transfer function as int, input low, input high, output
            // low, output high, output unit, decimal digits. The numbers are formatted by
            // string.Format using the current culture. The output unit goes through its own
            // ToString.
            string cmd1 = string.Format("CALibrator:MEASure:SCALe {0},{1},{2},{3},{4},{5},{6}", (int)config.TransferFunction,
                config.InputDown, config.InputUpper, config.OutputDown, config.OutputUpper, config.OutputUnit, config.DecimalDigits);
            // The enable command is sent before the parameters, in a single call.
            return OnExecuteCheckError(cmd, cmd1);
        }
        /// <summary>
        /// 获取所有压力通道的测量值
        /// </summary>
        /// <returns></returns>
        public iResponse<MeasureStruct> GetAllCalibratorMeasureValue_P()
        {
            // The query carries the argument 0, and ReadMeasureValue turns the reply into a
            // MeasureStruct.
            string cmd = "CALibrator:MEASure:VALUE? 0";
            return OnExecute<MeasureStruct>(ReadMeasureValue, cmd);
        }
        /// <summary>
        /// 设置P校准通道的标度变换使能状态
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public iResponse SetMeasureScaleStatus_P(bool status)
        {
            int iStatus = status ? 1 : 0;
            // Differs from SetMeasureScaleStatus only by the EM node in the command path.
            string cmd = string.Format("CALibrator:MEASure:EM:SCALe:ENABle {0}", iStatus);
            return OnExecuteCheckError(cmd);
            
        }
        /// <summary>
        /// 设置校准器输出频率配置带阻抗
        /// </summary>
        /// <param name="value"></param>
        /// <param name="waveShape"></param>
        /// <param name="ZKB"></param>
        /// <returns></returns>
        public iResponse SetCalibratorOutputFrequencyConfig50(double value, WaveShape waveShape, double ZKB = 50)
        {
            // ZKB defaults to 50 and is sent as the third field. Because string.Format renders an
            // enum by member name, waveShape goes out as its name, not a number. The text starts
            // with a space, like the commands in SetCalibratorOutputFrequencyConfig.
            string cmd = string.Format(" CALibrator:OUTPut:Hzconfig {0},{1},{2}", value, waveShape, ZKB);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 设置校准器模块通道类型
        /// </summary>
        /// <param name="channelType"></param>
        /// <returns></returns>
        public iResponse SetCalibratorMeasureFunction_P(MeasureChannelType channelType)
        {
            // channelType is sent as its enum member name, not as a number.
            string cmd = string.Format("CALibrator:MEASure:EM:FUNCtion {0}", channelType);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 设置U校准通道的标度变换使能状态
        /// </summary>
        /// <param name="status"></param>
        /// <returns></returns>
        public iResponse SetMeasureScaleStatus(bool status)
        {
            int iStatus = status ? 1 : 0;
            // Same text SetCalibrationMeasureScale sends as its first step, but here the scale
            // parameters are left untouched.
            string cmd = string.Format("CALibrator:MEASure:SCALe:ENABle {0}", iStatus);
            return OnExecuteCheckError(cmd);

        }
        /// <summary>
        /// 获取校准器MinMax使能状态
        /// </summary>
        /// <returns></returns>
        public iResponse<bool?> GetCalibrationMeasureMinMaxEnable()
        {
            string cmd = "CALibrator:MEASure:MINMax:ENABle?";
            // The reply is parsed by ReadAlarmStatus into a nullable bool.
            return OnExecute<bool?>(ReadAlarmStatus, cmd);
        }
        /// <summary>
        /// 设置校准器MinMax使能状态
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        public iResponse SetCalibrationMeasureMinMaxEnable(bool enable)
        {
            int iEnable = enable ? 1 : 0;
            // Like the other enable setters, true becomes 1 and false becomes 0.
            string cmd = string.Format("CALibrator:MEASure:MINMax:ENABle {0}", iEnable);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取压力
        /// </summary>
        /// <param name="channelType"></param>
        /// <returns></returns>
        public iResponse<Pressure> GetPressure(MeasureChannelType channelType)
        {
            // Starts at 1, so any channel type other than the four checked below is queried as if
            // it were PM_ExtA.
            int mtype = 1;
            if (channelType == MeasureChannelType.PM_ExtA)
                mtype = 1;
            else if (channelType == MeasureChannelType.PM_ExtB)
                mtype = 2;
            else if (channelType == MeasureChannelType.PM_Diff)
                mtype = 3;
            else if (channelType == MeasureChannelType.PM_ATM)
                mtype = 4;
            // For example, PM_Diff gives "PRESure? 3" and PM_ATM gives "PRESure? 4". The reply is
            // read by ReadTriggerOutPressure.
            string cmd = string.Format("PRESure? {0}", mtype);
            return OnExecute<Pressure>(ReadTriggerOutPressure, cmd);
        }
        /// <summary>
        /// 获取压力范围
        /// </summary>
        /// <param name="pressureType"></param>
        /// <param name="rangeType"></param>
        /// <returns></returns>
        public iResponse<PressureRange> GetPressureRange(PressureModelType pressureType, RangeType rangeType)
        {
            // Starts as EXTA, so every pressure type other than Ext_B queries module A.
            string cmd = "EXTA";
            if (pressureType == PressureModelType.Ext_A)
            {
                cmd = "EXTA";
            }
            else if (pressureType == PressureModelType.Ext_B)
            {
                cmd = "EXTB";
            }
            // rangeType is sent by its int value. For example, Ext_B with a range type whose value
            // is 1 gives "PRESsure:RANGe? EXTB,1".
            cmd = string.Format("PRESsure:RANGe? {0},{1}", cmd, (int)rangeType);
            // The reply is parsed by ReadPressureRangeByUnit, not by ReadRange as in
            // GetPressureRange_EPM.
            return OnExecute<PressureRange>(ReadPressureRangeByUnit, cmd);
        }
        /// <summary>
        /// 获取校准器的输出值
        /// </summary>
        /// <returns></returns>
        public iResponse<MeasureStruct> GetCalibratorOutputValue()
        {
            // Same reader as GetOutputValue, but the query takes no channel argument.
            string cmd = "CALibrator:OUTPut:VALUE?";
            return OnExecute<MeasureStruct>(ReadSourceSetting, cmd);
        }
        /// <summary>
        /// 获取校准器的热电偶设置信息
        /// </summary>
        /// <returns></returns>
        public iResponse<TCFullInfo> GetCalibratorTCOutputInfo()
        {
            // Three queries in this order: thermocouple configuration, current output value,
            // output function. HartFastReadTemperatureRead combines them into one TCFullInfo.
            string cmd = "CALibrator:OUTPut:TCConfig?";
            string cmd1 = "CALibrator:OUTPut:VALUE?";
            string cmd2 = "CALibrator:OUTPut:FUNCtion?";
            return OnExecute<TCFullInfo>(HartFastReadTemperatureRead, cmd, cmd1, cmd2);
        }
        /// <summary>
        /// 获取校准器的热电阻设置信息
        /// </summary>
        /// <returns></returns>
        public iResponse<RTDFullInfo> GetCalibratorRTDOutputInfo()
        {
            // Two queries, RTD configuration then output value. Unlike the thermocouple version,
            // the output function is not queried.
            string cmd = "CALibrator:OUTPut:RTDConfig?";
            string cmd1 = "CALibrator:OUTPut:VALUE?";
            return OnExecute<RTDFullInfo>(HartFastReadInternalTemperatureRead, cmd, cmd1);
        }
        /// <summary>
        /// 设置校准器输出值
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public iResponse SetCalibratorOutputValue(double target)
        {
            // target is formatted by string.Format with the current culture and sent as the only
            // argument.
            string cmd = string.Format("CALibrator:OUTPut:VALUE {0}", target);
            return OnExecuteCheckError(cmd);
        }

        /// <summary>
        /// This overload uses a DIAGnostic command path, not CALibrator:OUTPut. Only target.Value
        /// is sent; the unit carried by target is not. isRaw becomes 1 or 0, so 4.0 with isRaw true
        /// gives "DIAGnostic:CALIbrator:LOWEr:VALUe 4,1".
        /// </summary>
        public iResponse SetCalibratorOutputValue(ValueAndUnit target,bool isRaw)
        {
            string cmd = string.Format("DIAGnostic:CALIbrator:LOWEr:VALUe {0},{1}", target.Value, isRaw ? 1 : 0);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 读取校准器输出功能
        /// </summary>
        /// <returns></returns>
        public iResponse<SourceChannelType> GetCalibratorOutputFuction()
        {
            string cmd = "CALibrator:OUTPut:FUNCtion?";
            // HartFastReadSourceChannelRead turns the reply into a SourceChannelType.
            return OnExecute<SourceChannelType>(HartFastReadSourceChannelRead, cmd);
        }
        /// <summary>
        /// 设置校准器输出功能
        /// </summary>
        /// <param name="channelType"></param>
        /// <returns></returns>
        public iResponse SetCalibratorOutputFunction(SourceChannelType channelType)
        {
            // The enum member name is sent as text, so renaming a SourceChannelType member changes
            // the command that goes out.
            string cmd = string.Format("CALibrator:OUTPut:FUNCtion {0}", channelType.ToString());
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 设置校准器输出热电偶功能
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public iResponse SetCalibratorTCOutputFunction(TCConfig config)
        {
            List<string> cmds = new List<string>();
            // The function switch to TS_TC is always added first, before any configuration.
            cmds.Add("CALibrator:OUTPut:FUNCtion TS_TC");
            // With a null config, only the function switch is sent.
            if (config != null)
            {
                // Five fields: sensor type as text, unit Value, resolution, CJC type as int, CJC
                // value. Unlike SetCalibratorOutputTCConfig, no wire type is appended.
                cmds.Add(string.Format("CALibrator:OUTPut:TCCOnfig {0},{1},{2},{3},{4}", config.TCSensorType, config.TCUnit.Value,
                    config.Resolution, (int)config.CJCType, config.CJCValue));
            }
            return OnExecuteCheckError(cmds.ToArray());
        }
        /// <summary>
        /// 设置校准器输出热电阻功能
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public iResponse SetCalibratorRTDOutputFunction(RTDConfig config)
        {
            List<string> cmds = new List<string>();
            // Same pattern as the thermocouple setter, switching to TS_RTD first and sending only
            // the switch when config is null.
            cmds.Add("CALibrator:OUTPut:FUNCtion TS_RTD");
            if (config != null)
            {
                // The sensor type is sent as the result of its Converter() call, not its name.
                // Four fields follow, with wire type last as an int.
                cmds.Add(string.Format("CALibrator:OUTPut:RTDConfig {0},{1},{2},{3}", config.RTDSensorType.Converter(), config.RTDUnit.Value,
                    config.Resolution,(int)config.WireType));
            }
            return OnExecuteCheckError(cmds.ToArray());
        }
        /// <summary>
        /// 获取校准器输出量程
        /// </summary>
        /// <returns></returns>
        public iResponse<PhysicalQuantityRange> GetCalibratorOutputRange()
        {
            string cmd = "CALibrator:OUTPut:RANGe?";
            // HartFastReadTemperatureRangeRead turns the reply into a PhysicalQuantityRange.
            return OnExecute<PhysicalQuantityRange>(HartFastReadTemperatureRangeRead, cmd);
        }
        /// <summary>
        /// 获取TC输出配置
        /// </summary>
        /// <returns></returns>
        public iResponse<TCConfig> GetCalibratorOutputTCConfig()
        {
            string cmd = "CALibrator:OUTPut:TCConfig?";
            // HartFastReadTmeasurerAllInfoRead turns the reply into a TCConfig.
            return OnExecute<TCConfig>(HartFastReadTmeasurerAllInfoRead, cmd);
        }
        /// <summary>
        /// 设置校准器模块TC选项
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public iResponse SetCalibratorOutputTCConfig(TCConfig config)
        {
            // Six fields: the same five as in SetCalibratorTCOutputFunction, plus wire type as an
            // int at the end. It does not switch the output function.
            string cmd = string.Format("CALibrator:OUTPut:TCCOnfig {0},{1},{2},{3},{4},{5}", config.TCSensorType.ToString(),
                config.TCUnit.Value, config.Resolution, (int)config.CJCType, config.CJCValue,(int)config.WireType);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取RTD输出配置
        /// </summary>
        /// <returns></returns>
        public iResponse<RTDConfig> GetCalibratorOutputRTDConfig()
        {
            string cmd = "CALibrator:OUTPut:RTDConfig?";
            // HartFastReadRTDConfigRead turns the reply into an RTDConfig.
            return OnExecute<RTDConfig>(HartFastReadRTDConfigRead, cmd);
        }
        /// <summary>
        /// 设置校准器模块RTD选项
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public iResponse SetCalibratorOutputRTDConfig(RTDConfig config)
        {
            // Same four fields in the same order as SetCalibratorRTDOutputFunction, but without
            // switching the output function to TS_RTD.
            string cmd = string.Format("CALibrator:OUTPut:RTDConfig {0},{1},{2},{3}", config.RTDSensorType.Converter(),
                config.RTDUnit.Value, config.Resolution, (int)config.WireType);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取校准器输出脉冲配置
        /// </summary>
        /// <returns></returns>
        public iResponse<PluseConfig> GetCalibratorOutputPulseConfig()
        {
            string cmd = "CALibrator:OUTPut:PULSeconfig?";
            // HartFastReadPluseRead turns the reply into a PluseConfig.
            return OnExecute<PluseConfig>(HartFastReadPluseRead, cmd);
        }
        /// <summary>
        /// 设置校准器模块功能-脉冲
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public iResponse SetCalibratorOutputPulseConfig(PluseConfig config)
        {
            // Amplitude is sent first, then frequency.
            string cmd = string.Format("CALibrator:OUTPut:PULSeconfig {0},{1}", config.Amplitude, config.Herz);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取校准器输出频率幅值
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetCalibratorOutputFrequencyConfig_Amplitude()
        {
            // Amplitude and wave shape come from the same query through different readers, so
            // fetching both sends the query twice.
            string cmd = "CALibrator:OUTPut:Hzconfig?";
            return OnExecute<double>(HartFastReadValueRead, cmd);
        }
        /// <summary>
        /// 获取校准器输出频率波形
        /// </summary>
        /// <returns></returns>
        public iResponse<WaveShape> GetCalibratorOutputFrequencyConfig_WaveShape()
        {
            string cmd = "CALibrator:OUTPut:Hzconfig?";
            // Same query as the amplitude getter; HartFastReadWaveShapeSetRead picks out the wave
            // shape.
            return OnExecute<WaveShape>(HartFastReadWaveShapeSetRead, cmd);
        }
        /// <summary>
        /// 设置校准器模块功能-频率
        /// </summary>
        /// <param name="value"></param>
        /// <param name="waveShape"></param>
        /// <returns></returns>
        public iResponse SetCalibratorOutputFrequencyConfig(double value, WaveShape waveShape)
        {
            // The first attempt includes 50 as a third field. This is the same text
            // SetCalibratorOutputFrequencyConfig50 produces with its default ZKB.
            string cmd = string.Format(" CALibrator:OUTPut:Hzconfig {0},{1},50", value, waveShape);
            iResponse res = OnExecuteCheckError(cmd);
            // If the three-field form is rejected, the command is resent with only value and wave
            // shape. That second response is returned as is, and the first failure is dropped.
            if (!res.IsCorrect)
            {
                cmd = string.Format(" CALibrator:OUTPut:Hzconfig {0},{1}", value, waveShape);
                return OnExecuteCheckError(cmd);
            }
            // Reached only when the three-field form succeeded.
            return res;
        }
        /// <summary>
        /// 获取校准器压力配置信息
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureModuleConfig> GetCalibratorOutPutPressureModuleConfig()
        {
            // Seven queries in fixed order: unit, resolution, pressure type, stable enable, stable
            // configuration, tare enable, tare configuration.
            // HartFastReadoPressureModuleConfigRead builds one PressureModuleConfig from them.
            string cmd = "CALibrator:OUTPut:PRESsure:UNIT?";
            string cmd1 = "CALibrator:OUTPut:PRESsure:RESolution?";
            string cmd2 = "CALibrator:OUTPut:PRESsure:PTYPe?";
            string cmd3 = "CALibrator:OUTPut:PRESsure:STABle:ENABle?";
            string cmd4 = "CALibrator:OUTPut:PRESsure:STABle:CONFigure?";
            string cmd5 = "CALibrator:OUTPut:PRESsure:TARE:ENABle?";
            string cmd6 = "CALibrator:OUTPut:PRESsure:TARE:CONFigure?";
            return OnExecute<PressureModuleConfig>(HartFastReadoPressureModuleConfigRead, cmd, cmd1, cmd2, cmd3, cmd4, cmd5, cmd6);
        }
        /// <summary>
        /// 设置校准模块压力配置
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public iResponse SetCalibratorOutputPressureModuleConfig(PressureModuleConfig config)
        {
            // The list stays empty when config is null, and the empty array is still passed to
            // OnExecuteCheckError.
            List<string> cmds = new List<string>();
            if (config != null)
            {
                // The unit is sent by its Value, not as the Unit object.
                cmds.Add(string.Format("CALibrator:OUTPut:PRESsure:UNIT {0}", config.Unit.Value));
                cmds.Add(string.Format("CALibrator:OUTPut:PRESsure:RESolution {0}", config.Resolution));
                // PressureType.UnKnown means the pressure type command is left out of the batch.
                if(config.PressureType != PressureType.UnKnown)
                {
                    cmds.Add("CALibrator:OUTPut:PRESsure:PTYPe " + config.PressureType.ToString());
                }
                // enable is reused for the stable and tare flags. Both enable commands are always
                // sent, so a false flag turns the feature off.
                int enable = config.StableEnable ? 1 : 0;
                cmds.Add(string.Format("CALibrator:OUTPut:PRESsure:STABle:ENABle {0}", enable));
                // Time and tolerance are sent only when stability is enabled and stableConfig is
                // non-null.
                if (config.StableEnable && config.stableConfig != null)
                {
                    cmds.Add(string.Format("CALibrator:OUTPut:PRESsure:STABle:CONFigure {0},{1}", config.stableConfig.Time, config.stableConfig.Tolerance));
                }
                enable = config.TareEnable ? 1 : 0;
                cmds.Add(string.Format("CALibrator:OUTPut:PRESsure:TARE:ENABle {0}", enable));
                // The tare value and unit Value are sent only when tare is enabled and tareConfig
                // is non-null.
                if (config.TareEnable && config.tareConfig != null)
                {
                    cmds.Add(string.Format("CALibrator:OUTPut:PRESsure:TARE:CONFigure {0},{1}", config.tareConfig.Value, config.tareConfig.Unit.Value));
                }
            }
            // The batch follows the same order as the read queries in
            // GetCalibratorOutPutPressureModuleConfig and goes out in one call.
            return OnExecuteCheckError(cmds.ToArray());
        }
        /// <summary>
        /// 获取校准器模块压力配置-单位
        /// </summary>
        /// <returns></returns>
        public iResponse<Unit> GetCalibratorOutputPressureUnit()
        {
            string cmd = "CALibrator:OUTPut:PRESsure:UNIT?";
            // HartFastReadUnitRead turns the reply into a Unit.
            return OnExecute<Unit>(HartFastReadUnitRead, cmd);
        }
        /// <summary>
        /// 设置指定校准器的输出模块压力配置-单位
        /// </summary>
        /// <param name="unit"></param>
        /// <returns></returns>
        public iResponse SetCalibratorOutputPressureUnit(Unit unit)
        {
            string cmd = string.Format("CALibrator:OUTPut:PRESsure:UNIT {0}", unit.Value);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取校准器模块压力配置-分辨率
        /// </summary>
        /// <returns></returns>
        public iResponse<double> GetCalibratorOutputPressureResolution()
        {
            string cmd = "CALibrator:OUTPut:PRESsure:RESolution?";
            // Resolution is read back as a double, although the setter takes an int.
            return OnExecute<double>(HartFastReadResolutionRead, cmd);
        }
        /// <summary>
        /// 设置校准器模块压力配置-分辨率
        /// </summary>
        /// <param name="resolution"></param>
        /// <returns></returns>
        public iResponse SetCalibratorOutputPressureResolution(int resolution)
        {
            // Clamped to the range 4 to 6 before sending. For example, 3 becomes 4, 9 becomes 6,
            // and 5 is sent unchanged.
            if (resolution < 4)
            {
                resolution = 4;
            }
            else if (resolution > 6)
            {
                resolution = 6;
            }
            string cmd = string.Format("CALibrator:OUTPut:PRESsure:RESolution {0}", resolution);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取校准器模块压力配置-压力类型
        /// </summary>
        /// <returns></returns>
        public iResponse<PressureType> GetCalibratorOutputPressurePTyPe()
        {
            string cmd = "CALibrator:OUTPut:PRESsure:PTYPe?";
            return OnExecute<PressureType>(HartFastReadPressureTypeModeRead, cmd);
        }
        /// <summary>
        /// 设置校准器模块压力配置-压力类型
        /// </summary>
        /// <param name="pType"></param>
        /// <returns></returns>
        public iResponse SetCalibratorOutputPressurePTyPe(PressureType pType)
        {
            // The enum name is appended directly. UnKnown is not filtered out here as it is in
            // SetCalibratorOutputPressureModuleConfig.
            string cmd = "CALibrator:OUTPut:PRESsure:PTYPe " + pType.ToString();
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 校准器压力配置-清零
        /// </summary>
        /// <returns></returns>
        public iResponse SetCalibratorOutputPressureZero()
        {
            // Bare command with no parameters.
            string cmd = "CALibrator:OUTPut:PRESsure:ZERO";
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取校准器模块压力配置-稳定性
        /// </summary>
        /// <returns></returns>
        public iResponse<bool?> GetCalibratorOutputPressureStable()
        {
            // Queries the STABle node itself, unlike GetCalibratorOutputPressureStableEnable,
            // which reads STABle:ENABle. The reply is read by HartFastReadExternalDevice.
            string cmd = "CALibrator:OUTPut:PRESsure:STABle?";
            return OnExecute<bool?>(HartFastReadExternalDevice, cmd);
        }
        /// <summary>
        /// 获取校准器模块压力配置-稳定性使能
        /// </summary>
        /// <returns></returns>
        public iResponse<bool?> GetCalibratorOutputPressureStableEnable()
        {
            string cmd = "CALibrator:OUTPut:PRESsure:STABle:ENABle?";
            // HartFastReadStableEnableRead turns the reply into a nullable bool.
            return OnExecute<bool?>(HartFastReadStableEnableRead, cmd);
        }
        /// <summary>
        /// 设置校准器模块压力配置-稳定性使能
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        public iResponse SetCalibratorOutputPressureStableEnable(bool enable)
        {
            int iEnable = enable ? 1 : 0;
            string cmd = string.Format("CALibrator:OUTPut:PRESsure:STABle:ENABle {0}", iEnable);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取校准器模块压力配置-稳定性配置信息
        /// </summary>
        /// <returns></returns>
        public iResponse<StableConfig> GetCalibratorOutputPressureStableConfigure()
        {
            string cmd = "CALibrator:OUTPut:PRESsure:STABle:CONFigure?";
            // HartFastReadStableRead turns the reply into a StableConfig.
            return OnExecute<StableConfig>(HartFastReadStableRead, cmd);
        }
        /// <summary>
        /// 设置校准器模块压力配置-稳定性配置信息
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public iResponse SetCalibratorOutputPressureStableConfigure(StableConfig config)
        {
            // Time is sent first, then tolerance, the same order as in
            // SetCalibratorOutputPressureModuleConfig.
            string cmd = string.Format("CALibrator:OUTPut:PRESsure:STABle:CONFigure {0},{1}", config.Time, config.Tolerance);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取校准器压力配置-置皮使能状态
        /// </summary>
        /// <returns></returns>
        public iResponse<bool?> GetCalibratorOutputPressureTareEnable()
        {
            string cmd = "CALibrator:OUTPut:PRESsure:TARE:ENABle?";
            // HartFastReadTareEnableRead turns the reply into a nullable bool.
            return OnExecute<bool?>(HartFastReadTareEnableRead, cmd);
        }
        /// <summary>
        /// 设置校准器压力配置-置皮使能状态
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        public iResponse SetCalibratorOutputPressureTareEnable(bool enable)
        {
            int iEnable = enable ? 1 : 0;
            string cmd = string.Format("CALibrator:OUTPut:PRESsure:TARE:ENABle {0}", iEnable);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取校准器压力配置-置皮配置信息
        /// </summary>
        /// <returns></returns>
        public iResponse<TareConfig> GetCalibratorOutputPressureTareConfigure()
        {
            string cmd = "CALibrator:OUTPut:PRESsure:TARE:CONFigure?";
            // HartFastReadTareValuesRead turns the reply into a TareConfig.
            return OnExecute<TareConfig>(HartFastReadTareValuesRead, cmd);
        }
        /// <summary>
        /// 设置校准器压力配置-置皮配置信息
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public iResponse SetCalibratorOutputPressureTareConfig(TareConfig config)
        {
            // The tare value is sent first, then Unit.Value, the same order as in
            // SetCalibratorOutputPressureModuleConfig.
            string cmd = string.Format("CALibrator:OUTPut:PRESsure:TARE:CONFigure {0},{1}", config.Value, config.Unit.Value);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 设置ACM量程
        /// </summary>
        /// <param name="rangeIndex"></param>
        /// <returns></returns>
        public iResponse SetACMRange(int rangeIndex)
        {
            // rangeIndex is sent as given, with no range check.
            string cmd = string.Format("CAlibrator:ACM:Range {0}", rangeIndex);
            return OnExecuteCheckError(cmd);
        }
        /// <summary>
        /// 获取模块通道的测量值
        /// </summary>
        /// <param name="channelType"></param>
        /// <returns></returns>
        public iResponse GetMeasureValue(MeasureChannelType channelType)
        {
            // channelType is sent as its enum member name, unlike GetPressure, which maps channel
            // types to numbers. The declared return type is the non-generic iResponse, so a caller
            // must use the generic type to reach the MeasureStruct built by
            // TryParseMEASureJuncTemperature.
            string cmd = string.Format("MEASure:VALUE? {0}", channelType);
            return OnExecute<MeasureStruct>(TryParseMEASureJuncTemperature, cmd);
        }
        /// <summary>
        /// 获取指定模块通道的输出值
        /// </summary>
        /// <param name="channelType"></param>
        /// <returns></returns>
        public iResponse GetOutputValue(MeasureChannelType channelType)
        {
            // Same shape as GetMeasureValue, but the reply is read by ReadSourceSetting, the
            // reader GetCalibratorOutputValue also uses.
            string cmd = string.Format("OUTPut:VALUE? {0}", channelType);
            return OnExecute<MeasureStruct>(ReadSourceSetting, cmd);
        }
    }
}
