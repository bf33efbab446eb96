/*
 * Drives a DPC2 host by sending text commands, each ended with a newline, and parsing the replies
 * into typed results. Every constructor, whether over TCP/UDP, USB, serial or an existing comm
 * client, runs the base constructor and then ConstructDefaultInfo, which sets the terminator,
 * timing policy, retries and UTF-8 encoding. Query methods pass one or more command strings and a
 * parser delegate to OnExecute. Setters format a single command and send it through
 * OnExecuteCheckError. Six lazily built sub-device objects for the two external pressure-module
 * ports reuse this instance's CommInstance and one shared lock; the A objects use Address 0x83 and
 * the B objects 0x84.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net;
using System.Text;

// 基础设备
using Selbera.Comm.Commander;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices.Interface;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Utils;

// DPC 设备
using Selbera.Comm.Devices.DPC2;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Utility; // 主要为JSon对象转换类
namespace Selbera.Comm.Devices
{
  /// <summary>
  /// DPC2命令集合
  /// </summary>
  [Serializable]
  public partial class DPC2Base : SCPI_ECHO_BaseDevice, IVersionReadable, IVersionStringReadable, IDevTypeModifiable, ISerialNumberModifiable, IDevGUIDModifiable, IManufactureDateModifiable, ISystemDateTimeModifiable,  IKeyboardLockable, ILanguageModifiable, IRestartable, IShutDownable
  {
    /// <summary>
    /// This one lock is shared by all six lazy getters, so building any sub-device blocks the
    /// others. The two CDP getters also hold it across their online-state and module-info reads.
    /// </summary>
    private readonly object locker = new Object();

    /// <summary>
    /// Stays null while the A-port module is offline, its info read fails, or its info matches
    /// neither family, so every get repeats the device queries until an object is cached.
    /// </summary>
    private ConSTBaseDevice _FW_EPM_A_CDP;

    /// <summary>
    /// 压力模块A的CDP基础对象（根据版本信息读取CDP或者CDP-EX设备对象）
    /// </summary>
    public ConSTBaseDevice FW_EPM_A_CDP
    {
      get
      {        
        // Double-checked locking: the outer test skips the lock once the field is set, and the
        // inner test stops two threads that both saw null from building two objects.
        if(_FW_EPM_A_CDP==null)
        {
          lock(locker)
          {
            if(_FW_EPM_A_CDP==null)
            {
              // The online state is read first; if that read fails or the module is not Online,
              // nothing is built and the getter returns null.
              iResponse<OnOFFLineState> online= GetPM_ExtAOnlineState();
              if(online.IsCorrect&&online.Result==OnOFFLineState.Online)
              {
                iResponse<string> i= GetModuleInfo(0x83);
                if(i.IsCorrect)
                {
                  // The match ignores case and the CDP/PMK test runs first, so a reply containing
                  // both "PMK" and "DS" gives a CDP. A reply such as "abc-ds" matches only the
                  // second test and gives a DPSEXBase.
                  if(i.Result.ToUpper().Contains("CDP")||i.Result.ToUpper().Contains("PMK"))
                    _FW_EPM_A_CDP = new CDP(this.CommInstance);
                  else if(i.Result.ToUpper().Contains("DPS-EX")||i.Result.ToUpper().Contains("DS"))
                    _FW_EPM_A_CDP = new DPSEXBase(this.CommInstance);
                  // When neither substring matched, no object exists, no address is set, and the
                  // getter falls through and returns null.
                  if(_FW_EPM_A_CDP!=null)
                    _FW_EPM_A_CDP.Address = 0x83;
                }
                else
                {  // 读失败，说明通信有问题，默认创建控制台测试类用于测试目的
                  // Any failed module-info read gives a console test device pointed at a fixed
                  // address, not a device on this link. It is not cached, so the next get asks
                  // the real module again.
                  return new ConSTBaseDevice(IPAddress.Parse("192.168.1.1"), 8000);
                }
              }
            } 
          }
        }
        // Null is a normal result here, meaning the module is offline or its type was not
        // recognised; callers must check for it.
        return _FW_EPM_A_CDP;
      }
    }

    /// <summary>
    /// Same logic as the A-port getter, but it reads GetPM_ExtBOnlineState and module info from
    /// 0x84, and it caches and addresses its result there.
    /// </summary>
    private ConSTBaseDevice _FW_EPM_B_CDP;

    /// <summary>
    /// EPM B口的CDP基础对象（根据版本信息读取CDP或者CDP-EX设备对象）
    /// </summary>
    public ConSTBaseDevice FW_EPM_B_CDP
    {
      get
      {        
        if(_FW_EPM_B_CDP==null)
        {
          lock(locker)
          {
            if(_FW_EPM_B_CDP==null)
            {
              iResponse<OnOFFLineState> online=GetPM_ExtBOnlineState();
              if(online.IsCorrect&&online.Result==OnOFFLineState.Online)
              {
                iResponse<string> i= GetModuleInfo(0x84);
                if(i.IsCorrect)
                {
                  // The same case-insensitive order as port A: CDP/PMK wins over DPS-EX/DS.
                  if(i.Result.ToUpper().Contains("CDP")||i.Result.ToUpper().Contains("PMK"))
                    _FW_EPM_B_CDP = new CDP(this.CommInstance);
                  else if(i.Result.ToUpper().Contains("DPS-EX")||i.Result.ToUpper().Contains("DS"))
                    _FW_EPM_B_CDP = new DPSEXBase(this.CommInstance);
                  if(_FW_EPM_B_CDP!=null)
                    _FW_EPM_B_CDP.Address = 0x84;
                }
                else
                {  // 读失败，说明通信有问题，默认创建控制台测试类用于测试目的
                  // Any failed module-info read gives a console test device pointed at a fixed
                  // address, not a device on this link. It is not cached, so the next get asks
                  // the real module again.
                  return new ConSTBaseDevice(IPAddress.Parse("192.168.1.1"), 8000);
                }
              }
            } 
          }
        }
        return _FW_EPM_B_CDP;
      }
    }

    /// <summary>
    /// Unlike the CDP getters, the DPS and DPS-EX getters do no online or module-type check, so
    /// they return an object on every call once the field is first set.
    /// </summary>
    private DPS _FW_EPM_A_DPS;

    /// <summary>
    /// 压力模块A的DPS对象
    /// </summary>
    public DPS FW_EPM_A_DPS
    {
      get
      {        
        if(_FW_EPM_A_DPS==null)
        {
          lock(locker)
          {
            if(_FW_EPM_A_DPS==null)
            {
              // The A and B objects differ only in Address. Both are built on this instance's
              // CommInstance, so they share its connection and settings.
              _FW_EPM_A_DPS=new DPS(this.CommInstance);
              _FW_EPM_A_DPS.Address=0x83;
            } 
          }
        }
        return _FW_EPM_A_DPS;
      }
    }

    private DPS _FW_EPM_B_DPS;

    /// <summary>
    /// B口的DPS对象
    /// </summary>
    public DPS FW_EPM_B_DPS
    {
      get
      {        
        if(_FW_EPM_B_DPS==null)
        {
          lock(locker)
          {
            if(_FW_EPM_B_DPS==null)
            {
              _FW_EPM_B_DPS=new DPS(this.CommInstance);
              _FW_EPM_B_DPS.Address=0x84;
            }             
          }
        }
        return _FW_EPM_B_DPS;
      }
    }
  
    /// <summary>
    /// Cached DPS-EX object for port A, built on first access under the shared lock with no check
    /// that the port holds such a module.
    /// </summary>
    private DPSEX _FW_EPM_A_DPSEX;

    /// <summary>
    /// A压力模块的DPS-EX对象
    /// </summary>
    public DPSEX FW_EPM_A_DPSEX
    {
      get
      {        
        if(_FW_EPM_A_DPSEX==null)
        {
          lock(locker)
          {
            if(_FW_EPM_A_DPSEX==null)
            {
              _FW_EPM_A_DPSEX=new DPSEX(this.CommInstance);
              _FW_EPM_A_DPSEX.Address=0x83;
            }  
          }
        }
        return _FW_EPM_A_DPSEX;
      }
    }

   private DPSEX _FW_EPM_B_DPSEX;

    /// <summary>
    /// B压力模块的DPS-EX对象
    /// </summary>
    public DPSEX FW_EPM_B_DPSEX
    {
      get
      {        
        if(_FW_EPM_B_DPSEX==null)
        {
          lock(locker)
          {
            if(_FW_EPM_B_DPSEX==null)
            {
              _FW_EPM_B_DPSEX=new DPSEX(this.CommInstance);
              _FW_EPM_B_DPSEX.Address=0x84;
            } 
          }
        }
        return _FW_EPM_B_DPSEX;
      }
    }

    /// <summary>
    /// 构造函数，初始化IP和Port
    /// </summary>
    /// <param name="ipAddress">IP地址</param>
    /// <param name="port">端口号</param>
    /// <param name="isConnectionOriented">是否面向连接的Socket，TCP是面向连接的Socket，UDP是无连接的Socket</param>
    public DPC2Base(IPAddress ipAddress, int port, bool isConnectionOriented) : base(ipAddress, port, isConnectionOriented)
    {
      // ConstructDefaultInfo runs after the base constructor, so its terminator, policy, retry and
      // encoding values replace whatever the base set.
      ConstructDefaultInfo();
    }

    /// <summary>
    /// 构造函数，初始化IP和Port
    /// </summary>
    /// <param name="ipAddress">IP地址</param>
    /// <param name="port">端口号</param>
    public DPC2Base(IPAddress ipAddress, int port) : base(ipAddress, port)
    {
      ConstructDefaultInfo();
    }

    /// <summary>
    /// 构造函数，初始化USB端口
    /// </summary>
    /// <param name="vid">设备Vid</param>
    /// <param name="pid">设备Pid</param>
    /// <param name="location">位置标记</param>
    public DPC2Base(ushort vid, ushort pid, string location) : base(vid, pid, location)
    {
      ConstructDefaultInfo();  
    }
    
    /// <summary>
    /// 构造函数，初始化串口
    /// </summary>
    /// <param name="serialPortName">端口名</param>
    /// <param name="baudrate">波特率</param>
    /// <param name="databits">数据位</param>
    /// <param name="stopBits">停止位</param>
    /// <param name="parity">奇偶校验位</param>
    public DPC2Base(string serialPortName, int baudrate, int databits, StopBits stopBits, Parity parity) : base(serialPortName, baudrate, databits, stopBits, parity)
    {
      ConstructDefaultInfo();     
    }

    /// <summary>
    /// 构造函数，初始化串口
    /// </summary>
    /// <param name="serialPortName">端口名</param>
    public DPC2Base(string serialPortName) : base(serialPortName,new DefaultDeviceCommSettings(false,false,true,9600,8,StopBits.Two,Parity.None))
    {
      // The base constructor already got serial defaults of 9600 baud, 8 data bits, two stop bits
      // and no parity. ConstructDefaultInfo then applies the same serial values with different
      // leading flags.
      ConstructDefaultInfo();
    }
   
    /// <summary>
    /// 构造函数，初始化指定通讯实例
    /// </summary>
    /// <param name="settings">通讯实例对象</param>
    public DPC2Base(CommSettings settings): base(settings)
    {
      ConstructDefaultInfo();
    }

    /// <summary>
    /// 构造函数，根据通讯对象初始化
    /// </summary>
    /// <param name="commInstance">通讯实例对象</param>
    public DPC2Base(ICommClient commInstance) : base(commInstance)
    {
      ConstructDefaultInfo();
    } 

    /// <summary>
    /// 设置默认发送消息尾缀、响应延时及通信策略，用于参数初始化设置
    /// </summary>
    private  void ConstructDefaultInfo()
    {
      // These defaults are applied by every constructor, whatever transport was chosen.
      SetDefaultDeviceCommSettings(new DefaultDeviceCommSettings(true,true,true,9600,8,StopBits.Two,Parity.None));
      Name = "DPC2";
      // SN starts empty and is only filled by a successful GetSN.
      SN = string.Empty;
      Tag = new object();
      // CmdPostfixs must be assigned before Policy is built, because the same array is passed to
      // the iPolicy constructor; swapping these lines would hand it the previous value.
      CmdPostfixs = new char[] {'\n'};
      Policy = new iPolicy(1000, 100, 1, CmdPostfixs);
      RetryCount = 2;
      RetryTimeSpan = 300;
      // The encoding is set on the Settings object and then pushed back through SetCommSettings,
      // so the comm client picks up UTF-8 and not just the settings object.
      CommInstance.Settings.Encoding=Encoding.UTF8; 
      CommInstance.SetCommSettings(CommInstance.Settings);
    }

    /// <summary>
    /// 判断是否是DPC2
    /// </summary>
    /// <returns>是否是DPC2</returns>
    /// <param name="versionPrefix">版本信息</param>
    public virtual bool isDPC2(string versionPrefix)
    {
      // Substring test after upper-casing, so "dpc-host 2.1" and "X DPC-HOST" both count as a DPC2
      // and "DPC2" does not.
      if (versionPrefix.ToUpper().Contains("DPC-HOST"))
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public override void Initialize()
    {
      // Initialize only turns echo support on; it sends nothing to the device.
      this.IsSupportECHO = true;
    }

    /// <summary>
    /// 检测是否存在
    /// </summary>
    /// <returns>是否存在</returns>
    public override bool Test()
    {
      // Presence means a version reply containing "DPC-HOST" (see IsExist), not merely a working
      // link.
      return IsExist();
    }

    /// <summary>
    /// 获取名字
    /// </summary>
    /// <returns>设备名字</returns>
    public override string GetName()
    {
      // Name is overwritten only on a correct reply. On failure the method returns an empty string
      // and Name keeps its previous value, initially "DPC2".
      var response = GetDiagnosticModel();
      if (response.IsCorrect)
      {
        Name = response.Result;
        return response.Result;
      }
      else
        return string.Empty;
    }
    /// <summary>
    /// 获取序列号
    /// </summary>
    /// <returns>序列号</returns>
    public override string GetSN()
    {
      // The SN property is updated only on success; a failed read returns empty and leaves SN as
      // before.
      var response = GetDiagnosticIDN();
      if (response.IsCorrect)
      {
        SN = response.Result;
        return response.Result;
      }
      else
        return string.Empty;
    }

    /// <summary>
    /// 获取设备是否存在
    /// </summary>
    /// <returns>是否存在</returns>
    public override bool IsExist()
    {
      // A failed version read and a reply from some other device both give false, so callers
      // cannot tell them apart.
      var response = GetVersion();
      if (response.IsCorrect)
      {
        if (isDPC2(response.Result))
        {
          return true;
        }
        else
          return false;
      }
      else
        return false;
    }

    /// <summary>
    /// 清除状态寄存器
    /// </summary>
    /// <returns>操作应答</returns>
    public iResponse ClearRegister()
    {
      string cmd = "*CLS";
      return OnExecuteCheckError(cmd);
    }
    /// <summary>
    /// 主机复位
    /// </summary>
    /// <returns>操作应答</returns>
    public iResponse Reset()
    {
      string cmd = "*RST";
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 获取设备LOGO
    /// </summary>
    /// <returns>操作应答</returns>
    [Obsolete]
    public iResponse GetDeviceLogo()
    {
      string cmd = "*IDN?";
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 获取设备信息列表
    /// </summary>
    /// <returns>设备信息列表</returns>
    public iResponse<List<string>> GetDeviceInfos()
    {
      // GetDeviceLogo, GetDeviceInfos, GetDeviceIDN and GetDeviceModel all send the same *IDN?
      // query and differ only in how the reply is parsed: unparsed, as a string list, as a
      // name/version tuple, or as a DeviceModel.
      string cmd = "*IDN?";
      return OnExecute<List<string>>(ParseModuleFunctionList,cmd);
    }

    /// <summary>
    /// 厂名、产品型号、序列号以及固件版本
    /// </summary>
    /// <returns>设备标识及固件版本</returns>
    public iResponse<Tuple<string, iVersion>> GetDeviceIDN()
    {
      string cmd = "*IDN?";
      return OnExecute<Tuple<string, iVersion>>(ParseVersionInfo, cmd);
    }

    /// <summary>
    /// 读取设备型号信息
    /// </summary>
    /// <returns>厂名、产品型号、序列号以及固件版本</returns>
    public iResponse<DeviceModel> GetDeviceModel()
    {
      string cmd = "*IDN?";
      return OnExecute<DeviceModel>(ParseDeviceModel, cmd);
    }

    /// <summary>
    /// 读取模块校准状态信息，ON-开启，OFF-关闭
    /// </summary>
    /// <returns>是否是数字化校准模式，true-是，false-否</returns>
    public  iResponse<bool> GetCalibratorModeState()
    {
      string cmd = "Diagnosis:Mode:CAlIbrator?";
      return OnExecute<bool>(ParseBoolFlag, cmd);
    }

    /// <summary>
    /// 设置模块为数字化校准模式
    /// </summary>
    /// <param name="value">true-数字化校准模式，false-激励状态</param>
    /// <returns>操作应答</returns>
    public iResponse SetCalibratorMode(bool value)
    {
      // The flag goes out as 1 or 0, for example "MODE:CALIbrator 1" for true.
      string cmd =$"MODE:CALIbrator {(value ? 1 : 0)}";
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 读取激励模式测量结构
    /// </summary>
    /// <returns>激励模式测量结构</returns>
    public iResponse<MeasureStruct> GetCalibratorMeasureValue()
    {
      string cmd = "CALibrator:MEASure:VALUE?";
      return OnExecute<MeasureStruct>(ParseMeasureValue, cmd);
    }

    /// <summary>
    /// 获取测量值
    /// </summary>
    /// <returns>测量值</returns>
    public iResponse<MeasureStruct> GetAllCalibratorMeasureValue()
    {
      string cmd = "DIAGnostic:CALIbrator:UPPEr:VALUe?";
      // GetAllCalibratorMeasureValue and GetACMCalibratorMeasureValue send the same diagnostic
      // query; only the parser and the result type differ.
      return OnExecute<MeasureStruct>(ParseMeasureFullValue, cmd);
    }

    /// <summary>
    /// 读取测量通道监测到的测量值
    /// </summary>
    /// <returns>交流模式测量结构</returns>
    public iResponse<MeasureACMStruct> GetACMCalibratorMeasureValue()
    {
      string cmd = "DIAGnostic:CALIbrator:UPPEr:VALUe?";
      return OnExecute<MeasureACMStruct>(ReadMeasureACM, cmd);
    }

    /// <summary>
    /// 读取热电偶通道监测到的测量值
    /// </summary>
    /// <returns>热电偶值</returns>
    public iResponse<TCValue> GetTCMeasureValue()
    {
      string cmd = "CALibrator:MEASure:VALUE?";
      // GetCalibratorMeasureValue, GetTCMeasureValue, GetRTDMeasureValue and GetACMMeasureValue
      // all send this same query, and the caller's choice of method picks the parser. The device's
      // current measure function is not read here.
      return OnExecute<TCValue>(ReadTCMeasure, cmd);
    }

    /// <summary>
    /// 读取热电阻通道监测到的测量值
    /// </summary>
    /// <returns>热电阻值</returns>
    public iResponse<RTDValue> GetRTDMeasureValue()
    {
      string cmd = "CALibrator:MEASure:VALUE?";
      return OnExecute<RTDValue>(ReadRTDMeasure, cmd);
    }

    /// <summary>
    /// 读取交流电压通道监测到的测量值
    /// </summary>
    /// <returns>交流电平值</returns>
    public iResponse<ACMValue> GetACMMeasureValue()
    {
      // The AC configuration is read first, so this costs two round trips. If that read fails, no
      // measurement is sent, and the result carries the config reply's content with Fault2002.
      var response = GetCalibrationMeasureACMConfig();
      if (!response.IsCorrect)
      {
        return new iResponse<ACMValue>(response.Content,iErrorCode.Fault2002);
      }

      string cmd = "CALibrator:MEASure:VALUE?";
      // The inline parser returns false when the reading type does not match the configured type;
      // the parsed value is still written to the out parameter.
      return this.OnExecute<ACMValue>((string[] r, out ACMValue value)=>
      {
        bool isVoltage,expectedVoltage;
        ParseACMValue(r, out value, out isVoltage);
        if(value.isDisconnect==false)
        {
          // A connected reading passes only if its voltage flag equals IsVoltageType of the
          // configured ACMType. For example, a voltage reading under a non-voltage configuration
          // gives false.
          expectedVoltage =IsVoltageType(response.Result.ACMType);
          if(isVoltage==expectedVoltage)
          {
            return true;
          }
          else
            return false;
        }
        // A disconnected reading is accepted whatever the configured type, since there is nothing
        // to compare.
        return true;
      },
      cmd);
    }

    /// <summary>
    /// 获取校准测量通道功能
    /// </summary>
    /// <returns>校准测量通道功能</returns>
    public iResponse<MeasureChannelType> GetCalibratorMeasureFunction()
    {
      string cmd = "CALibrator:MEASure:FUNCtion?";
      return OnExecute<MeasureChannelType>(ReadMeasureChannelType, cmd);
    }

    /// <summary>
    /// 设置校准测量通道功能
    /// </summary>
    /// <param name="channelType">测量通道功能</param>
    /// <returns>操作应答</returns>
    public iResponse SetCalibratorMeasureFunction(MeasureChannelType channelType)
    {
      // The enum is formatted by name through ToString, unlike the TC and ACM setters, which cast
      // their enum fields to int.
      string cmd = $"CALibrator:MEASure:FUNCtion {channelType}";
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 获取校准测量量程公用
    /// </summary>
    /// <returns>测量量程公用</returns>
    public iResponse<PhysicalQuantityRange> GetCalibrationMeasureRange()
    {
      string cmd = "CALibrator:MEASure:RANGe?";
      return OnExecute<PhysicalQuantityRange>(ReadPhysicalQuantityRange, cmd);
    }

    /// <summary>
    /// 读取校准测量热电偶配置
    /// </summary>
    /// <returns>校准测量热电偶配置</returns>
    public iResponse<TCConfig> GetCalibrationMeasureTCConfig()
    {
      string cmd = "CALibrator:MEASure:TCConfig?";
      return OnExecute<TCConfig>(ReadTCSetting, cmd);
    }

    /// <summary>
    /// 设置校准测量热电偶配置
    /// </summary>
    /// <param name="config">校准测量热电偶配置</param>
    /// <returns>操作应答</returns>
    public iResponse SetCalibrationMeasureTCConfig(TCConfig config)
    {
      // Five comma-separated fields: sensor type and resolution as text, unit by its Value, CJC
      // type as an int, then the CJC value.
      string cmd = $"CALibrator:MEASure:TCConfig {config.TCSensorType},{config.TCUnit.Value},{config.Resolution},{(int) config.CJCType},{config.CJCValue}";
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 设置校准测量热电偶配置
    /// </summary>
    /// <param name="config">校准测量热电偶配置</param>
    /// <param name="sensorType">TCSensorType枚举值的字符串</param>
    /// <returns>操作应答</returns>
    public iResponse SetCalibrationMeasureTCConfig(TCConfig config,string sensorType)
    {
      // This overload sends seven fields: the five above, the caller's raw sensorType string, then
      // WireType as an int.
      string cmd=$"CALibrator:MEASure:TCConfig {config.TCSensorType},{config.TCUnit.Value},{config.Resolution},{(int)config.CJCType},{config.CJCValue},{sensorType},{(int)config.WireType}";
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 读取校准测量交流电压配置
    /// </summary>
    /// <returns>校准测量交流电压配置</returns>
    public iResponse<ACMConfig> GetCalibrationMeasureACMConfig()
    {
      string cmd = "CALibrator:ACM:Config?";
      return OnExecute<ACMConfig>(ReadACMSetting, cmd);
    }

    /// <summary>
    /// 设置校准测量交流电压配置
    /// </summary>
    /// <param name="config">校准测量交流电压配置</param>
    /// <returns>操作应答</returns>
    public iResponse SetCalibrationMeasureACMConfig(ACMConfig config)
    {
      // Both enum fields are sent as their numeric values, for example "CALibrator:ACM:Config
      // 1,0".
      string cmd =$"CALibrator:ACM:Config {(int)config.ACMType},{(int)config.ACMPV}";
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 读取校准测量热电阻配置
    /// </summary>
    /// <returns>校准测量热电阻配置</returns>
    public iResponse<RTDConfig> GetCalibrationMeasureRTDConfig()
    {
      string cmd = "CALibrator:MEASure:RTDConfig?";
      return OnExecute<RTDConfig>(ReadRTDSetting, cmd);
    }

    /// <summary>
    /// 设置校准测量热电阻配置
    /// </summary>
    /// <param name="config">校准测量热电阻配置</param>
    /// <returns>操作应答</returns>
    public iResponse SetCalibrationMeasureRTDConfig(RTDConfig config)
    {
      // The RTD sensor type is converted by RTDSensorTypeHelper.Converter, not by ToString, before
      // the unit value, resolution and wire type as an int.
      string cmd = $"CALibrator:MEASure:RTDConfig {RTDSensorTypeHelper.Converter(config.RTDSensorType)},{config.RTDUnit.Value},{config.Resolution},{(int)config.WireType}";
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 读取频率磁感应沿设置
    /// </summary>
    /// <returns>校准测量脉冲设置</returns>
    public iResponse<PulseEdge> GetCalibrationMeasurePulseConfig()
    {
      string cmd = "CALibrator:MEASure:PULSeconfig?";
      return OnExecute<PulseEdge>(ReadPulseCountEdge, cmd);
    }

    /// <summary>
    /// 设置频率磁感应沿设置
    /// </summary>
    /// <param name="pulsEdge">脉冲设置</param>
    /// <returns>操作应答</returns>
    public iResponse SetCalibrationMeasurePulseConfig(PulseEdge pulsEdge)
    {
      string cmd = $"CALibrator:MEASure:PULSeconfig {(int) pulsEdge}";
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 读取压力模块配置信息
    /// </summary>
    /// <returns>压力模块配置信息</returns>
    public iResponse<PressureModuleConfig> GetCalibrationMeasurePressureModuleConfig()
    {
      string cmd0 = "CALibrator:MEASure:PRESsure:UNIT?";
      string cmd1 = "CALibrator:MEASure:PRESsure:RESolution?";
      string cmd2 = "CALibrator:MEASure:PRESsure:PTYPe?";
      string cmd3 = "CALibrator:MEASure:PRESsure:STABle:ENABle?";
      string cmd4 = "CALibrator:MEASure:PRESsure:STABle:CONFigure?";
      string cmd5 = "CALibrator:MEASure:PRESsure:TARE:ENABle?";
      string cmd6 = "CALibrator:MEASure:PRESsure:TARE:CONFigure?";

      // All seven queries go through one OnExecute call. ReadPressureModuleSetting receives their
      // replies, so this command order must match the order that parser reads them in.
      return OnExecute<PressureModuleConfig>(ReadPressureModuleSetting, cmd0, cmd1, cmd2, cmd3, cmd4, cmd5, cmd6);
    }

    /// <summary>
    /// 设置压力模块配置信息
    /// </summary>
    /// <param name="config">压力模块配置信息</param>
    /// <returns>操作应答</returns>
    public iResponse SetCalibrationMeasurePressureModuleConfig(PressureModuleConfig config)
    {
      // With a null config the list stays empty and an empty command array is passed on.
      List<string> cmd = new List<string>();

      if (config != null)
      {
        // A null Unit leaves the device's pressure unit unchanged, because no UNIT command is
        // added.
        if (config.Unit != null)
          cmd.Add($"CALibrator:MEASure:PRESsure:UNIT {config.Unit.Value}");

        cmd.Add($"CALibrator:MEASure:PRESsure:RESolution {config.Resolution}");

        // A PressureType whose int value is -1 means leave the type unchanged, so no PTYPe command
        // is added.
        if ((int) config.PressureType!=-1)
        {
          cmd.Add($"CALibrator:MEASure:PRESsure:PTYPe "+config.PressureType);
        }
        // Both enable commands are always sent. Each CONFigure command is added only when its
        // enable is true and its sub-config is non-null, and it always comes after its enable. For
        // example, StableEnable true with Time 5 and Tolerance 2 adds "…STABle:ENABle 1" and then
        // "…STABle:CONFigure 5,2".
        int value = config.StableEnable ? 1 : 0;
        cmd.Add($"CALibrator:MEASure:PRESsure:STABle:ENABle {value}");

        if (config.StableEnable && config.stableConfig != null)
        {
          cmd.Add($"CALibrator:MEASure:PRESsure:STABle:CONFigure {config.stableConfig.Time},{config.stableConfig.Tolerance}");
        }

        value = config.TareEnable ? 1 : 0;

        cmd.Add($"CALibrator:MEASure:PRESsure:TARE:ENABle {value}");

        if (config.TareEnable && config.tareConfig!=null)
        {
          cmd.Add($"CALibrator:MEASure:PRESsure:TARE:CONFigure {config.tareConfig.Value},{config.tareConfig.Unit.Value}");
        }
      }

      // The list is sent in the order it was built: unit, resolution, type, stable enable and
      // config, then tare enable and config.
      return OnExecuteCheckError(cmd.ToArray());
    }

    /// <summary>
    /// 获取校准测量压力单位
    /// </summary>
    /// <returns>校准测量压力单位</returns>
    public iResponse<Unit> GetCalibrationMeasurePressureUnit()
    {
      string cmd = "CALibrator:MEASure:PRESsure:UNIT?";
      return OnExecute<Unit>(ReadUnit, cmd);
    }

    /// <summary>
    /// 设置校准测量压力单位
    /// </summary>
    /// <param name="unit">校准测量压力单位</param>
    /// <returns>操作应答</returns>
    public iResponse SetCalibrationMeasurePressureUnit(Unit unit)
    {
      string cmd = $"CALibrator:MEASure:PRESsure:UNIT {unit.Value}";
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 获取校准测量压力分辨力
    /// </summary>
    /// <returns>校准测量压力分辨力</returns>
    public iResponse<int> GetCalibrationMeasurePressureResolution()
    {
      string cmd = "CALibrator:MEASure:PRESsure:RESolution?";
      return OnExecute<int>(ReadInt32, cmd);
    }

    /// <summary>
    /// 设置校准测量压力分辨力
    /// </summary>
    /// <param name="resolution">压力分辨力,取值范围: 0～5</param>
    /// <returns>操作应答</returns>
    public iResponse SetCalibrationMeasurePressureResolution(int resolution)
    {
      // The value goes out exactly as given; this method does not enforce the 0–5 range stated in
      // the doc comment.
      string cmd = $"CALibrator:MEASure:PRESsure:RESolution {resolution}";
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 获取校准测量压力类型
    /// </summary>
    /// <returns>压力类型</returns>
    public iResponse<PressureType> GetCalibrationMeasurePressurePType()
    {
      string cmd = "CALibrator:MEASure:PRESsure:PTYPe?";
      return OnExecute<PressureType>(ReadPressureType, cmd);
    }

    /// <summary>
    /// 设置校准测量压力类型
    /// </summary>
    /// <param name="pressureType">压力类型</param>
    /// <returns>操作应答</returns>
    public iResponse SetCalibrationMeasurePressurePType(PressureType pressureType)
    {
      // The pressure type is appended by its enum name, matching the PTYPe command in
      // SetCalibrationMeasurePressureModuleConfig.
      string cmd = "CALibrator:MEASure:PRESsure:PTYPe " + pressureType;
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 校准测量设置压力清零
    /// </summary>
    /// <returns>操作应答</returns>
    public iResponse SetCalibrationMeasurePressureZero()
    {
      // A bare command with no argument; OnExecuteCheckError reports whether the device accepted
      // it.
      string cmd = "CALibrator:MEASure:PRESsure:ZERO";
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 读取压力模块监测到的压力测量值的稳定状态 STABLE, NONSTABLE
    /// </summary>
    /// <returns>压力测量值的稳定状态</returns>
    public iResponse<bool?>  GetCalibrationMeasurePressureStable()
    {
      string cmd = "CALibrator:MEASure:PRESsure:STABle?";
      // Returns a nullable bool and uses the ReadZeroEnable parser to map the STABLE/NONSTABLE
      // reply.
      return OnExecute<bool?>(ReadZeroEnable, cmd);
    }

    /// <summary>
    /// 读取压力稳定性配置状态 ON-开启，OFF-关闭
    /// </summary>
    /// <returns>压力稳定性配置状态</returns>
    public iResponse<bool?> GetCalibrationMeasurePressureStableEnable()
    {
      string cmd = "CALibrator:MEASure:PRESsure:STABle:ENABle?";
      // Uses the ReadRefEnable parser for the ON/OFF stability-enable reply, giving a nullable
      // bool.
      return OnExecute<bool?>(ReadRefEnable, cmd);
    }

    /// <summary>
    /// 设置压力稳定性配置状态
    /// </summary>
    /// <param name="enable">true-开启，false-关闭</param>
    /// <returns>操作应答</returns>
    public iResponse SetCalibrationMeasurePressureStableEnable(bool enable)
    {
      int value = enable ? 1 : 0;
      string cmd = $"CALibrator:MEASure:PRESsure:STABle:ENABle {value}";
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 读取压力稳定性配置
    /// </summary>
    /// <returns>压力稳定性配置</returns>
    public iResponse<StableConfig> GetCalibrationMeasurePressureStableConfigure()
    {
      string cmd = "CALibrator:MEASure:PRESsure:STABle:CONFigure?";
      return OnExecute<StableConfig>(ReadStable, cmd);
    }

    /// <summary>
    /// 设置压力稳定性配置
    /// </summary>
    /// <param name="config">压力稳定性配置</param>
    /// <returns>操作应答</returns>
    public iResponse SetCalibrationMeasurePressureStableConfigure(StableConfig config)
    {
      // Time and tolerance are sent comma-separated, in that order, the same format the
      // module-config setter uses.
      string cmd = $"CALibrator:MEASure:PRESsure:STABle:CONFigure {config.Time},{config.Tolerance}";
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 读取压力去皮功能 ON-开启，OFF-关闭
    /// </summary>
    /// <returns>压力去皮状态</returns>
    public iResponse<bool?> GetCalibrationMeasurePressureTareEnable()
    {
      string cmd = "CALibrator:MEASure:PRESsure:TARE:ENABle?";
      // Uses the ReadTareEnable parser for the tare ON/OFF reply, giving a nullable bool.
      return OnExecute<bool?>(ReadTareEnable, cmd);
    }

    /// <summary>
    /// 设置压力去皮功能
    /// </summary>
    /// <param name="enable">是否去皮开关</param>
    /// <returns>操作应答</returns>
    public iResponse SetCalibrationMeasurePressureTareEnable(bool enable)
    {
      int value = enable ? 1 : 0;
      string cmd = $"CALibrator:MEASure:PRESsure:TARE:ENABle {value}";
      return OnExecuteCheckError(cmd);
    }

    /// <summary>
    /// 读取压力去皮值
    /// </summary>
    /// <returns>压力去皮值</returns>
    public iResponse<Pressure> GetCalibrationMeasurePressureTareConfigure()
    {
      string cmd = "CALibrator:MEASure:PRESsure:TARE:CONFigure?";
      string cmd1 = "CALibrator:MEASure:PRESsure:RESolution?";
      // The resolution is queried along with the tare value, so ReadPressure gets both replies in
      // this order; the tare reply must come first.
      return OnExecute<Pressure>(ReadPressure, cmd, cmd1);
    }

    /// <summary>
    /// 压力去皮值
    /// </summary>
    /// <param name="pressure">压力去皮值</param>
    /// <returns>操作应答</returns>
    public iResponse SetCalibrationMeasurePressureTareConfigure(Pressure pressure)
    {
      // The tare value and its unit's Value are sent comma-separated; this is the same format the
      // module-config setter uses for tare.
      string cmd = $"CALibrator:MEASure:PRESsure:TARE:CONFigure {pressure.Value},{pressure.Unit.Value}";
      return OnExecuteCheckError(cmd);
    }
  }
}
