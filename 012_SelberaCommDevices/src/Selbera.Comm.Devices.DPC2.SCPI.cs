/*
 * Exposes the instrument's system settings, data-manager files, calibration tables and diagnostic
 * identity as typed C# calls. Each public method formats one SCPI-style command string and passes
 * it to an inherited helper. OnExecute either returns the raw reply or runs it through a named
 * parser or an inline lambda. OnExecuteCheckError is used for most writes. Two barometric
 * calibration calls instead go through Execute with an explicit iPolicy and wrap the single
 * iResult themselves. This part of the class declares no fields, so every method is one request
 * and one reply; the calibration readers decode replies by fixed field positions, so their index
 * checks must match the reply layout.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Devices.DPC2;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.DataProcessing;
using UserCalibrationData = Selbera.Comm.Devices.PGC2.UserCalibrationData;
using UserCalibrationPoint = Selbera.Comm.Devices.PGC2.UserCalibrationPoint;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// DPC2基础类
    /// </summary>
    public partial class DPC2Base : SCPI_ECHO_BaseDevice,
                                                              IVersionReadable,
                                                              IVersionStringReadable,
                                                              IDevTypeModifiable,
                                                              ISerialNumberModifiable,
                                                              IDevGUIDModifiable,
                                                              IManufactureDateModifiable,
                                                              ISystemDateTimeModifiable,
                                                              IKeyboardLockable,
                                                              ILanguageModifiable,
                                                              IRestartable,
                                                              IShutDownable
    {

        /// <summary>
        /// 设置当前通道的测量功能
        /// </summary>
        /// <param name="channelType"></param>
        /// <returns></returns>
        public iResponse SetMeasureFunction(MeasureChannelType channelType)
        {
            // The enum value is written by its name through string.Format.
            string command = string.Format("OUTPut:FUNCtion? {0}", channelType);
            // The reply is decoded as a MeasureStruct by ReadMeasureValue, although the method is
            // declared to return a plain iResponse, so callers reach the decoded value only
            // through that base type.
            return OnExecute<MeasureStruct>(ReadMeasureValue, command);

        }

        #region 系统指令


        /// <summary>
        /// 获取当前系统错误队列的下一个错误(该错误将从系统错误队列中读出)
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSystemErrorNext()
        {
            string command = string.Format("SYSTem:ERRor:NEXT?");
            // No parser is passed, so the error entry comes back as raw text and callers interpret
            // its format themselves.
            return OnExecute(command);
        }

        /// <summary>
        /// 查询当前的锁定状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetLockState()
        {
            string command = string.Format("SYSTem:LOCK?");
            // HartFastReadSetPumpOnOff is the parser used by every OpenCloseState query in this
            // class, so the lock reply is decoded with the same on/off rules as the beep,
            // Bluetooth, battery and feature queries.
            return OnExecute<OpenCloseState>(HartFastReadSetPumpOnOff, command);
        }

        /// <summary>
        /// 设置当前的锁定状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetLockState(OpenCloseState state)
        {
            // Casting to byte sends the enum's numeric value, unlike the beep and Bluetooth
            // setters, which send the words ON or OFF.
            string command = string.Format("SYSTem:LOCK {0}", (byte)state);
            return OnExecuteCheckError(command);
        }


        #region 系统版本

        /// <summary>
        /// 读取仪器中设置的信息（版本信息、仪器型号等）
        /// </summary>
        /// <param name="versionType"></param>
        /// <returns></returns>
        public iResponse<iVersion> GetiVersion(VersionType versionType)
        {
            // Underscores in the enum name become colons and the result is double-quoted, so a
            // member named A_B is sent as "A:B"; GetVersion below builds the identical command.
            string command = string.Format("SYSTem:VERSion? \"{0}\"", versionType.ToString().Replace('_', ':'));
            // HartFastReadProduceVersion turns the reply into an iVersion, whereas GetVersion
            // returns the same reply as raw text.
            return OnExecute<iVersion>(HartFastReadProduceVersion, command);

        }

        /// <summary>
        /// 读取仪器中设置的信息（版本信息、仪器型号等）
        /// </summary>
        /// <param name="versionType"></param>
        /// <returns></returns>
        public iResponse<string> GetVersion(VersionType versionType)
        {
            string command = string.Format("SYSTem:VERSion? \"{0}\"", versionType.ToString().Replace('_', ':'));
            // Same command as GetiVersion; only the result type differs, so changing the name
            // mapping in one should be mirrored in the other.
            return OnExecute(command);
        }

        /// <summary>
        /// 获取Loader文件的版本信息
        /// </summary>
        /// <param name="versionType"></param>
        /// <returns></returns>
        public iResponse<string> GetLoaderVersion(LoaderVersionType versionType)
        {
            // Unlike the SYSTem:VERSion queries, the enum name is sent unquoted and underscores
            // are not replaced.
            string command = string.Format("DIAGnostic:LOADer? {0}", versionType);
            return OnExecute(command);
        }


        /// <summary>
        /// 获取DD文件版本
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetVersion_DD()
        {
            string command = string.Format("HART:DDVersion?");
            // The reply is parsed into a string with HartFastReadhardwareVersion, the same parser
            // GetFileData uses.
            return OnExecute<string>(HartFastReadhardwareVersion, command);
        }

        #endregion
        #region 系统时间

        /// <summary>
        /// 查询系统当前的年月日（年月日强制为公历）
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetSystemDate()
        {
            string command = string.Format("SYSTem:DATE?");
            // The reply is decoded to a DateTime by HartFastReadManufactureTime; the time-of-day
            // query below uses a different parser, HartFastReadSystemDateRead.
            return OnExecute<DateTime>(HartFastReadManufactureTime, command);
        }

        /// <summary>
        ///  写入系统当前的年月日
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public iResponse SetSystemDate(DateTime dateTime)
        {
            // Year, month and day are sent as plain integers without zero padding, so a month of 3
            // is sent as 3; the time-of-day part of dateTime is ignored.
            string command = string.Format("SYSTem:DATE {0},{1},{2}", dateTime.Year, dateTime.Month, dateTime.Day);
            return OnExecuteCheckError(command);
        }

        /// <summary>
        ///查询系统当前的时分秒
        /// </summary>
        /// <returns></returns>
        public iResponse<DateTime> GetSystemTime()
        {
            string command = string.Format("SYSTem:TIME?");
            return OnExecute<DateTime>(HartFastReadSystemDateRead, command);
        }

        /// <summary>
        ///  写入系统当前的时分秒
        /// </summary>
        /// <param name="dateTime"></param>
        /// <returns></returns>
        public iResponse SetSystemTime(DateTime dateTime)
        {
            // Only hour, minute and second are sent; the date part of dateTime is ignored, so
            // changing the day needs a separate SetSystemDate call.
            string command = string.Format("SYSTem:TIME {0},{1},{2}", dateTime.Hour, dateTime.Minute, dateTime.Second);
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 查询系统时间格式
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSystemTimeFormat()
        {
            string command = string.Format("SYSTem:TIME:FORMat?");
            // The format reply is returned as raw text rather than split into the two values that
            // the setter writes.
            return OnExecute(command);
        }

        /// <summary>
        /// 写入系统时间格式
        /// </summary>
        /// <param name="is24H"></param>
        /// <param name="utcValue"></param>
        /// <returns></returns>
        public iResponse SetSystemTimeFormat(bool is24H,int utcValue)
        {
            // string.Format writes a bool as True or False, so the first argument is that word
            // rather than 1 or 0; utcValue is written as a signed integer, so -5 becomes -5.
            string command = string.Format("SYSTem:TIME:FORMat {0},{1}",is24H,utcValue);
            return OnExecuteCheckError(command);
        }


        #endregion
        #region 系统声音
        /// <summary>
        /// 查询按键提示音
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetSystemTBeep()
        {
            string command = string.Format("SYSTem:TBEEp?");
            // The four beep queries, TBEEp, PBEEp, ORBEep and STBEep, differ only in the header
            // and share the same on/off parser.
            return OnExecute<OpenCloseState>(HartFastReadSetPumpOnOff, command);
        }

        /// <summary>
        ///  写入按键提示音
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetSystemTBeep(OpenCloseState state)
        {
            // Only OpenCloseState.Open sends ON; every other value of the enum sends OFF.
            string command = (state == OpenCloseState.Open ? "SYSTem:TBEEp ON" : "SYSTem:TBEEp OFF");
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 查询周期报警音
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetSystemPBeep()
        {
            string command = string.Format("SYSTem:PBEEp?");
            // Same pattern as the key-tone query, with the PBEEp header.
            return OnExecute<OpenCloseState>(HartFastReadSetPumpOnOff, command);
        }

        /// <summary>
        ///  写入周期报警音
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetSystemPBeep(OpenCloseState state)
        {
            // Open maps to ON and any other state to OFF, as in the other beep setters.
            string command = (state == OpenCloseState.Open ? "SYSTem:PBEEp ON" : "SYSTem:PBEEp OFF");
            return OnExecuteCheckError(command);
        }


        /// <summary>
        /// 查询超限报警音
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetSystemORBeep()
        {
            string command = string.Format("SYSTem:ORBEep?");
            // Same shared on/off parser as the other beep queries.
            return OnExecute<OpenCloseState>(HartFastReadSetPumpOnOff, command);
        }

        /// <summary>
        ///  写入超限报警音
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetSystemORBeep(OpenCloseState state)
        {
            // Open maps to ON; anything else maps to OFF.
            string command = (state == OpenCloseState.Open ? "SYSTem:ORBEep ON" : "SYSTem:ORBEep OFF");
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 查询自动步进报警音
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetSystemSTBeep()
        {
            string command = string.Format("SYSTem:STBEep?");
            // Same shared on/off parser, with the STBEep header.
            return OnExecute<OpenCloseState>(HartFastReadSetPumpOnOff, command);
        }

        /// <summary>
        ///  写入自动步进报警音
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetSystemSTBeep(OpenCloseState state)
        {
            // Open maps to ON; anything else maps to OFF.
            string command = (state == OpenCloseState.Open ? "SYSTem:STBEep ON" : "SYSTem:STBEep OFF");
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 查询报警器音量
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSystemVolume()
        {
            string command = "SYSTem:VOLume?";
            // The volume comes back as raw text, matching the string-based setter below.
            return OnExecute(command);
        }

        /// <summary>
        ///  写入报警器音量
        ///  “MUTE” “FAINT” “LOW” “MEDium” “HIGH”
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetSystemSTBeep(string state)
        {
            // This overload shares the name SetSystemSTBeep with the OpenCloseState setter above
            // but sends SYSTem:VOLume; passing a string selects it. The level text is appended
            // after one space with no quoting, so it must be one of the words the instrument
            // accepts.
            string command = "SYSTem:VOLume " + state;
            return OnExecuteCheckError(command);
        }
        #endregion

        #region 系统语言设置和查询

        /// <summary>
        ///  查询当前系统语言
        /// </summary>
        /// <returns></returns>
        public iResponse<Languages> GetSystemLanguage()
        {
            string command = string.Format("SYSTem:LANGuage?");
            // HartFastReadLanguageRead converts the reply into a Languages value.
            return OnExecute<Languages>(HartFastReadLanguageRead, command);
        }

        /// <summary>
        ///  写入系统语言
        /// </summary>
        /// <param name="language"></param>
        /// <param name="isRestart"></param>
        /// <returns></returns>
        public iResponse SetSystemLanguage(Languages language,bool isRestart = true)
        {
            // Only Languages.CHN maps to zh-CN; every other member is sent as en-US.
            // Convert.ToInt32 turns isRestart into 1 or 0, so the default sends 1.
            string command = string.Format("SYSTem:LANGuage {0}, {1}", (language == Languages.CHN ? "zh-CN" : "en-US"), Convert.ToInt32(isRestart));
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 查询当前支持的语言
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSystemLanguageList()
        {
            string command = string.Format("SYSTem:LANGuage:CONFig?");
            // The supported-language list is returned as raw text for the caller to split.
            return OnExecute(command);
        }

        /// <summary>
        ///  写入当前支持的语言
        /// </summary>
        /// <returns></returns>
        public iResponse SetSystemLanguageList()
        {
            // The locale list is fixed in the command text, so this call always writes the same
            // eleven locales and takes no argument.
            string command = "SYSTem:LANGuage:CONFig \"en-US,zh-CN,fr-FR,es-ES,de-DE,it-IT,ru-RU,ja-JP,sk-SK,pt-PT,cs-CZ\"";
            return OnExecuteCheckError(command);

        }
        #endregion

        #region 系统低功耗蓝牙（BLE）设置

        /// <summary>
        /// 查询蓝牙状态
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetSystemBluetoothState()
        {
            string command = string.Format("SYSTem:BLUEtooth:STATe?");
            // Same shared on/off parser as the other state queries.
            return OnExecute<OpenCloseState>(HartFastReadSetPumpOnOff, command);
        }

        /// <summary>
        ///  写入蓝牙状态
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public iResponse SetSystemBluetoothState(OpenCloseState state)
        {
            // Open sends ON and any other state sends OFF.
            string command = (state == OpenCloseState.Open ? "SYSTem:BLUEtooth:STATe ON" : "SYSTem:BLUEtooth:STATe OFF");
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 查询蓝牙名称
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSystemBluetoothName()
        {
            string command = string.Format("SYSTem:BLUEtooth:NAMe?");
            // The name is returned exactly as the device replies.
            return OnExecute(command);
        }

        /// <summary>
        ///  写入蓝牙名称
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public iResponse SetSystemBluetoothName(string name)
        {
            // The name is appended after one space without quotes, so it reaches the device
            // exactly as given.
            string command = "SYSTem:BLUEtooth:NAMe " + name;
            return OnExecuteCheckError(command);

        }
        #endregion

        #region 系统背光亮度设置

        /// <summary>
        /// 查询亮度信息
        /// </summary>
        /// <param name="brightness"></param>
        /// <returns></returns>
        public iResponse GetSystemBrightness(Brightness brightness)
        {
            // The Brightness enum name is the only argument, and the untyped iResponse from
            // OnExecute is returned, so callers read the reply text from it themselves.
            string command = string.Format("SYSTem:BRIGhtness? {0}", brightness);
            return OnExecute(command);
        }

        /// <summary>
        ///  设置亮度信息
        /// </summary>
        /// <param name="brightness"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public iResponse SetSystemBrightness(Brightness brightness, string value)
        {
            // value is a string inserted verbatim after the comma; no range check is made here.
            string command = string.Format("SYSTem:BRIGhtness {0},{1}", brightness, value);
            return OnExecuteCheckError(command);

        }
        #endregion


        #region 电池信息
        /// <summary>
        ///检查是否在线充电
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetSystemBatteryOnline()
        {
            string command = string.Format("SYSTem:BATTery:ONLIne?");
            // Uses the shared on/off parser, so online charging is reported as Open or Close.
            return OnExecute<OpenCloseState>(HartFastReadSetPumpOnOff, command);

        }

        /// <summary>
        /// 检查是否正在充电
        /// </summary>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetSystemBatteryStatus()
        {
            string command = string.Format("SYSTem:BATTery:STATus?");
            // Same parser as the online check, applied to the charging status.
            return OnExecute<OpenCloseState>(HartFastReadSetPumpOnOff, command);

        }


        /// <summary>
        /// 检查电池的电量
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetSystemBatteryCapacity()
        {
            string command = string.Format("SYSTem:BATTery:CAPacity?");
            // The capacity is returned as raw text; no numeric conversion is done here.
            return OnExecute(command);

        }




        #endregion


        #endregion


        #region 数据管理器
        /// <summary>
        /// 查询存在的文件数量
        /// </summary>
        /// <param name="managerType"></param>
        /// <returns></returns>
        public iResponse<int> GetFileCount(DataManagerType managerType)
        {
            // The manager type is sent by enum name, and ReadInt32 decodes the count.
            string command = string.Format("DATamanager:COUNt? {0}", managerType);
            return OnExecute<int>(ReadInt32, command);

        }
        /// <summary>
        /// 查询文件数据长度
        /// 注：只是在数据长度比较大（比如列表数较多，列表查询命令比较长）的情况下需要使用这个命令查询的长度
        /// </summary>
        /// <param name="managerType"></param>
        /// <param name="fileType"></param>
        /// <param name="fileGuid"></param>
        /// <returns></returns>
        public iResponse<int> GetFileDataLength(DataManagerType managerType, FileType fileType, string fileGuid)
        {
            // Enum names for manager and file type are followed by the GUID, inserted unquoted.
            // The returned length lets a caller choose readDataStart and readDataLength for
            // GetFileData.
            string command = string.Format("DATamanager:LENGth? {0},{1},{2}", managerType, fileType, fileGuid);
            return OnExecute<int>(ReadInt32, command);
        }
        /// <summary>
        /// 删除指定文件（文件Guid数组）
        /// </summary>
        /// <param name="managerType"></param>
        /// <param name="fileGuid"></param>
        /// <returns></returns>
        public iResponse DeleteFile(DataManagerType managerType, string fileGuid)
        {
            string command = string.Format("DATamanager:DEL {0},{1}", managerType, fileGuid);
            // A DataLogger delete puts a space after the comma before the GUID, while every other
            // manager type uses no space.
            if (managerType == DataManagerType.DataLogger)
            {
                command = string.Format("DATamanager:DEL {0}, {1}", managerType, fileGuid);
            }
            // TryParseAcceptedReplyC decodes the reply to a bool, but the declared return type is
            // the plain iResponse.
            return OnExecute<bool>(TryParseAcceptedReplyC, command);
        }

        /// <summary>
        /// 清除所有文件
        /// </summary>
        /// <param name="managerType"></param>
        /// <returns></returns>
        public iResponse<bool> DeleteAllFile(DataManagerType managerType)
        {
            string command = string.Format("DATamanager:DEL:ALL {0}", managerType);
            // Uses the same accepted-reply parser as DeleteFile; here the bool result is exposed
            // through iResponse<bool>.
            return OnExecute<bool>(TryParseAcceptedReplyC, command);
        }

        /// <summary>
        /// 读取包含文件信息的列表（包含示文件的类型，Guid、备注和数据长度）
        /// 读取数量应符合答应的协议中所包含的信息执行
        /// </summary>
        /// <param name="managerType"></param>
        /// <param name="readFileStart"></param>
        /// <param name="readFileCount"></param>
        /// <returns></returns>
        public iResponse<string> GetFileInfo(DataManagerType managerType, int readFileStart, int readFileCount)
        {
            // readFileStart and readFileCount select a window of the file list, and the reply is
            // returned as raw text for the caller to split.
            string command = string.Format("DATamanager:INFo? {0},{1},{2}", managerType, readFileStart, readFileCount);
            return OnExecute(command);
        }

        /// <summary>
        /// 读取项目数据
        /// </summary>
        /// <param name="managerType"></param>
        /// <param name="fileType"></param>
        /// <param name="fileGuid"></param>
        /// <param name="readDataStart"></param>
        /// <param name="readDataLength"></param>
        /// <returns></returns>
        public iResponse<string> GetFileData(DataManagerType managerType, FileType fileType, string fileGuid, int readDataStart, int readDataLength)
        {
            // All five arguments are positional: the data window runs from readDataStart for
            // readDataLength, and the reply string passes through HartFastReadhardwareVersion.
            string command = string.Format("DATamanager:DATa? {0},{1},{2},{3},{4}", managerType, fileType, fileGuid, readDataStart, readDataLength);
            return OnExecute<string>(HartFastReadhardwareVersion, command);
        }
        #endregion

        #region 用户校准
        /// <summary>
        ///  获取用户校准数据
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public iResponse<CalibrationData> GetUserCalibrationData(CalibrationItem item)
        {
            // The user calibration read sends 123456 as the first argument, followed by the item
            // as its integer value.
            string command = string.Format("CALibration:ETMS:DATA? 123456,{0}", (int)item);
            // The lambda's result is cast with as, so if OnExecute returns any other response type
            // the caller receives null.
            return OnExecute<CalibrationData>((devCmndResponse) =>
            {
                CalibrationData cData = new CalibrationData();
                // Fewer than 25 fields means the count at index 24 is absent, so an empty
                // CalibrationData is returned.
                if (devCmndResponse.Values == null || devCmndResponse.Values.Length < 25) return cData;
                int count = 0;
               
                // Field 24 holds the point count; if it does not parse as an integer the empty
                // object is returned.
                if (!devCmndResponse.Values.ToInt(24, ref count)) return cData;
                // The reply must hold at least 27 fields plus two per point; with count 3 that is
                // 27 + 3 * 2 = 33, and a shorter reply returns the still-empty object.
                if (devCmndResponse.Values.Length < 27 + count * 2) return cData;
              
                // From here the object is partly filled, so an early return below leaves the item,
                // count and lists set but CalDate at its default.
                cData.CalibrationItem = item;
                cData.Count = count;
                // Fields 25 and 26 hold the point list and the standard list; both are kept as
                // strings, not split into numbers.
                cData.PointListStr = AnalyseHelper.Analyse_String(devCmndResponse.Values, 25);
                cData.STDListStr = AnalyseHelper.Analyse_String(devCmndResponse.Values, 26);
                Date calDate = new Date();
                // Fields 27, 28 and 29 hold year, month and day; the first one that fails to parse
                // returns the object without a date.
                if (!devCmndResponse.Values.ToInt(27, ref calDate.Year)) return cData;
                if (!devCmndResponse.Values.ToInt(28, ref calDate.Month)) return cData;
                if (!devCmndResponse.Values.ToInt(29, ref calDate.Day)) return cData;
                // The DateTime constructor throws ArgumentOutOfRangeException if the parsed fields
                // do not form a valid calendar date, such as month 13.
                cData.CalDate = new DateTime(calDate.Year, calDate.Month, calDate.Day);
                return cData;
            }, command) as iResponse<CalibrationData>;
        }

        /// <summary>
        /// 写入用户校准数据
        /// </summary>
        /// <param name="calData"></param>
        /// <returns></returns>
        public iResponse SetUserCalibrationData(CalibrationData calData)
        {
            // The point and standard lists are wrapped in single quotes and the rest are bare
            // numbers; only the date part of CalDate is sent.
            string command = string.Format("CALibration:ETMS:DATA 123456,{0},{1},'{2}','{3}',{4},{5},{6}",
                (int)calData.CalibrationItem, calData.Count, calData.PointListStr, calData.STDListStr,
                calData.CalDate.Year, calData.CalDate.Month, calData.CalDate.Day);
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 恢复出厂设置
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public iResponse RestoreUserCalibrationData(CalibrationItem item)
        {
            // Sent as a query through OnExecute, so the device reply is returned instead of going
            // through the error check used by the setters.
            string command = string.Format(string.Format("CALibration:ETMS:DATA:RESTore? {0}",(int)item));
            return OnExecute(command);
        }
        #endregion


        #region 外部校准
        /// <summary>
        /// 写入校准数据
        /// </summary>
        /// <param name="calData"></param>
        /// <returns></returns>
        public iResponse SetCalibrationData(CalibrationData calData)
        {
            // The layout is identical to SetUserCalibrationData except that the first argument is
            // 3721, so both writes must keep the same field order.
            string command = string.Format("CALibration:ETMS:DATA 3721,{0},{1},'{2}','{3}',{4},{5},{6}",
                (int)calData.CalibrationItem, calData.Count, calData.PointListStr, calData.STDListStr,
                calData.CalDate.Year, calData.CalDate.Month, calData.CalDate.Day);
            return OnExecuteCheckError(command);
        }
        /// <summary>
        /// 写入电阻源线性修正数据
        /// </summary>
        /// <param name="pointCount"></param>
        /// <param name="pointList"></param>
        /// <param name="commutationPointList"></param>
        /// <param name="noCommutationPointList"></param>
        /// <returns></returns>
        public iResponse SetLinearCorrectionData_ResistanceSource(int pointCount, string pointList, string commutationPointList, string noCommutationPointList)
        {
            // The three lists are double-quoted, and the date stamp comes from DateTime.Now at
            // call time rather than from the caller.
            string command = string.Format("CALibration:TMtwo:ohm {0},\"{1}\",\"{2}\",\"{3}\",{4},{5},{6}",
                pointCount, pointList, commutationPointList, noCommutationPointList,
                DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            return OnExecuteCheckError(command);
        }

        #endregion

        #region 大气压校准

        /// <summary>
        /// 获取大气压校准数据
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse<CalibrationDataATM> GetCalibrationBarosensorOffset(ATMCalType type)
        {
            // Sends 3721 and the calibration type as an integer; the user-level read,
            // GetATMUserCalibrationData, sends 123456 and parses a different layout.
            string command = string.Format("CALibration:BARosensor:DATA? 3721,{0}", (int)type);
            return OnExecute<CalibrationDataATM>((devCmndResponse) =>
            {
                CalibrationDataATM cData = new CalibrationDataATM();
                // Only exact lengths pass: 11 fields for ATMCalType.One and 12 for Two, otherwise
                // an empty object with CalType unset is returned. A type that is neither One nor
                // Two skips this check.
                if ((type == ATMCalType.One && devCmndResponse.Values.Length != 11) ||
                    (type == ATMCalType.Two && devCmndResponse.Values.Length != 12)) return cData;
                cData.CalType = type;

                // Fields 6 and 7 give the first standard and measured values, added as parsed with
                // no unit conversion.
                cData.STDList.Add(AnalyseHelper.ToDouble_Ex(devCmndResponse.Values, 6));
                cData.MeaList.Add(AnalyseHelper.ToDouble_Ex(devCmndResponse.Values, 7));
                if (type == ATMCalType.Two)
                {
                    // 如果需要两个点校准，则将另外的两个点保存起来
                    cData.STDList.Add(AnalyseHelper.ToDouble_Ex(devCmndResponse.Values, 8));
                    // For two points, fields 8 and 9 follow, so STDList and MeaList stay
                    // index-aligned: entry i of each belongs to point i.
                    cData.MeaList.Add(AnalyseHelper.ToDouble_Ex(devCmndResponse.Values, 9));
                }
                
                Date calDate = new Date();
                
                // The date is read from the last three fields, so an 11-field reply uses indexes
                // 8, 9 and 10 and a 12-field reply uses 9, 10 and 11. Each field that fails to
                // parse is replaced by a fixed default, so a parse failure alone does not stop the
                // date from being built.
                if (!AnalyseHelper.ToInt(devCmndResponse.Values, devCmndResponse.Values.Length - 3, ref calDate.Year)) calDate.Year = 2014;
                if (!AnalyseHelper.ToInt(devCmndResponse.Values, devCmndResponse.Values.Length - 2, ref calDate.Month)) calDate.Month = 12;
                if (!AnalyseHelper.ToInt(devCmndResponse.Values, devCmndResponse.Values.Length - 1, ref calDate.Day)) calDate.Day = 1;
                cData.CalDate = new DateTime(calDate.Year, calDate.Month, calDate.Day);
                return cData;
            }, command) as iResponse<CalibrationDataATM>;

        }


        /// <summary>
        ///  写入大气压校准数据
        /// </summary>
        /// <param name="calData"></param>
        /// <returns></returns>
        public iResponse SetCalibrationBarosensorOffset(CalibrationDataATM calData)
        {
            // The standard and measured values are joined with ",". Unlike the user write, no kPa
            // conversion is applied here.
            string command = string.Format("CALibration:BARosensor:DATA 3721,{0},\"{1}\",\"{2}\",{3},{4},{5}",
                (int)calData.CalType, string.Join(",", calData.STDList.Select(v => DataConverter.DoubleToICString(v))),
                string.Join(",", calData.MeaList.Select(v => DataConverter.DoubleToICString(v))),
                calData.CalDate.Year, calData.CalDate.Month, calData.CalDate.Day);
            // Calls Execute directly with an explicit iPolicy instead of OnExecuteCheckError, then
            // wraps the single iResult in a one-element list to build the iResponse.
            iResult result = Execute(new iPolicy(100, 10, 1), command);
            return new iResponse(new List<iResult>() { result });

        }

        /// <summary>
        /// 复位大气压校准数据
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse ResetCalibrationBarosensorOffset(ATMCalType type)
        {
            // The text 123456|3721 is sent literally as one argument, followed by the type as an
            // integer; the result is wrapped the same way as in SetCalibrationBarosensorOffset.
            string command = string.Format("CALibration:BARosensor:PRESet 123456|3721,{0}", (int)type);
            iResult result = Execute(new iPolicy(100, 10, 1), command);
            return new iResponse(new List<iResult>() { result });

        }


        #endregion


        /// <summary>
        /// 写入交流校准数据（直流量校准）
        /// </summary>
        /// <param name="calData"></param>
        /// <returns></returns>
        public iResponse SetCalibrationDataByDC(CalibrationData calData)
        {
            // Unlike SetCalibrationData, no CalibrationItem is sent, so the header alone selects
            // the DC table; the lists are single-quoted.
            string command = string.Format("CALibration:ACM:DATA:DC 3721,{0},'{1}','{2}',{3},{4},{5}",
                calData.Count, calData.PointListStr, calData.STDListStr,
                calData.CalDate.Year, calData.CalDate.Month, calData.CalDate.Day);
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 写入交流校准数据（频率校准）
        /// </summary>
        /// <param name="calData"></param>
        /// <returns></returns>
        public iResponse SetCalibrationDataByHz(CalibrationData calData)
        {
            // Same field layout as the DC write, under the Hz header.
            string command = string.Format("CALibration:ACM:DATA:Hz 3721,{0},'{1}','{2}',{3},{4},{5}",
                calData.Count, calData.PointListStr, calData.STDListStr,
                calData.CalDate.Year, calData.CalDate.Month, calData.CalDate.Day);
            return OnExecuteCheckError(command);
        }

        /// <summary>
        /// 写入交流校准数据（交流量校准）
        /// </summary>
        /// <param name="calData"></param>
        /// <returns></returns>
        public iResponse SetCalibrationDataByAC(CalibrationDataAC calData)
        {
            // Carries two counts, then four single-quoted lists in this order: voltage points,
            // frequency points, voltage standards, frequency standards. The date follows them.
            string command = string.Format("CALibration:ACM:DATA:AC 3721,{0},{1},'{2}','{3}','{4}','{5}',{6},{7},{8}",
                calData.CountV, calData.CountHz, calData.PointVListStr, calData.PointHzListStr, calData.StandVListStr, calData.StandHzListStr,
                calData.CalDate.Year, calData.CalDate.Month, calData.CalDate.Day);
            return OnExecuteCheckError(command);
        }



        #region 大气压校准数据

        /// <summary>
        ///  恢复大气压出厂设置校准数据
        /// </summary>
        /// <returns></returns>
        public iResponse RestoreATMUserCalibrationData()
        {
            // The command is fixed, with 123456 and 0; unlike ResetCalibrationBarosensorOffset it
            // goes through OnExecute and takes no type argument.
            string command = string.Format("CALibration:BARosensor:PRESet 123456,0");
            return OnExecute(command);
        }

        /// <summary>
        /// 获取大气压用户校准数据
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse<UserCalibrationData> GetATMUserCalibrationData(ATMCalType type)
        {
            string command = string.Format("CALibration:BARosensor:DATA? 123456,{0}", (int)type);
            return OnExecute<UserCalibrationData>((devCmndResponse) =>
            {
                // CalDatas is created up front, so every early return hands back an empty list
                // rather than null.
                UserCalibrationData calData = new UserCalibrationData() { CalDatas = new List<UserCalibrationPoint>() };
                // A null Values array or fewer than 10 fields returns that empty object.
                if (devCmndResponse.Values == null || devCmndResponse.Values.Length < 10)
                    return calData;
                // Field 0 is the number of points to read; it is taken before the length check but
                // used only after it.
                var validCount = Convert.ToInt32(devCmndResponse.Values[0]);
                // As with the factory read, only exact lengths pass here: 10 fields for one point
                // and 12 for two.
                if ((type == ATMCalType.One && devCmndResponse.Values.Length != 10) ||
                    (type == ATMCalType.Two && devCmndResponse.Values.Length != 12)) return calData;

                // Points are read in pairs from field 1 on. Point i takes its reference from field
                // i*2+1 and its actual value from i*2+2, so with validCount 2 fields 1 to 4 are
                // used.
                for (int i = 0; i < validCount; i++)
                {
                    UserCalibrationPoint calPoint = new UserCalibrationPoint();
                    // Each field is converted by ICStringToDouble and stored as a Pressure in kPa,
                    // the unit that SetATMUserCalibrationData converts to before writing.
                    calPoint.ReferencePressure = new Selbera.Domain.Mechanics.Pressure(Convert.ToDouble(DataConverter.ICStringToDouble(devCmndResponse.Values[i * 2 + 1])), Selbera.Domain.Mechanics.PressureUnit.kPa);

                    calPoint.ActualPressure = new Selbera.Domain.Mechanics.Pressure(Convert.ToDouble(DataConverter.ICStringToDouble(devCmndResponse.Values[i * 2 + 2])), Selbera.Domain.Mechanics.PressureUnit.kPa);

                    calData.CalDatas.Add(calPoint);
                }
                // The date always comes from fields 5, 6 and 7, whatever the point count.
                calData.CalDate = new DateTime(
                    Convert.ToInt32(devCmndResponse.Values[5]),
                    Convert.ToInt32(devCmndResponse.Values[6]),
                    Convert.ToInt32(devCmndResponse.Values[7]));
                return calData;
            }, command) as iResponse<UserCalibrationData>;
        }

        /// <summary>
        ///  写入大气压用户校准数据
        /// </summary>
        /// <param name="calData"></param>
        /// <returns></returns>
        public iResponse SetATMUserCalibrationData(UserCalibrationData calData)
        {
            // Results stays empty and is used only to build the failure responses below.
            List<iResult> Results = new List<iResult>();
            // A null object, a null list or an empty list is rejected with Fault4000 before
            // anything is sent.
            if (calData == null || calData.CalDatas == null || calData.CalDatas.Count == 0)
                return new iResponse(Results, iErrorCode.Fault4000);
            string command = string.Empty;
            // Only one or two points produce a command; with three or more the command stays empty
            // and the check after this block returns Fault4000.
            if (calData.CalDatas.Count == 2 || calData.CalDatas.Count == 1)
            {
                var date = calData.CalDate;
                List<string> validationList_DX = new List<string>();
                List<string> validationList_BZ = new List<string>();
                foreach (var point in calData.CalDatas)
                {
                    // Each pressure is converted to kPa before formatting, so callers may supply
                    // any PressureUnit and the device always receives kPa values.
                    var pressure_DX = UnitConverter.Transfer(point.ReferencePressure.Value, point.ReferencePressure.Unit, PressureUnit.kPa);
                    var pressure_BZ = UnitConverter.Transfer(point.ActualPressure.Value, point.ActualPressure.Unit, PressureUnit.kPa);
                    validationList_DX.Add(DataConverter.DoubleToICString(pressure_DX));
                    validationList_BZ.Add(DataConverter.DoubleToICString(pressure_BZ));
                }
                // Reference values and actual values are joined into two separate comma lists in
                // CalDatas order, so position n in each quoted list belongs to the same point.
                var list_DX = string.Join(",", validationList_DX);
                var list_BZ = string.Join(",", validationList_BZ);
                // The type is derived from the count: one point sends One and two points send Two.
                ATMCalType oneOrTwo = ATMCalType.Two;
                if(calData.CalDatas.Count == 1)
                    oneOrTwo= ATMCalType.One;
                command = string.Format("CALibration:BARosensor:DATA  123456,{0},\"{1}\",\"{2}\",{3},{4},{5}",
                    (int)oneOrTwo, list_DX, list_BZ,date.Year,date.Month,date.Day);
            }
            // Reached with an empty command only when the point count was above two.
            if (string.IsNullOrEmpty(command))
                return new iResponse(Results, iErrorCode.Fault4000);
            // Unlike the factory-level barometric write, this one goes through OnExecute.
            return OnExecute(command);
        }
        #endregion

        #region IDN

        /// <summary>
        /// 查询仪器出厂时设置的信息（标志字符串）
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDiagnosticIDN()
        {
            string command = "DIAGnostic:IDN?";
            // The factory identification string is returned as raw text.
            return OnExecute(command);
        }

        /// <summary>
        /// 设置仪器出厂时设置的信息（标志字符串）
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public iResponse SetDiagnosticIDN(string code)
        {
            // The code is appended after one space with no quoting.
            string command = "DIAGnostic:IDN " + code;
            return OnExecuteCheckError(command);
        }
        #endregion


        #region MODel
        /// <summary>
        /// 查询仪器的型号
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDiagnosticModel()
        {
            string command = "DIAGnostic:MODel?";
            // The model text is returned as is.
            return OnExecute(command);
        }

        /// <summary>
        /// 设置仪器的型号[DHC2-0,DHC2-1,DHC2-2,DHC2-3,DHC2-4]
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public iResponse SetDiagnosticModel(string type)
        {
            // The model text is appended as given; no check against the model names listed in the
            // summary is made here.
            string command = "DIAGnostic:MODel " + type;
            return OnExecuteCheckError(command);
        }
        #endregion


        #region device tag
        /// <summary>
        /// 查询设备的tag
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDiagnosticTag()
        {
            string command = "DIAGnostic:TAG?";
            // The tag is returned as raw text.
            return OnExecute(command);
        }

        /// <summary>
        /// 设置设备的tag
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public iResponse SetDiagnosticTag(string tag)
        {
            // The tag is appended after one space without quotes.
            string command = "DIAGnostic:TAG " + tag;
            return OnExecuteCheckError(command);
        }
        #endregion


        #region 客户私人设备的名称


        /// <summary>
        /// 查询设备的名称信息
        /// </summary>
        /// <returns></returns>
        public iResponse<string> GetDiagnosticName()
        {
            string command = "DIAGnostic:NAME?";
            // The name query returns raw text.
            return OnExecute(command);
        }

        /// <summary>
        /// 设置设备的名称
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public iResponse GetDiagnosticName(string name)
        {
            // This overload shares the getter's name but writes: passing a string selects it and
            // sends DIAGnostic:NAME with the text unquoted.
            string command = "DIAGnostic:NAME " + name;
            return OnExecuteCheckError(command);
        }
        #endregion

        #region Guid
        /// <summary>
        /// 查询设备的Guid
        /// </summary>
        /// <returns></returns>
        public iResponse<DeviceGUID> GetDiagnosticGuid()
        {
            string command = "DIAGnostic:GUID?";
            // HartFastReadDevGUID decodes the reply into a DeviceGUID.
            return OnExecute<DeviceGUID>(HartFastReadDevGUID, command);
        }

        /// <summary>
        /// 设置设备的Guid
        /// </summary>
        /// <param name="guid"></param>
        /// <returns></returns>
        public iResponse SetDiagnosticGuid(DeviceGUID guid)
        {
            // Only guid.SN is sent, so no other DeviceGUID member is written by this call.
            string command = "DIAGnostic:GUID " + guid.SN;
            return OnExecuteCheckError(command);
        }
        #endregion


        #region DIAGnostic:PRFile <File>,<Section>,<Key>,<Value>
        /// <summary>
        /// 读取XML文件的路由、节点、键值语句的键值
        /// </summary>
        /// <returns></returns>
        public iResponse GetDiagnosticProfile()
        {
            string command = "DIAGnostic:PROFile?";
            // The reply is decoded into a ProfileStruct by HartFastReadProfileRead, but the method
            // returns the untyped iResponse.
            return OnExecute<ProfileStruct>(HartFastReadProfileRead, command);
        }

        /// <summary>
        /// 写入XML文件的路由、节点、键值语句的键值
        /// </summary>
        /// <param name="profile"></param>
        /// <returns></returns>
        public iResponse SetDiagnosticProfile(ProfileStruct profile)
        {
            // FilePath and Value are wrapped in single quotes, while Section and Key are inserted
            // bare between commas.
            string command = "DIAGnostic:PRFile '" + profile.FilePath + "'," + profile.Section + "," + profile.Key + ",'" + profile.Value + "'";
            return OnExecuteCheckError(command);
        }

        #endregion
        #region For Gas
        /// <summary>
        /// 查询指定的版本信息
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public iResponse GetDiagnosticVersion(string version)
        {
            // The version selector text is appended after one space and the reply is returned
            // untyped.
            string command = "DIAGnostic:VERSion? " + version;
            return OnExecute(command);
        }
        #endregion
        #region ENABle
        /// <summary>
        /// 查询某一特性是否有效
        /// </summary>
        /// <param name="feature"></param>
        /// <returns></returns>
        public iResponse<OpenCloseState> GetDiagnosticProfile(FeatureEnum feature)
        {
            string command = string.Format("DIAGnostic:FEATures:ENABle? {0}", (int)feature);
            // This overload of GetDiagnosticProfile sends the feature as its integer value and
            // uses the shared on/off parser.
            return OnExecute<OpenCloseState>(HartFastReadSetPumpOnOff, command);
        }

        /// <summary>
        /// 设置某一特性是否有效
        /// </summary>
        /// <param name="feature"></param>
        /// <param name="isEnable"></param>
        /// <returns></returns>
        public iResponse SetDiagnosticProfile(FeatureEnum feature, bool isEnable)
        {
            // isEnable maps to a trailing 1 or 0 after the feature's integer value.
            string command = isEnable
                ? string.Format("DIAGnostic:FEATures:ENABle {0},1", (int)feature)
                : string.Format("DIAGnostic:FEATures:ENABle {0},0", (int)feature);
            return OnExecuteCheckError(command);
        }
        #endregion
        #region Logo

        #region 1、DIAGnostic:LOGO? 获取logo
        /// <summary>
        /// 查询开机图表的路径
        /// 1、DIAGnostic:LOGO?  //得到欢迎画面号（“1”-“DHC2-1”，“2”-“DHC2-2”,"3"-“DHC2-3”,"4"-“DHC2-4”） 
        /// 2、DIAGnostic:LOGO? CONN  //得到开机图片路径
        /// </summary>
        /// <returns></returns>
        public iResponse GetDiagnosticLogo()
        {
            string command = "DIAGnostic:LOGO?";
            // Only the bare query is sent, and its reply is returned untyped.
            return OnExecute(command);
        }
        #endregion
        #region 2、DIAGnostic:LOGO

        /// <summary>
        ///自定义开机图表
        /// </summary>
        /// <param name="logoName"></param>
        /// <returns></returns>
        public iResponse SetDiagnosticLogo(string logoName)
        {
            // The logo name is wrapped in double quotes.
            string command = "DIAGnostic:LOGO \"" + logoName + "\"";
            return OnExecuteCheckError(command);
        }
        #endregion
        #region 3、DIAGnostic:LOGO:DELete
        /// <summary>
        /// 删除自定义开机文件
        /// </summary>
        /// <param name="logoName"></param>
        /// <returns></returns>
        public iResponse SetDiagnosticLogoDelete(string logoName)
        {
            // Unlike SetDiagnosticLogo, the delete command sends the name unquoted.
            string command = "DIAGnostic:LOGO:DELete " + logoName;
            return OnExecuteCheckError(command);
        }
        #endregion
        #endregion
    }

}
