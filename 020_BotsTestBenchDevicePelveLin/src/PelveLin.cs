/*
 * Drives firmware upgrades for a pressure instrument reached over a serial port or a socket. The
 * DPG2SCPI instance reads the serial number, model and versions, a separate LoaderUpgradeBase
 * channel flashes the host firmware, and the DPSEX helper flashes the pressure sub-module.
 * CheckUpgradeFile picks or resolves the main firmware file and caches it. LoadUpgradeFile reads
 * the cached files into memory and tags each with a version under the key "DPG", and
 * RefreshCurrentVersion and RefreshUpdateVersion compare those tags with what the device reports,
 * marking each entry with a target version or NotNeedUpgrade. Upgrade acts on those marks, host
 * first and sub-module second, reconnecting and re-reading versions after each; UpgradeInfo is the
 * shared state that every step reads and updates.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Threading.Tasks;

using Selbera.Comm.Core;
using Selbera.Tool;
using Selbera.Comm.Devices;
using Selbera.Comm.Data.Common;
using Newtonsoft.Json;

using Bots.TestBench.Device.Base;
using Bots.TestBench.Device.Upgrade;
using static Selbera.Comm.Devices.DPG2SCPIBase;
using System.Drawing;
using System.Net.Sockets;
using Bots.TestBench.Device.PelveLin.CRC;
using Bots.TestBench.Device.PelveLin.Model;
using Bots.TestBench.Device.DPSEX;
using System.Collections.Generic;
using Bots.TestBench.Util;
using Bots.TestBench.Device.PelveLin.Base;
using System.Text.RegularExpressions;
using BaseResources = Bots.TestBench.Device.Base.Properties.Resources;

namespace Bots.TestBench.Device.PelveLin
{
    /// <summary>
    /// Upgrade driver for one instrument; UpgradeInfo, CommInstance, CommConfig, UpgradeSetting,
    /// IsOpen, IsConnected and Close are inherited rather than declared here.
    /// </summary>
    public class PelveLin : UpgradeDevice
    {
        /// <summary>
        /// SCPI view of the current connection; the as-cast yields null while CommInstance is null
        /// or of another type, so every SCPI call below depends on Open having created a DPG2SCPI
        /// first.
        /// </summary>
        public DPG2SCPI PelveLinBase
        {
            get
            {
                return CommInstance as DPG2SCPI;
            }
        }

        /// <summary>
        /// Bootloader link used only by Upgrade for the host firmware. Open rebuilds it from the
        /// same settings each time: a serial link keeps data bits and parity but is forced to
        /// 115200 baud and one stop bit, while a socket link reuses address and port.
        /// </summary>
        LoaderUpgradeBase baseDevice;

        /// <summary>
        /// Host image and loader settings: LoadUpgradeFile fills FirmwareData and FrimwareCRC from
        /// the cached main file, and Upgrade passes the same object to ErasureFlash,
        /// DownloadCodeData and Verify, so the file must be loaded before flashing.
        /// </summary>
        public DownloadParameter _DownloadParameter = new DownloadParameter();

        /// <summary>
        /// Helper for the pressure sub-module; Upgrade sets its UpgradeInfo and CommConfig before
        /// each use and switches its baud rate, and LoadUpgradeFile hands it the upgrade settings.
        /// </summary>
        private DPSEX.DPSEX dpsex = new DPSEX.DPSEX();

        public PelveLin()
        {
            DeviceType = DeviceType.PRESSURE_CONSTOR;//仪器类型

            // Sub-module progress messages go through the same path as host messages, so both
            // appear in one log and one message list.
            dpsex.messageAction += ShowUpgradeMsg;
        }

        /// <summary>
        /// Main picture taken from this assembly's resources.
        /// </summary>
        public override Bitmap GetDeviceMainImage()
        {
            return Properties.Resources.main;
        }

        /// <summary>
        /// Tears down any earlier connection and rebuilds both the SCPI instance and the loader
        /// link from the current settings, so repeated calls start fresh. Returns true only when
        /// the new SCPI connection opens; ConnectStatus ends as CONNECTED or CONNECT_FAILED,
        /// including when an exception is thrown.
        /// </summary>
        public override bool Open()
        {
            ConnectStatus = ConnectStatus.CONNECTING;

            try
            {
                if (CommInstance != null)
                {
                    CommInstance.Close();
                    CommInstance = null;
                }

                //修改历史地址
                AddressChanged();

                // One settings object feeds both the SCPI instance and the loader link, so both
                // address the same port or socket endpoint.
                CommSettings commSettings = CommConfig.GetCommSettings();
                CommInstance = new DPG2SCPI(commSettings);//创建通讯实例
                if (commSettings is SerialPortCommSettings)
                    baseDevice = new LoaderUpgradeBase((commSettings as SerialPortCommSettings).PortName
                                                                    , 115200
                                                                    , (commSettings as SerialPortCommSettings).DataBits
                                                                    , StopBits.One
                                                                    , (commSettings as SerialPortCommSettings).Parity);
                else if (commSettings is SocketCommSettings)
                    baseDevice = new LoaderUpgradeBase((commSettings as SocketCommSettings).IPAddress, (commSettings as SocketCommSettings).IPPort);


                // setOK becomes true only through the Open call below; an exception thrown there
                // counts as a failed connection instead of leaving the method.
                bool setOK = false;

                if (!CommInstance.Connected)//是否连接
                {
                    try
                    {
                        setOK = CommInstance.Open();//打开连接
                    }
                    catch
                    {
                        setOK = false;
                    }
                }
                if (setOK)
                {
                    ConnectStatus = ConnectStatus.CONNECTED;
                    return true;
                }
                ConnectStatus = ConnectStatus.CONNECT_FAILED;//连接失败
                return false;
            }
            catch (Exception)
            {
                ConnectStatus = ConnectStatus.CONNECT_FAILED;//打开设备异常
                return false;
            }

        }

        public override string GetInfo()
        {
            return base.GetInfo();
        }

        public bool GetVersion(out string version)
        {
            version = string.Empty;
            iResponse<iVersion> rmv = PelveLinBase.GetiVersion();
            if (!rmv.IsCorrect)
            {
                return false;
            }
            version = rmv.Result.ToString();
            return true;
        }
        /// <summary>
        /// Sub-module version read through the host. RefreshCurrentVersion, RefreshUpdateVersion
        /// and Upgrade ignore the sub-module when this text begins with "DPG V4", and Upgrade
        /// compares it with the target after flashing.
        /// </summary>
        public bool GetDPSEXVersion(out string version)
        {
            version = string.Empty;
            iResponse<string> rmv = PelveLinBase.GetDPSEXVersion();
            if (!rmv.IsCorrect)
            {
                return false;
            }
            version = rmv.Result;
            return true;
        }

        /// <summary>
        /// 获取编号――序列号
        /// </summary>
        public override bool GetCode(out string SN)
        {
            // The serial number is read through the BaseDevice view of the SCPI instance. The
            // result is always true, so an empty or failed read shows only in SN.
            SN = ((Selbera.Comm.Devices.BaseDevice)PelveLinBase).GetSN();

            return true;
        }

        /// <summary>
        /// Model text over SCPI; a bad response leaves type empty and returns false.
        /// </summary>
        public bool GetDevType(out string type)
        {
            type = string.Empty;
            iResponse<string> rmv = PelveLinBase.GetDevType();
            if (!rmv.IsCorrect)
            {
                return false;
            }
            type = rmv.Result;
            return true;
        }

        /// <summary>
        /// Decides whether every configured upgrade file is ready and, for main files, selects or
        /// resolves the file and caches it as a side effect. Returns false without touching any
        /// file when the device is neither connected nor open, since the automatic choice needs the
        /// device version.
        /// </summary>
        public override bool CheckUpgradeFile()
        {
            bool ret = false;
            // close is true when a connection already existed on entry; only in the other case is
            // Close called before returning.
            bool close = IsConnected;
            if (!close && !IsOpen)
                return ret;
            try
            {
                // PLINQ's All yields false as soon as any file fails, and the remaining files may
                // then not be processed; a null or empty list gives false.
                if (UpgradeSetting.UpgradeFiles != null && UpgradeSetting.UpgradeFiles.Count > 0)
                    ret = UpgradeSetting.UpgradeFiles.AsParallel().All(f =>
                    {
                        // Only main files go through selection and caching; every other file is
                        // judged by its own CheckFile.
                        if (f.IsMain)
                        {
                            // A main file with updates disabled passes without any lookup.
                            if (f.IsUpdateEnable)
                            {
                                try
                                {
                                    // Local files come from a cache folder named by RemoteURL
                                    // under LocalCacheRoot; remote files are resolved through the
                                    // upgrade service.
                                    if (f.IsLocal)
                                    {
                                        #region 自动获取文件
                                        // Automatic mode picks again on every check and overwrites
                                        // LocalFilePath with the newest match.
                                        if (!f.IsManualSelected)//自动
                                        {
                                            //检查本地缓存文件路径下的符合当前硬件型号的文件――自动进行选择。
                                            //发生在已经成功连接了主机获取到型号信息的情况下。
                                            DirectoryInfo directory = new DirectoryInfo(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL));
                                            // With no cache folder, or no version from the device,
                                            // LocalFilePath keeps its previous value and the
                                            // existence test further down decides.
                                            if (Directory.Exists(directory.FullName))
                                            {
                                                if (GetVersion(out string version))
                                                {
                                                    //通过PM软件通讯获取仪器的软件程序版本
                                                    FileInfo file = null;
                                                    if (version.Contains("DPG"))
                                                    {
                                                        //DPG V4.2.0.0
                                                        List<string> split = new List<string>();
                                                        split.AddRange(version.Split('V').ToList());
                                                        int majorVersion = int.Parse(Regex.Replace(split[1].Split('.')[0], "[a-z]", "", RegexOptions.IgnoreCase));
                                                        // Among matches the file written most recently wins;
                                                        // with none, file stays null and the path is
                                                        // unchanged.
                                                        file = directory.GetFiles($"DPG V0{majorVersion}*")//符合命名规则
                                                                .OrderByDescending(file => file.LastWriteTime).FirstOrDefault();//最新时间
                                                    }
                                                    else
                                                    {
                                                        // Versions without "DPG" fall back to the newest
                                                        // file with the configured extension.
                                                        file = directory.GetFiles($"*{f.FileExtension}")//符合命名规则
                                                            .OrderByDescending(file => file.LastWriteTime).FirstOrDefault();//最新时间
                                                    }
                                                    if (file != null)
                                                    {
                                                        f.LocalFilePath = file.FullName;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Manual mode keeps the chosen file while it exists
                                            // and searches the cache only when it has gone.
                                            if (!File.Exists(f.LocalFilePath))
                                            {
                                                // Same search as automatic mode, over the same cache
                                                // folder.
                                                DirectoryInfo directory = new DirectoryInfo(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL));
                                                if (Directory.Exists(directory.FullName))
                                                {
                                                    if (GetVersion(out string version))//通过PM软件通讯获取仪器的软件程序版本
                                                    {
                                                        //检查本地缓存文件路径下的符合当前硬件型号的文件――自动进行选择。
                                                        //发生在已经成功连接了主机获取到型号信息的情况下。
                                                        FileInfo file = null;
                                                        if (version.Contains("DPG"))
                                                        {
                                                            //DPG V4.2.0.0
                                                            List<string> split = new List<string>();
                                                            split.AddRange(version.Split('V').ToList());
                                                            int majorVersion = int.Parse(Regex.Replace(split[1].Split('.')[0], "[a-z]", "", RegexOptions.IgnoreCase));
                                                            file = directory.GetFiles($"DPG V0{majorVersion}*")//符合命名规则
                                                                    .OrderByDescending(file => file.LastWriteTime).FirstOrDefault();//最新时间
                                                        }
                                                        else
                                                        {
                                                            file = directory.GetFiles($"*{f.FileExtension}")//符合命名规则
                                                                    .OrderByDescending(file => file.LastWriteTime).FirstOrDefault();//最新时间
                                                        }
                                                        if (file != null)
                                                        {
                                                            f.LocalFilePath = file.FullName;
                                                            // A replacement found here is marked as manually
                                                            // selected, so later checks keep it for as long as
                                                            // it exists.
                                                            f.IsManualSelected = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // The chosen path must exist. FileName and CachePath are
                                        // then derived from it, CachePath being the cache folder
                                        // plus that name, where LoadUpgradeFile later reads it;
                                        // CacheFile is called on the file before success is
                                        // reported.
                                        if (File.Exists(f.LocalFilePath))
                                        {
                                            f.FileName = Path.GetFileName(f.LocalFilePath);
                                            f.CachePath = Path.Combine(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL), f.FileName);
                                            UpgradeFile upgrade = f.GetFile();
                                            upgrade.CacheFile();
                                            return true;
                                        }
                                        // A missing local file fails the whole check.
                                        return false;
                                        #endregion
                                    }
                                    else
                                    {
                                        #region 自动获取文件
                                        // Remote manual mode queries the service only when the
                                        // stored remote path no longer exists.
                                        if (f.IsManualSelected)
                                        {
                                            //检查本地缓存文件路径下的符合当前硬件型号的文件――自动进行选择。
                                            //发生在已经成功连接了主机获取到型号信息的情况下。
                                            if (!UpgradeFileHelper.FileIsExist(f.UserName,
                                                                        f.Password,
                                                                        f.RemoteFilePath))
                                            {
                                                if (GetVersion(out string version))
                                                {
                                                    string sys = "DPG";
                                                    // RemoteURL is turned into backslash-separated
                                                    // segments with empty parts dropped, so "/fw/dpg/"
                                                    // becomes "fw\dpg". The service is asked for files
                                                    // of that folder, extension, system "DPG" and the
                                                    // device version.
                                                    string controller = string.Join("\\", f.RemoteURL.Replace("/", "\\").Split('\\').Where(a => !string.IsNullOrEmpty(a)).ToArray());
                                                    string store = @"Files\FirmwareProgram\" + controller;
                                                    string resultStr = UpgradeFileHelper.GetFiles(f.UserName,
                                                                                                f.Password,
                                                                                                f.RemoteServicePath,
                                                                                                "",
                                                                                                controller,
                                                                                                f.FileExtension,
                                                                                                sys,
                                                                                                "",
                                                                                                "",
                                                                                                "",
                                                                                                "",
                                                                                                version,
                                                                                                "");
                                                    // The reply is read as a JSON array; the first
                                                    // entry's FileGUID becomes a download path under
                                                    // RemoteServicePath, and an empty array leaves
                                                    // RemoteFilePath as it was.
                                                    if (!string.IsNullOrEmpty(resultStr))
                                                    {
                                                        JsonSerializerSettings settings = new JsonSerializerSettings
                                                        {
                                                            NullValueHandling = NullValueHandling.Ignore,
                                                            TypeNameHandling = TypeNameHandling.Auto
                                                        };
                                                        dynamic result = JsonConvert.DeserializeObject(resultStr);
                                                        if (result.Count > 0)
                                                        {
                                                            string guids = result[0]["FileGUID"].Value;
                                                            f.RemoteFilePath = f.RemoteServicePath + "api/upgradeFile/Download/" + guids;
                                                            f.IsManualSelected = true;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Automatic remote mode queries again whenever the
                                            // stored file is not the latest, and leaves
                                            // IsManualSelected unset, so the next check queries
                                            // again too.
                                            if (!UpgradeFileHelper.FileIsLatest(f.UserName,
                                                                    f.Password,
                                                                    f.RemoteFilePath))
                                            {
                                                if (GetVersion(out string version))
                                                {
                                                    string sys = "DPG";
                                                    string controller = string.Join("\\", f.RemoteURL.Replace("/", "\\").Split('\\').Where(a => !string.IsNullOrEmpty(a)).ToArray());
                                                    string store = @"Files\FirmwareProgram\" + controller;
                                                    string resultStr = UpgradeFileHelper.GetFiles(f.UserName,
                                                                                                f.Password,
                                                                                                f.RemoteServicePath,
                                                                                                "",
                                                                                                controller,
                                                                                                f.FileExtension,
                                                                                                sys,
                                                                                                "",
                                                                                                "",
                                                                                                "",
                                                                                                "",
                                                                                                version,
                                                                                                "");
                                                    if (!string.IsNullOrEmpty(resultStr))
                                                    {
                                                        JsonSerializerSettings settings = new JsonSerializerSettings
                                                        {
                                                            NullValueHandling = NullValueHandling.Ignore,
                                                            TypeNameHandling = TypeNameHandling.Auto
                                                        };
                                                        dynamic result = JsonConvert.DeserializeObject(resultStr);
                                                        if (result.Count > 0)
                                                        {
                                                            string guids = result[0]["FileGUID"].Value;
                                                            f.RemoteFilePath = f.RemoteServicePath + "api/upgradeFile/Download/" + guids;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // The stored path, new or old, must pass FileIsLatest; its
                                        // server-side file name then fixes CachePath, the same way
                                        // as for local files.
                                        if (UpgradeFileHelper.FileIsLatest(
                                                f.UserName,
                                                f.Password,
                                                f.RemoteFilePath))
                                        {
                                            f.FileName = UpgradeFileHelper.GetFileName(f.UserName,
                                                                                  f.Password,
                                                                                  f.RemoteFilePath);
                                            f.CachePath = Path.Combine(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL), f.FileName);
                                            UpgradeFile upgrade = f.GetFile();
                                            upgrade.CacheFile();
                                            return true;
                                        }
                                        return false;
                                        #endregion
                                    }
                                }
                                catch
                                {
                                    // Any exception during lookup, parsing or caching counts as
                                    // this file not being ready.
                                    return false;
                                }
                            }
                            else//不需要升级，直接返回成功
                            {
                                return true;
                            }
                        }
                        return f.CheckFile();
                    });
                else
                    ret = false;
            }
            catch
            {
                ret = false;
            }
            // Close runs only when no connection existed on entry, so a connection the caller
            // already had stays open.
            if (!close)
                Close();
            return ret;
        }

        /// <summary>
        /// Fills device details and current versions in one session and then closes; when IsOpen is
        /// false, UpgradeInfo is returned unchanged.
        /// </summary>
        public override UpgradeInfo GetUpgradeInfo()
        {
            if (IsOpen)
            {
                RefreshMainInformation();//设备信息设置
                RefreshCurrentVersion();//当前固件程序版本信息设置
                Close();
            }
            return UpgradeInfo;
        }

        /// <summary>
        /// Stores serial number and model under the keys "Code" and "Type". Read failures are not
        /// reported: an empty string is stored instead. Progress shows as indeterminate while the
        /// reads run.
        /// </summary>
        public override UpgradeInfo RefreshMainInformation()
        {
            bool close = IsConnected;
            if (!close && !IsOpen)
            {
                return UpgradeInfo;
            }
            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;

            #region 编号――序列号
            string code = "";
            GetCode(out code);
            MainInfo mic = new MainInfo();
            mic.Key = "Code";
            mic.Name = BaseResources.SerialNumber;
            mic.Info = code;
            // An existing entry keeps its object and name; only Info is replaced.
            if (UpgradeInfo.MainInfoIsContains(mic))
            {
                UpgradeInfo.MainInfoDic["Code"].Info = mic.Info;
            }
            else
            {
                UpgradeInfo.AddMainInfo(mic);
            }
            LogClass.WriteLog("当前的设备编号为" + UpgradeInfo.MainInfoDic["Code"].Info);
            #endregion

            #region 型号
            string type = "";
            GetDevType(out type);
            MainInfo mio = new MainInfo();
            mio.Key = "Type";
            mio.Name = BaseResources.Model;
            mio.Info = type;
            if (UpgradeInfo.MainInfoIsContains(mio))
            {
                UpgradeInfo.MainInfoDic["Type"].Info = mio.Info;
            }
            else
            {
                UpgradeInfo.AddMainInfo(mio);
            }
            LogClass.WriteLog("当前的设备类型为" + type);
            #endregion

            UpgradeInfo.ProgressIsIndeterminate = false;
            UpgradeInfo.IsProgress = false;
            // Close runs only when no connection existed on entry.
            if (!close)
            {
                Close();
            }
            return UpgradeInfo;
        }

        /// <summary>
        /// Records what the device reports now: host firmware under "MainFirmware" and, when the
        /// pressure module is online, its version under "SubModule". IsUpgrading is held true while
        /// this runs and cleared on both return paths.
        /// </summary>
        public override UpgradeInfo RefreshCurrentVersion()
        {
            IsUpgrading = true;
            bool close = IsConnected;
            if (!close && !IsOpen)
            {
                IsUpgrading = false;
                return UpgradeInfo;
            }
            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;

            #region 主机软件版本
            // A failed host read leaves any MainFirmware entry as it was.
            if (GetVersion(out string version))
            {
                VersionInfo vio = new VersionInfo();
                vio.Key = "MainFirmware";
                vio.Name = BaseResources.FirmwareVersion;
                vio.CurrentVersion = version.Split(',')[0];
                if (UpgradeInfo.VersionInfoIsContains(vio))
                {
                    UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion = vio.CurrentVersion;
                }
                else
                {
                    UpgradeInfo.AddVersionInfo(vio);
                }
                LogClass.WriteLog("当前固件程序软件版本为" + UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion);
            }
            #endregion

            #region DPS-EX软件版本
            // A module version starting with "DPG V4" is not recorded, so no SubModule entry is
            // created for it, and an existing entry keeps its old value.
            if (PressureModelIsOnline())//压力模块是否在线
            {
                if (GetDPSEXVersion(out string moduleVersion))
                {
                    if (!moduleVersion.StartsWith("DPG V4"))
                    {
                        VersionInfo vio = new VersionInfo();
                        vio.Key = "SubModule";
                        vio.Name = BaseResources.SubModule;
                        vio.CurrentVersion = moduleVersion;
                        if (UpgradeInfo.VersionInfoIsContains(vio))
                        {
                            UpgradeInfo.VersionInfoDic["SubModule"].CurrentVersion = vio.CurrentVersion;
                        }
                        else
                        {
                            UpgradeInfo.AddVersionInfo(vio);
                        }
                    }
                }
            }
            #endregion

            UpgradeInfo.ProgressIsIndeterminate = false;
            UpgradeInfo.IsProgress = false;
            if (!close)
            {
                Close();
            }
            IsUpgrading = false;
            return UpgradeInfo;
        }

        /// <summary>
        /// Marks each entry's UpgradeVersion with the file version when it differs from the current
        /// one, or with NotNeedUpgrade when it matches or the file is disabled; Upgrade acts only
        /// on entries not marked NotNeedUpgrade. CheckUpgradeFile runs first, so files are selected
        /// and cached as part of this refresh.
        /// </summary>
        public override UpgradeInfo RefreshUpdateVersion()
        {
            IsUpgrading = true;
            bool close = IsConnected;
            if (!close && !IsOpen)
            {
                IsUpgrading = false;
                return UpgradeInfo;
            }
            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;

            #region 主机 更新版本
            // When CheckUpgradeFile fails, MainFirmware's UpgradeVersion is left as it was.
            if (this.CheckUpgradeFile())
            {
                //主机。版本，一般升级文件中主机文件只有一个。
                UpgradeFile file = this.UpgradeSetting.GetMainUpgradeFile();
                if (file != null && file.IsUpdateEnable)
                {
                    //是否包含主机版本
                    if (UpgradeInfo.VersionInfoIsContains("MainFirmware"))
                    {
                        string updateVersion = file.Versions.Where(v => v.Key.Contains("DPG")).Select(v => v.Value).FirstOrDefault();
                        if (!string.IsNullOrEmpty(updateVersion))
                        {
                            if (updateVersion != UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion)
                                UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion = updateVersion;
                            else
                                UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion = BaseResources.NotNeedUpgrade;
                        }
                        LogClass.WriteLog("当前固件程序软件将升级的版本为" + UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion);
                    }
                }
                else
                {
                   // A missing or disabled main file marks the host as not needing an upgrade;
                   // this indexer relies on a MainFirmware entry from an earlier
                   // RefreshCurrentVersion.
                   UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion = BaseResources.NotNeedUpgrade;
                }
            }
            #endregion

            #region DPS-EX 模块 更新版本
            if (PressureModelIsOnline())
            {
                if (GetDPSEXVersion(out string currentMudleVersion))
                {
                    if (!currentMudleVersion.StartsWith("DPG V4"))
                    {
                        // The sub-module file is found by a FileName starting with "DPS-EX", while
                        // its version comes from the file with the key "DPSEXUPDATE"; both must be
                        // present for a target version to be set.
                        if (UpgradeSetting.UpgradeFiles.FirstOrDefault(o => o.FileName.StartsWith("DPS-EX")) != null
                                && UpgradeSetting.UpgradeFiles.FirstOrDefault(o => o.FileName.StartsWith("DPS-EX")).IsUpdateEnable)
                        {
                            if (UpgradeInfo.VersionInfoIsContains("SubModule"))
                            {
                                UpgradeFile file = this.UpgradeSetting.GetUpgradeFile("DPSEXUPDATE", false);
                                if (file != null)
                                {
                                    string updateVersion = file.Versions.Where(v => v.Key.Contains("DPG")).Select(v => v.Value).FirstOrDefault();
                                    if (!string.IsNullOrEmpty(updateVersion))
                                    {
                                        if (updateVersion != UpgradeInfo.VersionInfoDic["SubModule"].CurrentVersion)
                                            UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion = updateVersion;
                                        else
                                            UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion = BaseResources.NotNeedUpgrade;
                                    }
                                    LogClass.WriteLog("当前DPS-EX软件将升级的版本为" + UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion);
                                }
                            }
                        }
                        else
                        {
                            // A missing or disabled sub-module file marks an existing entry as not
                            // needing an upgrade.
                            if (UpgradeInfo.VersionInfoDic.ContainsKey("SubModule"))
                                UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion = BaseResources.NotNeedUpgrade;
                            LogClass.WriteLog("当前DPS-EX软件将升级的版本为" + UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion);
                        }
                    }
                }
            }
            else
            {
                // With the module offline the SubModule entry is removed, and that removal is what
                // makes Upgrade skip the sub-module step.
                if (UpgradeInfo.VersionInfoDic.ContainsKey("SubModule"))
                    UpgradeInfo.VersionInfoDic.Remove("SubModule");
            }

            #endregion

            UpgradeInfo.ProgressIsIndeterminate = false;
            UpgradeInfo.IsProgress = false;
            if (!close)
            {
                Close();
            }
            IsUpgrading = false;
            return UpgradeInfo;
        }

        /// <summary>
        /// Only switches the progress flags and closes when no connection existed on entry; no
        /// device data is read here.
        /// </summary>
        public override UpgradeInfo InitializationMainInformation()
        {
            bool close = IsConnected;
            if (!close && !IsOpen)
            {
                return UpgradeInfo;
            }
            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;

            UpgradeInfo.ProgressIsIndeterminate = false;
            UpgradeInfo.IsProgress = false;
            if (!close)
            {
                Close();
            }
            return UpgradeInfo;
        }

        /// <summary>
        /// Runs the upgrade from the marks set by RefreshUpdateVersion: host firmware first through
        /// the loader link, then the pressure sub-module through DPSEX, each followed by a
        /// reconnect and a version read. Every return, including failures and exceptions, passes
        /// through finally, which clears progress, writes the after-upgrade log, closes the
        /// connection and resets IsUpgrading and RequestStopUpgrade.
        /// </summary>
        public override UpgradeInfo Upgrade()
        {
            // Open also rebuilds baseDevice, so the loader link matches the current settings
            // before it is used.
            Open();
            IsUpgrading = true;
            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;
            UpgradeInfo.UpgradeResult = UpgradeResult.NONE;
            // The same timestamp ties the in-progress log to the after-upgrade log written in
            // finally.
            DateTime upgradedTime = DateTime.Now;//升级的时间

            try
            {
                // Host flashing runs only when RefreshUpdateVersion left a target version; a
                // NotNeedUpgrade mark goes straight to the sub-module check.
                if (UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion != BaseResources.NotNeedUpgrade)
                {
                    #region 保存升级中 日志
                    SaveInUpgradingLog(upgradedTime);
                    #endregion

                    UpgradeInfo.ClearUpgradeMsgs();
                    UpgradeInfo.ProgressBarValueStr = string.Empty;
                    DateTime now = DateTime.Now;
                    ShowUpgradeMsg(BaseResources.BeginUpgrade, now.ToString());

                    // The SCPI command switches the instrument into its bootloader, and the SCPI
                    // link is closed before the loader link opens on the same port or socket.
                    PelveLinBase.EnterBootloader();
                    Close();

                    // From here on the loader protocol runs on baseDevice instead of the SCPI
                    // instance.
                    baseDevice.Open();

                    // Over a socket the DPSEX helper sets 115200 baud before the loader handshake;
                    // the rate is set back to 9600 after confirm.
                    if (CommConfig.GetCommSettings() is SocketCommSettings)
                    {
                        dpsex.UpgradeInfo = UpgradeInfo;
                        dpsex.CommConfig = CommConfig;
                        dpsex.ChangeBaudRate(115200);
                    }
                    if (!baseDevice.Handshake())
                    {
                        UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;//升级失败
                        return UpgradeInfo;
                    }
                    string version = string.Empty;
                    // The loader version is only shown; a failed read does not stop the upgrade.
                    if (baseDevice.GetLoaderVersion(ref version))
                    {
                        ShowUpgradeMsg(BaseResources.Host + " Loader " + BaseResources.Version, version);
                    }
                    // Erasing uses _DownloadParameter, which LoadUpgradeFile must already have
                    // filled with the image; on failure RunApplication is called so the instrument
                    // leaves the bootloader.
                    if (baseDevice.ErasureFlash(_DownloadParameter))
                    {
                        ShowUpgradeMsg(BaseResources.Host, BaseResources.EraseInternalFlashOk);
                    }
                    else
                    {
                        baseDevice.RunApplication();
                        ShowUpgradeMsg(BaseResources.Host, BaseResources.EraseInternalFlashFailed);
                        UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;//升级失败
                        return UpgradeInfo;
                    }
                    // Packet download and verify, with their retry limits, happen in
                    // DownloadCodeData.
                    if (!DownloadCodeData(BaseResources.Host, BaseResources.DownloadInternalFlash2))
                    {
                        baseDevice.RunApplication();
                        ShowUpgradeMsg(BaseResources.Host, BaseResources.UpgradeDownloadError);
                        UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;//升级失败
                        return UpgradeInfo;
                    }

                    // Confirm is the last loader step; only after it succeeds is the application
                    // started and the device reconnected.
                    if (baseDevice.Confirm())
                    {
                        ShowUpgradeMsg(BaseResources.Host, BaseResources.ConfirmOk);
                    }
                    else
                    {
                        baseDevice.RunApplication();
                        UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;//升级失败
                        return UpgradeInfo;
                    }
                    //网口测试仪器升级子模块速度是9600，所以下载完成后改成9600
                    if (CommConfig.GetCommSettings() is SocketCommSettings)
                    {
                        dpsex.UpgradeInfo = UpgradeInfo;
                        dpsex.CommConfig = CommConfig;
                        dpsex.ChangeBaudRate(9600);
                    }
                    // Two-second pauses separate starting the application, closing the loader link
                    // and the first reconnect attempt.
                    baseDevice.RunApplication();
                    Task.Delay(2000).Wait();
                    baseDevice.Close();
                    Task.Delay(2000).Wait();
                    // Each pass tries Open, waits 1 s and reads the version, keeping the
                    // connection once that works. The count test runs after a 2 s pause with count
                    // 0, 1 and so on and fails at 501, so there are at most 502 attempts, about 17
                    // minutes of pauses alone.
                    int count = 0;
                    while (true)
                    {
                        if (Open())
                        {
                            Task.Delay(1000).Wait();
                            if (GetVersion(out string currentVersion))
                            {
                                break;
                            }
                            Close();
                        }
                        Task.Delay(2000).Wait();
                        if (count > 500)
                        {
                            UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;//升级失败
                            return UpgradeInfo;
                        }
                        count++;
                    }
                }
                #region 子模块升级
                // Sub-module flashing runs only while RefreshUpdateVersion kept a SubModule entry
                // with a target version, whether the host step ran or was skipped.
                if (UpgradeInfo.VersionInfoIsContains("SubModule") && 
                    UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion != BaseResources.NotNeedUpgrade)
                {
                    #region DPS-EX 升级
                    // The SCPI link is closed so the DPSEX helper can use the channel at 9600
                    // baud.
                    Close();
                    System.Threading.Thread.Sleep(1000);
                    dpsex.UpgradeInfo = UpgradeInfo;
                    dpsex.CommConfig = CommConfig;
                    dpsex.ChangeBaudRate(9600);
                    // If the helper cannot put the module into its bootloader, the whole
                    // sub-module block is skipped.
                    if (dpsex.EnterBootloder(129))
                    {
                        dpsex.Close();
                        // The host is briefly reopened to send SetPMUpdateRun, then closed again,
                        // with a 200 ms pause before the helper opens its own link.
                        Open();
                        PelveLinBase.SetPMUpdateRun();
                        Close();
                        System.Threading.Thread.Sleep(200);
                        dpsex.Open();
                        #region 握手
                        // Loader handshake: after a 2 s pause the version is polled every 2 s
                        // while less than 15 s have passed since startTime, and the first
                        // successful read ends the loop. An elapsed time over 15 s after the loop
                        // counts as a timeout.
                        DateTime startTime = DateTime.Now;
                        System.Threading.Thread.Sleep(2000);
                        string version = string.Empty;
                        while ((DateTime.Now - startTime).TotalSeconds < 15)
                        {
                            if (dpsex.GetLoaderVersion(out version))
                            {
                                ShowUpgradeMsg(BaseResources.Bootloader + " " + BaseResources.Version, version);
                                break;
                            }
                            System.Threading.Thread.Sleep(2000);
                        }
                        if ((DateTime.Now - startTime).TotalSeconds > 15)//超时
                        {
                            dpsex.RunApplication();
                            ShowUpgradeMsg(BaseResources.Bootloader + " " + BaseResources.Version, 
                                BaseResources.GetFailed);
                            UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;//升级失败
                            return UpgradeInfo;
                        }
                        #endregion
                        #region 获取内部flash参数
                        ShowUpgradeMsg(BaseResources.Bootloader, BaseResources.UpgradeGetDownloadParameters);
                        // The module's packet size, packet timeout and erase timeout shape the
                        // file split, the erase and both downloads below.
                        CSTLoaderV2InternalFlash parameters = new CSTLoaderV2InternalFlash();
                        if (dpsex.GetInternalFlashParameters(out parameters))
                        {
                            ShowUpgradeMsg(BaseResources.Bootloader,
                                string.Format(BaseResources.UpgradeDownloadParameters1
                                                            , parameters.PackageMaxLength
                                                            , parameters.PackageMaxTimeout
                                                            , parameters.ErasureFlashTimeout));
                        }
                        else
                        {
                            dpsex.RunApplication();
                            ShowUpgradeMsg(BaseResources.Bootloader, BaseResources.UpgradeGetDownloadParametersFail1);
                            UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;//升级失败
                            return UpgradeInfo;
                        }
                        #endregion
                        #region 升级文件内容解析
                        /*
                       * 读取升级文件
                       */
                        byte[] content1;
                        ushort contentLength1;
                        byte[] content2;
                        ushort contentLength2;
                        // The DPSEXUPDATE file is split into two parts with their lengths:
                        // content1 is sent as the vector table and content2 as the code. The
                        // lengths are ushort, so each part is at most 65535 bytes.
                        if (!dpsex.ReadUpgradeFile(UpgradeSetting.GetUpgradeFile("DPSEXUPDATE", false)
                                                        , parameters
                                                        , BaseResources.UpgradePackage
                                                        , out content1
                                                        , out contentLength1
                                                        , out content2
                                                        , out contentLength2))
                        {
                            dpsex.RunApplication();
                            ShowUpgradeMsg(BaseResources.UpgradePackage, BaseResources.UpgradeFileReadFailed);
                            UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;//升级失败
                            return UpgradeInfo;
                        }
                        #endregion
                        #region 擦出内部flash
                        if (dpsex.ErasureInternalFlash(parameters.ErasureFlashTimeout))
                        {
                            ShowUpgradeMsg(BaseResources.Bootloader, BaseResources.EraseInternalFlashOk);
                        }
                        else
                        {
                            dpsex.RunApplication();
                            ShowUpgradeMsg(BaseResources.Bootloader, BaseResources.EraseInternalFlashFailed);
                            UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;//升级失败
                            return UpgradeInfo;
                        }
                        #endregion
                        #region 下载升级包
                        // && sends the code only after the vector table succeeds; a failure in
                        // either restarts the application and fails the upgrade.
                        if (dpsex.DownloadVectorTableData(content1, contentLength1, parameters, BaseResources.Bootloader, BaseResources.DownloadInternalFlash1)
                            && dpsex.DownloadCodeData(content2, contentLength2, parameters, BaseResources.Bootloader, BaseResources.DownloadInternalFlash2))
                        {
                            dpsex.DownloadConfirm();
                        }
                        else
                        {
                            dpsex.RunApplication();
                            ShowUpgradeMsg(BaseResources.Bootloader, BaseResources.EraseInternalFlashFailed);
                            UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;//升级失败
                            return UpgradeInfo;
                        }
                        #endregion
                        // After a successful download the application is started, the helper's
                        // link is closed and the host reopened.
                        dpsex.RunApplication();
                        #region 重新打开主机
                        dpsex.Close();
                        System.Threading.Thread.Sleep(200);
                        Open();
                        // DiagnosticReset is sent over SCPI, then a 3 s pause comes before the
                        // version polling.
                        PelveLinBase.DiagnosticReset();
                        System.Threading.Thread.Sleep(3000);
                        int count = 0;
                        // The first version that can be read must equal the target exactly, or the
                        // upgrade fails at once; unreadable versions are retried every 2 s, up to
                        // 502 attempts as in the host loop.
                        string updateVersion = UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion;
                        while (true)
                        {
                            if (GetDPSEXVersion(out string currentVersion))
                            {
                                if (currentVersion == updateVersion)
                                {
                                    break;
                                }
                                else
                                {
                                    UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;//升级失败
                                    return UpgradeInfo;
                                }
                            }
                            Task.Delay(2000).Wait();
                            if (count > 500)
                            {
                                UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;//升级失败
                                return UpgradeInfo;
                            }
                            count++;
                        }
                        #endregion
                    }
                    #endregion
                }
                #endregion
                // Reached when neither step failed, including when both were marked
                // NotNeedUpgrade.
                DateTime now1 = DateTime.Now;
                ShowUpgradeMsg(BaseResources.UpgradeComplete, now1.ToString());
                UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_SUCCESS;//升级成功
                return UpgradeInfo;
            }
            catch
            {
                // Any exception in either step, such as a dropped link, ends as UPGRADE_FAILED.
                UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;//升级异常
                return UpgradeInfo;
            }
            finally
            {
                UpgradeInfo.ProgressIsIndeterminate = false;
                UpgradeInfo.IsProgress = false;
                // On success the versions are read again so UpgradeInfo shows what is now
                // installed; this runs before Close because the read needs the open link.
                if (UpgradeInfo.UpgradeResult == UpgradeResult.UPGRADE_SUCCESS)
                {
                    RefreshCurrentVersion();
                }

                #region 保存升级后 日志
                SaveUpgradedLog(upgradedTime);
                #endregion

                // Close runs last on every path, so Upgrade leaves no connection open.
                Close();
                IsUpgrading = false;
                if (RequestStopUpgrade) RequestStopUpgrade = false;
            }

        }
        /// <summary>
        /// 压力模块是否在线
        /// </summary>
        private bool PressureModelIsOnline()
        {
            // A bad response counts as offline, which makes the callers skip or remove the
            // SubModule entry.
            iResponse<bool> rr = PelveLinBase.GetPressureModelIsOnline();
            if (!rr.IsCorrect)
            {
                return false;
            }
            return rr.Result;
        }
        /// <summary>
        /// 下载固件数据
        /// </summary>
        private bool DownloadCodeData(string msgName, string msgContent)
        {
            ShowUpgradeMsg(msgName, msgContent);
            uint downloadedIndex = 0;//已下载 位置
            // tryCount is shared by all packets and verify attempts, not reset per packet. The
            // tenth failure ends the download, after nine retries.
            int tryCount = 0;
            while (true)
            {
                // The outer loop repeats only when a verify fails, sending the whole image again.
                ushort pacLen = _DownloadParameter.MaxPackageLength;
                #region 每个数据进行升级
                UpgradeInfo.ProgressIsIndeterminate = false;
                UpgradeInfo.ProgressMaximum = 100;
                UpgradeInfo.ProgressMinimum = 0;
                UpgradeInfo.ProgressValue = 0;
                // Worked example: 1000 bytes with a maximum of 256 go out at offsets 0, 256, 512
                // and 768, and the last packet is trimmed to 232 bytes. An empty image sends
                // nothing and goes straight to verify.
                while (downloadedIndex < _DownloadParameter.FirmwareData.Length)
                {
                    if (_DownloadParameter.FirmwareData.Length - downloadedIndex < pacLen)//发送长度小于最大长度
                        pacLen = (ushort)(_DownloadParameter.FirmwareData.Length - downloadedIndex);
                    // Progress is set before each packet: at offset 512 of 1000 it is 51.2; 100 is
                    // never set here.
                    float value = ((float)downloadedIndex / (float)_DownloadParameter.FirmwareData.Length) * 100;
                    //已升级进度
                    UpgradeInfo.ProgressValue = value;
                    if (!baseDevice._CppiV3Entity.Download(_DownloadParameter.FlashStartAddress + downloadedIndex,
                                                        _DownloadParameter.FirmwareData, downloadedIndex, pacLen,
                                                        _DownloadParameter.MaxPackageResponseTimeMilliSecond))
                    {
                        if (tryCount > 8) return false;
                        tryCount++;
                        System.Threading.Thread.Sleep(1000);
                        // A failed packet is resent at the same offset after a 1 s pause, since
                        // downloadedIndex advances only on success.
                        continue;
                    }
                    downloadedIndex += pacLen;
                }

                #endregion
                // Verify reports no percentage, so the bar switches to indeterminate.
                UpgradeInfo.ProgressIsIndeterminate = true;
                // A failed verify resends the whole image from offset 0, counting against tryCount.
                if (!baseDevice.Verify(_DownloadParameter))
                {
                    if (tryCount > 8) return false;
                    tryCount++;
                    // Restarting from offset 0 also resets pacLen to the maximum at the top of the
                    // outer loop.
                    downloadedIndex = 0;
                    continue;
                }
                break;
            }
            return true;
        }

        /// <summary>
        /// Reads each cached upgrade file into memory in parallel, each under its FileLock and
        /// skipped when already marked IsAnalyzed. Main and DPSEXUPDATE files are tagged with a
        /// version under the key "DPG", which RefreshUpdateVersion later compares, and the main
        /// file also fills _DownloadParameter for the host flash.
        /// </summary>
        public override void LoadUpgradeFile()
        {
            if (this.UpgradeSetting.UpgradeFiles != null && this.UpgradeSetting.UpgradeFiles.Count > 0)
            {
                this.UpgradeSetting.UpgradeFiles.AsParallel().ForAll(upgrade =>
                {
                    UpgradeFile file = upgrade.GetFile();
                    if (file != null)
                    {
                        lock (file.FileLock)
                        {
                            if (!file.IsAnalyzed)
                            {
                                if (file.IsMain)
                                {
                                    if (File.Exists(file.CachePath))
                                    {
                                        file.FileContent = File.ReadAllBytes(file.CachePath);
                                        //取文件尾偏移之后的数据
                                        uint count = (uint)(file.FileContent.LongLength - _DownloadParameter.OffsetOfFile);
                                        _DownloadParameter.FirmwareData = new byte[count];
                                        //拷贝文件内容 
                                        Array.Copy(file.FileContent, _DownloadParameter.OffsetOfFile, _DownloadParameter.FirmwareData, 0, count);
                                        // The CRC-16/CCITT-FALSE covers only the copied image, not
                                        // the skipped bytes, and is kept in FrimwareCRC of the
                                        // parameter object later passed to ErasureFlash and
                                        // Verify.
                                        _DownloadParameter.FrimwareCRC = (ushort)CRC16.CCITT_FALSE.CheckSum(_DownloadParameter.FirmwareData, 0, _DownloadParameter.FirmwareData.Length);


                                        string content = File.ReadAllText(file.CachePath);
                                        string code = string.Empty;
                                        string regStr = "(DPG V4\\d*\\.\\d+\\.\\d+\\.\\d+)";
                                        Regex reg = new Regex(regStr);
                                        foreach (Match m in reg.Matches(content))
                                        {
                                            GroupCollection gc = m.Groups;
                                            for (int i = 1; i < gc.Count; i++)
                                            {
                                                if (gc[i].Value.ToString() != null && gc[i].Value.ToString().Length > 0) code = gc[i].Value.ToString();
                                            }
                                        }
                                        file.AddVersion("DPG", code);
                                    }
                                }
                                else if (file.FileKey == "DPSEXUPDATE")
                                {
                                    ((UpgradeDevice)dpsex).UpgradeSetting = UpgradeSetting;
                                    file.FileContent = File.ReadAllBytes(file.CachePath);
                                    string content = File.ReadAllText(file.CachePath);
                                    string code = string.Empty;
                                    // Either a "DS-<digits> V" or a "DPS-EX V" four-part version
                                    // is accepted; of the two groups only the non-empty one is
                                    // taken, and the last match in the file wins. The result is
                                    // also stored under "DPG", the key RefreshUpdateVersion reads
                                    // for the sub-module.
                                    string regStr = "(DS\\-\\d+ V\\d+\\.\\d+\\.\\d+\\.\\d+)|(DPS-EX V\\d+\\.\\d+\\.\\d+\\.\\d+)";
                                    Regex reg = new Regex(regStr);
                                    foreach (Match m in reg.Matches(content))
                                    {
                                        GroupCollection gc = m.Groups;
                                        for (int i = 1; i < gc.Count; i++)
                                        {
                                            if (gc[i].Value.ToString() != null && gc[i].Value.ToString().Length > 0) code = gc[i].Value.ToString();
                                        }
                                    }
                                    file.AddVersion("DPG", code);
                                }
                                else
                                {
                                    // Any other file is loaded only as bytes, with no version tag.
                                    file.FileContent = File.ReadAllBytes(file.CachePath);
                                }
                            }
                        }
                    }
                });


            }

        }

        /// <summary>
        /// Each progress message goes to three places: the log as "name:text", CurrentPosition and
        /// the UpgradeInfo message list. DPSEX messages arrive here too through messageAction.
        /// </summary>
        private void ShowUpgradeMsg(string message1, string message2)
        {
            LogClass.WriteLog(message1 + ":" + message2);
            CurrentPosition = message1 + ":" + message2;
            UpgradeInfo.AddUpgradeMsgs(new UpgradeMsg(message1, message2));
        }
    }
}
