/*
 * Drives one firmware device over a PGC2Base link: it connects and reads identity and versions,
 * decides whether a cached upgrade package is newer, and pushes that package to the device. The
 * upgrade flow runs IsUpgradable, then LoadUpgradeFile to unpack the main package and record its
 * versions, then UpgradeFileCheck and RefreshUpdateVersion to fill the target versions, and
 * finally Upgrade. Upgrade sends the file in Base64 chunks, confirms the received length, starts
 * the update and then reconnects repeatedly until the reported version matches the target. The
 * shared UpgradeInfo object carries main info, current and target versions, progress flags and
 * user messages between these calls. The IsMatchVersion flag, set while unpacking, changes how the
 * sub-module version is compared later.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Text.RegularExpressions;
using Bots.TestBench.Device.Base;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Data;
using Bots.TestBench.Device.Base.Properties;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.Util;
using Bots.TestBench.Util.IO.Zip;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.PGC2;
using Selbera.Tool;
using Selbera.Comm.Data.Common;

namespace Bots.TestBench.Device
{
    /// <summary>
    /// 固件主设备
    /// </summary>
    public class ConST283 : UpgradeDevice
    {
        /// <summary>
        /// 初始化固件设备对象
        /// </summary>
        public ConST283()
            : base()
        {
            // Set to Firmware here, so the DPC branch of GetDUTSN runs only after something else
            // changes DeviceType.
            DeviceType = DeviceType.Firmware;
        }

        /// <summary>
        /// 通讯对象
        /// </summary>
        public PGC2Base PGC
        {
            get
            {
                // The `as` cast yields null until Open has created a PGC2Base, so every protocol
                // helper below needs a successful Open first.
                return CommInstance as PGC2Base;
            }
        }

        public override System.Drawing.Bitmap GetDeviceMainImage()
        {
            return Bots.TestBench.Device.Properties.Resources.ConST283;
        }

        /// <summary>
        /// 连接设备
        /// </summary>
        /// <returns></returns>
        public override bool Open()
        {
            // Connecting is published first, and every exit path below replaces it with either
            // Connected or ConnectFail.
            ConnectStatus = ConnectStatus.Connecting;
            try
            {
                if (CommInstance != null)
                {
                    // Any earlier link is closed and dropped so each Open starts from a fresh
                    // PGC2Base built from the current settings. This is also what lets the
                    // reconnect loop in Upgrade call Open repeatedly without closing first.
                    CommInstance.Close();
                    CommInstance = null;
                }
                AddressChanged();

                CommSettings settings = CommConfig.GetCommSettings();

                CommInstance = new PGC2Base(settings);

                // ret starts false, so if the new object already reports Connected the open step
                // is skipped and the method still ends in ConnectFail.
                bool ret = false;
                if (!CommInstance.Connected)
                {
                    try
                    {
                        ret = CommInstance.Open();
                    }
                    catch
                    {
                        ret = false;
                    }
                }

                string SN = string.Empty;
                // A port that opens is not enough: the device must also answer the customer
                // version query before the state becomes Connected.
                if (ret && GetVersion(out SN))
                {
                    ConnectStatus = ConnectStatus.Connected;
                    return true;
                }
                else
                {
                    ConnectStatus = ConnectStatus.ConnectFail;
                    return false;
                }
            }
            catch (Exception ex)
            {
                ConnectStatus = ConnectStatus.ConnectFail;
                return false;
            }
        }

        /// <summary>
        /// 获取设备信息
        /// </summary>
        /// <returns></returns>
        public override System.String GetInfo()
        {
            return base.GetInfo();
        }

        /// <summary>
        /// Returns false both when the module reports offline and when the response itself is not
        /// correct, so callers treat an unreadable state as offline.
        /// </summary>
        private bool PressureModelIsOnline()
        {
            var resp = PGC.GetPressureModuleIsOnline();
            if (!resp.IsCorrect) return false;

            return resp.Result == OnOFFLineState.Online;
        }

        public override string GetDUTSN()
        {
            // By default the serial comes from the DUT record; only a DPC device type reads it
            // from the hardware, and a failed read leaves it empty.
            string deviceSN = DUT.DeviceCode;
            if (DeviceType == DeviceType.DPC)
            {
                GetCode(out deviceSN);
            }
            return deviceSN;
        }

        #region 固件方法

        /// <summary>
        /// 获取版本
        /// </summary>
        /// <param name="version">版本</param>
        /// <returns>是否成功</returns>
        public bool GetVersion(out string version)
        {
            // Each getter clears its out value first, so on a failed response the caller gets an
            // empty string rather than stale data.
            version = string.Empty;
            // The customer version string is later split on spaces, and code elsewhere expects at
            // least two tokens, for example "PGC 2.1.0".
            var resp = this.PGC.GetVersion(VersionType.Customer);
            if (!resp.IsCorrect)
                return false;
            version = resp.Result;
            return true;
        }

        /// <summary>
        /// 获取IPM版本
        /// </summary>
        /// <param name="version">版本</param>
        /// <returns>是否成功</returns>
        public bool GetVersion_IPM(out string version)
        {
            version = string.Empty;
            var resp = this.PGC.FW_IPM.GetVersion();
            if (!resp.IsCorrect)
                return false;
            version = resp.Result;
            return true;
        }

        /// <summary>
        /// 读设备编号
        /// </summary>
        /// <param name="SN">编号</param>
        /// <returns>是否成功</returns>
        public override bool GetCode(out string SN)
        {
            SN = string.Empty;

            var resp = this.PGC.GetSerialNumber();

            if (!resp.IsCorrect)
                return false;
            SN = resp.Result;
            return true;
        }

        /// <summary>
        /// 设置设备编号
        /// </summary>
        /// <param name="SN">编号</param>
        /// <returns>是否成功</returns>
        public bool SetCode(string SN)
        {
            // Only the response status is reported; the device value is not read back to confirm
            // the write.
            var resp = this.PGC.SetSerialNumber(SN);
            return resp.IsCorrect;
        }

        /// <summary>
        /// 读设备类型
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>是否成功</returns>
        public bool GetDevType(out string type)
        {
            type = string.Empty;

            var resp = this.PGC.GetDevType();

            if (!resp.IsCorrect)
                return false;
            type = resp.Result;
            return true;
        }

        /// <summary>
        /// 设置设备类型
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>是否成功</returns>
        public bool SetDevType(string type)
        {
            var resp = this.PGC.SetDevType(type);
            return resp.IsCorrect;
        }
        #endregion

        /// <summary>
        /// 是否可以升级
        /// </summary>
        /// <returns></returns>
        public override bool IsUpgradable()
        {
            //加载升级配置表
            if (UpgradeSetting == null)
            {
                // The setting file is looked up under the shared local cache root, and it is
                // loaded only once, while UpgradeSetting is still null.
                string upgradePath = UpgradeFile.LocalCacheRoot + "/DPC2/OS/UpgradeSetting.xml";
                LoadUpgradeSetting(upgradePath);
            }
            //加载升级信息
            if (UpgradeInfo == null)
            {
                UpgradeInfo = new UpgradeInfo();
            }

            // Returns false when loading the setting file produced nothing, so later upgrade steps
            // never see a null UpgradeSetting.
            if (UpgradeSetting == null) return false;
            if (UpgradeInfo == null) return false;

            return true;
        }

        /// <summary>
        /// 升级检测
        /// </summary>
        /// <returns>0：可以升级；1：连接方式不正确；2：升级模块连接失败</returns>
        public override int UpgradeCheck()
        {
            int ret = 0;
            // Messages are cleared first, so UpgradeInfo then holds only the messages from this
            // check.
            UpgradeInfo.ClearUpgradeMsgs();
            // Only a USB configuration can be upgraded; any other link type returns 1 before the
            // device state is looked at.
            if (CommConfig is USBConfig)
            {
                if (IsOpen)
                {
                    ret = 0;
                }
                else
                {
                    ShowUpgradeMsg(Resources.UpgradeModule, Resources.UpgradeModuleConnectFail);
                    ret = 2;
                }
            }
            else
            {
                ShowUpgradeMsg(Resources.UpgradeModule, Resources.UpgradeModuleConnectFail_Msg3);
                ret = 1;
            }

            return ret;
        }

        /// <summary>
        /// 检查升级包
        /// </summary>
        /// <returns>0：可以升级；1：连接方式不正确；2：升级模块连接失败；3：升级文件检查失败；4：升级文件未就绪</returns>
        public override int UpgradeFileCheck()
        {
            // Codes 1 and 2 from UpgradeCheck pass straight through; codes 3 and 4 are only
            // produced once the link check passes.
            int ret = UpgradeCheck();
            if (ret == 0)
            {
                if (CheckUpgradeFile())
                {
                    UpgradeFile mainFirmware = UpgradeSetting.GetMainUpgradeFile();
                    // A main file must be cached and analyzed; analysis happens in
                    // LoadUpgradeFile, so that method has to have run before this returns 0.
                    if (mainFirmware != null && mainFirmware.IsCached && mainFirmware.IsAnalyzed)
                    {
                        // Filling in the target versions here runs CheckUpgradeFile a second time,
                        // through RefreshUpdateVersion.
                        RefreshUpdateVersion();
                        ret = 0;
                    }
                    else
                    {
                        ret = 4;
                    }
                }
                else
                {
                    ret = 3;
                }
            }

            return ret;
        }

        /// <summary>
        /// 检查升级文件状态(是否最新)
        /// </summary>
        /// <returns>成功/失败</returns>
        public override bool CheckUpgradeFile()
        {
            bool ret = false;
            // The prior connection state is remembered so that the device is closed at the end
            // only if this method opened it, leaving a caller's open link alone.
            bool isopen = IsConnected;
            if (!isopen)
            {
                if (!IsOpen) return ret;
            }
            try
            {
                if (UpgradeSetting.UpgradeFiles != null && UpgradeSetting.UpgradeFiles.Count > 0)
                {
                    // Files are checked in parallel, and the result is true only if every file
                    // passes. An empty or null list gives false, not true.
                    ret = UpgradeSetting.UpgradeFiles.AsParallel().All(f =>
                    {
                        bool innerRet = false;
                        // Main files are resolved and cached here; every other file only runs its
                        // own CheckFile.
                        if (f.IsMain)
                        {
                            try
                            {
                                if (f.IsLocal)
                                {
                                    if (f.IsManualSelected)
                                    {
                                        // A manually chosen local file is kept while it exists;
                                        // the cache folder for its RemoteURL is searched only when
                                        // that path is gone.
                                        if (!File.Exists(f.LocalFilePath))
                                        {
                                            DirectoryInfo root = new DirectoryInfo(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL));
                                            if (Directory.Exists(root.FullName))
                                            {
                                                string SN;
                                                if (GetVersion(out SN))
                                                {
                                                    FileInfo file = null;
                                                    if (SN.Contains("PGC"))
                                                    {
                                                        List<string> Vers = new List<string>();
                                                        Vers.AddRange(SN.Split(' ').ToList());
                                                        // The package number is taken from the second
                                                        // version token: the part before the first dot, with
                                                        // letters removed. For "PGC V2.1.0" the token
                                                        // "V2.1.0" gives "V2", then 2, so the search pattern
                                                        // is "DPCV02*".
                                                        int NoIP = int.Parse(Regex.Replace(Vers[1].Split('.')[0], "[a-z]", "", RegexOptions.IgnoreCase));
                                                        // When several files match, the one written most
                                                        // recently wins.
                                                        file = root.GetFiles(string.Format("DPCV0{0}*", NoIP)).OrderByDescending(fi => fi.LastWriteTime).FirstOrDefault();
                                                    }
                                                    else
                                                    {
                                                        file = root.GetFiles(string.Format("*{0}", f.FileExtension)).OrderByDescending(fi => fi.LastWriteTime).FirstOrDefault();
                                                    }
                                                    if (file != null)
                                                    {
                                                        f.LocalFilePath = file.FullName;
                                                        // Once a replacement is found, the manual flag is
                                                        // cleared so later checks take the automatic path.
                                                        f.IsManualSelected = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without a manual choice, the cache folder is searched on
                                        // every check, so a newer matching file there replaces the
                                        // stored path.
                                        DirectoryInfo root = new DirectoryInfo(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL));
                                        if (Directory.Exists(root.FullName))
                                        {
                                            string SN;
                                            if (GetVersion(out SN))
                                            {
                                                FileInfo file = null;
                                                if (SN.Contains("PGC"))
                                                {
                                                    List<string> Vers = new List<string>();
                                                    Vers.AddRange(SN.Split(' ').ToList());
                                                    // Here the whole second version token goes into the
                                                    // pattern. For "PGC 2.1.0" that gives "DPCv2.1.0*",
                                                    // which differs from the numeric pattern used in the
                                                    // manual branch.
                                                    file = root.GetFiles(string.Format("DPCv{0}*", Vers[1])).OrderByDescending(fi => fi.LastWriteTime).FirstOrDefault();
                                                }
                                                else
                                                {
                                                    file = root.GetFiles(string.Format("*{0}", f.FileExtension)).OrderByDescending(fi => fi.LastWriteTime).FirstOrDefault();
                                                }
                                                if (file!=null)
                                                {     
                                                    f.LocalFilePath = file.FullName;
                                                }
                                            }
                                        }
                                    }
                                    // Whichever branch ran, success depends only on the final
                                    // LocalFilePath existing on disk.
                                    if (File.Exists(f.LocalFilePath))
                                    {
                                        f.FileName = Path.GetFileName(f.LocalFilePath);
                                        // The cache path is rebuilt from the cache root, the
                                        // RemoteURL folder and the file name, and CacheFile copies
                                        // the file to the place LoadUpgradeFile later reads from.
                                        f.CachePath = Path.Combine(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL), f.FileName);
                                        var upgradeFile = f.GetFile();
                                        upgradeFile.CacheFile();
                                        innerRet = true;
                                    }
                                    else
                                    {
                                        innerRet = false;
                                    }
                                }
                                else
                                {
                                    if (f.IsManualSelected)
                                    {
                                        // For a remote file chosen by hand, the server is queried
                                        // for a replacement only when the chosen remote path no
                                        // longer exists.
                                        if (!UpgradeFileHelper.FileIsExist(f.UserName, f.Password, f.RemoteFilePath))
                                        {
                                            string SN;
                                            if (GetVersion(out SN))
                                            {
                                                string devType = "PGC";
                                                // RemoteURL is normalised to backslash-separated
                                                // segments with empty parts removed, so "/DPC2/OS/"
                                                // becomes "DPC2\OS".
                                                string devfloder =string.Join("\\", f.RemoteURL.Replace("/", "\\").Split('\\').Where(a => !string.IsNullOrEmpty(a)).ToArray());
                                                string fileName = "Files\\FirmwareProgram\\" + devfloder;
                                                // The file list is requested for this folder,
                                                // extension and device type, and the device version
                                                // string is passed so the server can narrow the
                                                // result.
                                                string upgradeFileList = UpgradeFileHelper.GetFiles(f.UserName, f.Password, f.RemoteServicePath, "", devfloder,  f.FileExtension, devType, "", "", "", "", SN, "");
                                                if (!string.IsNullOrEmpty(upgradeFileList))
                                                {
                                                    var jsonSerializerSettings = new JsonSerializerSettings
                                                    {
                                                        NullValueHandling = NullValueHandling.Ignore,
                                                        TypeNameHandling = TypeNameHandling.Auto
                                                    };

                                                    dynamic data = JsonConvert.DeserializeObject(upgradeFileList);
                                                    // Only the first entry of the returned JSON array is
                                                    // used; its FileGUID becomes part of the download
                                                    // path under RemoteServicePath.
                                                    if (data.Count > 0)
                                                    {
                                                        string fileid = data[0]["FileGUID"].Value;
                                                        f.RemoteFilePath = f.RemoteServicePath + "api/upgradeFile/Download/" + fileid;
                                                        f.IsManualSelected = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without a manual choice, the server is queried for a
                                        // replacement file only when the stored remote path is not
                                        // the latest.
                                        if (!UpgradeFileHelper.FileIsLatest(f.UserName, f.Password, f.RemoteFilePath))
                                        {
                                            string SN;
                                            if (GetVersion(out SN))
                                            {
                                                string devType = "PGC";
                                                string devfloder = string.Join("\\", f.RemoteURL.Replace("/", "\\").Split('\\').Where(a => !string.IsNullOrEmpty(a)).ToArray());
                                                string fileName = "Files\\FirmwareProgram\\" + devfloder;
                                                string upgradeFileList = UpgradeFileHelper.GetFiles(f.UserName, f.Password, f.RemoteServicePath, "", devfloder, f.FileExtension, devType, "", "", "", "", SN, "");
                                                if (!string.IsNullOrEmpty(upgradeFileList))
                                                {
                                                    var jsonSerializerSettings = new JsonSerializerSettings
                                                    {
                                                        NullValueHandling = NullValueHandling.Ignore,
                                                        TypeNameHandling = TypeNameHandling.Auto
                                                    };

                                                    dynamic data = JsonConvert.DeserializeObject(upgradeFileList);
                                                    if (data.Count > 0)
                                                    {
                                                        string fileid = data[0]["FileGUID"].Value;
                                                        f.RemoteFilePath = f.RemoteServicePath + "api/upgradeFile/Download/" + fileid;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The final decision asks the server again whether the path,
                                    // possibly just replaced, is the latest; only then is the file
                                    // named and cached locally.
                                    if (UpgradeFileHelper.FileIsLatest(f.UserName, f.Password, f.RemoteFilePath))
                                    {
                                        f.FileName = UpgradeFileHelper.GetFileName(f.UserName, f.Password, f.RemoteFilePath);
                                        f.CachePath = Path.Combine(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL), f.FileName);
                                        var upgradeFile = f.GetFile();
                                        upgradeFile.CacheFile();
                                        innerRet = true;
                                    }
                                    else
                                    {
                                        innerRet = false;
                                    }
                                }
                            }
                            catch
                            {
                                // Any exception while resolving one file marks that file as
                                // failed, and the All call then returns false.
                                innerRet = false;
                            }
                        }
                        else
                        {
                            innerRet = f.CheckFile();
                        }
                        return innerRet;
                    });
                }
                else
                {
                    ret = false;
                }
            }
            catch
            {
                ret = false;
            }

            // The device is closed here only if it was not connected when this method started.
            if (!isopen)
            {
                this.Close();
            }

            return ret;
        }

        /// <summary>
        /// 获取升级信息
        /// </summary>
        /// <returns>升级信息对象</returns>
        public override UpgradeInfo GetUpgradeInfo()
        {
            // If the device cannot be reached, the existing UpgradeInfo is returned unchanged.
            if (!IsOpen)
            {
                return UpgradeInfo;
            }
            //刷新主要信息
            RefreshMainInformation();

            //刷新当前版本
            RefreshCurrentVersion();

            //关闭设备
            this.Close();
            // The device is closed unconditionally before returning, even if it was connected
            // before this call.
            return UpgradeInfo;
        }

        /// <summary>
        /// 刷新主要信息
        /// </summary>
        /// <returns>升级信息对象</returns>
        public override UpgradeInfo RefreshMainInformation()
        {
            bool isopen = IsConnected;
            if (!isopen)
            {
                if (!IsOpen) return UpgradeInfo;
            }
            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;

            /*获取固件表编号*/
            string SN_NO = "";
            // The return value is ignored, so a failed read stores an empty serial in the "Code"
            // entry.
            GetCode(out SN_NO);

            MainInfo mainInfo = new MainInfo();
            mainInfo.Key = "Code";
            mainInfo.Name = Bots.TestBench.Device.Base.Properties.Resources.SerialNumber;
            mainInfo.Info = SN_NO;
            // An existing "Code" entry is updated in place rather than added again, so repeated
            // refreshes keep one entry per key.
            if (UpgradeInfo.MainInfoIsContains(mainInfo))
            {
                UpgradeInfo.MainInfoDic["Code"].Info = mainInfo.Info;
            }
            else
            {
                UpgradeInfo.AddMainInfo(mainInfo);
            }
            Selbera.Tool.LogClass.WriteLog("当前的设备编号为" + UpgradeInfo.MainInfoDic["Code"].Info);
            
            /*获取固件类型*/
            string type = "";
            // As with the serial, a failed type read stores an empty string under "Type".
            GetDevType(out type);

            MainInfo mainInfo2 = new MainInfo();
            mainInfo2.Key = "Type";
            mainInfo2.Name = Bots.TestBench.Device.Base.Properties.Resources.Model;
            mainInfo2.Info = type;
            if (UpgradeInfo.MainInfoIsContains(mainInfo2))
            {
                UpgradeInfo.MainInfoDic["Type"].Info = mainInfo2.Info;
            }
            else
            {
                UpgradeInfo.AddMainInfo(mainInfo2);
            }
            Selbera.Tool.LogClass.WriteLog("当前的设备类型为" + type);

            UpgradeInfo.ProgressIsIndeterminate = false;
            UpgradeInfo.IsProgress = false;
            if (!isopen)
            {
                this.Close();
            }
            return UpgradeInfo;
        }

        /// <summary>
        /// 刷新当前版本
        /// </summary>
        /// <returns>升级信息对象</returns>
        public override UpgradeInfo RefreshCurrentVersion()
        {
            // IsUpgrading stays true for the whole refresh, and each exit path sets it back to
            // false.
            IsUpgrading = true;
            bool isopen = IsConnected;
            if (!isopen)
            {
                if (!IsOpen)
                {
                    IsUpgrading = false;
                    return UpgradeInfo;
                }
            }

            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;
            #region 固件

            /*获取固件当前版本*/
            string SN;
            if (GetVersion(out SN))
            {
                VersionInfo versionInfo = new VersionInfo();
                versionInfo.Key = "MainFirmware";
                versionInfo.Name = Bots.TestBench.Device.Base.Properties.Resources.FirmwareVersion;
                // Only the first two space-separated tokens are kept, with "V" inserted, so "PGC
                // 2.1.0" becomes "PGC V2.1.0". IsUpgradeSuccess builds the same format for its
                // comparison.
                versionInfo.CurrentVersion = SN.Split(' ')[0] + " V" + SN.Split(' ')[1];

                if (UpgradeInfo.VersionInfoIsContains(versionInfo))
                {
                    UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion = versionInfo.CurrentVersion;
                }
                else
                {
                    UpgradeInfo.AddVersionInfo(versionInfo);
                }
                Selbera.Tool.LogClass.WriteLog("当前固件程序软件版本为" + UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion);
            }
            #endregion

            #region 气体模块
            // The sub-module version is read only while the pressure module reports online.
            if (PressureModelIsOnline())
            {
                /*获取气体模块当前版本*/
                string ipVersion;
                if (GetVersion_IPM(out ipVersion))
                {
                    VersionInfo versionInfo = new VersionInfo();
                    versionInfo.Key = "SubModule";
                    versionInfo.Name = Bots.TestBench.Device.Base.Properties.Resources.SubModule;
                    versionInfo.CurrentVersion = ipVersion;
                    if (UpgradeInfo.VersionInfoIsContains(versionInfo))
                    {
                        UpgradeInfo.VersionInfoDic["SubModule"].CurrentVersion = versionInfo.CurrentVersion;
                    }
                    else
                    {
                        UpgradeInfo.AddVersionInfo(versionInfo);
                    }

                    Selbera.Tool.LogClass.WriteLog("当前dpsex软件版本为" + UpgradeInfo.VersionInfoDic["SubModule"].CurrentVersion);
                }
            }
            else
            {
                // While the module is offline its entry is removed, so IsNeedUpgrade and
                // IsUpgradeSuccess skip the sub-module check.
                if (UpgradeInfo.VersionInfoDic.ContainsKey("SubModule")) UpgradeInfo.VersionInfoDic.Remove("SubModule");
            }
            #endregion

            UpgradeInfo.ProgressIsIndeterminate = false;
            UpgradeInfo.IsProgress = false;
            if (!isopen)
            {
                this.Close();
            }
            IsUpgrading = false;
            return UpgradeInfo;
        }

        /// <summary>
        /// 刷新将要升级版本
        /// </summary>
        /// <returns>升级信息对象</returns>
        public override UpgradeInfo RefreshUpdateVersion()
        {
            // This follows the same open, mark and close pattern as RefreshCurrentVersion, but it
            // fills UpgradeVersion instead of CurrentVersion.
            IsUpgrading = true;
            bool isopen = IsConnected;
            if (!isopen)
            {
                if (!IsOpen)
                {
                    IsUpgrading = false;
                    return UpgradeInfo;
                }
            }
            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;

            // The target versions are read only after the package files have been resolved and
            // cached again.
            if (CheckUpgradeFile())
            {
                UpgradeFile mainFirmware = UpgradeSetting.GetMainUpgradeFile();
                if (mainFirmware != null)
                {
                    #region 固件

                    if (UpgradeInfo.VersionInfoIsContains("MainFirmware"))
                    {
                        // The package version is the first entry whose key contains
                        // "MainFirmware", as recorded by LoadUpgradeFile from the application's
                        // product version.
                        string Version = mainFirmware.Versions.Where(v => v.Key.Contains("MainFirmware")).Select(v => v.Value).FirstOrDefault();
                        if (!string.IsNullOrEmpty(Version))
                        {
                            // The main firmware uses an exact text comparison: any difference
                            // offers the package version, and an equal string marks it
                            // NotNeedUpgrade.
                            if (UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion != (Version)) 
                                UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion = (Version);
                            else UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion = Bots.TestBench.Device.Base.Properties.Resources.NotNeedUpgrade;
                        }
                        // This log runs even when no package version was found, in which case the
                        // existing UpgradeVersion is left untouched.
                        Selbera.Tool.LogClass.WriteLog("当前固件程序将升级的软件版本为" + Version);
                    }
                    #endregion
                }

                #region 气体模块
                if (PressureModelIsOnline())
                {
                    // A target is set only if RefreshCurrentVersion has already created the
                    // "SubModule" entry.
                    if (UpgradeInfo.VersionInfoIsContains("SubModule"))
                    {
                        // IsMatchVersion comes from the Update.ini that LoadUpgradeFile read while
                        // unpacking the package.
                        if (!IsMatchVersion)
                        {
                            // The sub-module target is the package's "CDP" version, taken from the
                            // firmware binaries by LoadUpgradeFile.
                            string newVersion = mainFirmware.Versions.Where(v => v.Key.Contains("CDP")).Select(v => v.Value).FirstOrDefault();
                            if (!string.IsNullOrEmpty(newVersion))
                            {
                                if (UpgradeInfo.VersionInfoDic["SubModule"].CurrentVersion != (newVersion))
                                    UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion = (newVersion);
                                else UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion = Bots.TestBench.Device.Base.Properties.Resources.NotNeedUpgrade;
                                Selbera.Tool.LogClass.WriteLog("当前dpsex将升级的软件版本为" + UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion);
                            }
                        }
                        else
                        {
                            string newVersion = mainFirmware.Versions.Where(v => v.Key.Contains("CDP")).Select(v => v.Value).FirstOrDefault();
                            if (!string.IsNullOrEmpty(newVersion))
                            {
                                // With version matching on, the sub-module is offered when its
                                // current version is lower than or equal to the package version,
                                // compared by number. Equal versions are still
                                // offered here, unlike the other branch, where any difference
                                // triggers an upgrade.
                                if (iAnalyzer.CSTVersionToiVersion(UpgradeInfo.VersionInfoDic["SubModule"].CurrentVersion) <= iAnalyzer.CSTVersionToiVersion(newVersion))
                                    UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion = (newVersion);
                                else UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion = Bots.TestBench.Device.Base.Properties.Resources.NotNeedUpgrade;
                                Selbera.Tool.LogClass.WriteLog("当前dpsex将升级的软件版本为" + UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion);
                            }
                        }
                    }
                }
                else
                {
                    // The sub-module entry is dropped when the module is offline, as in
                    // RefreshCurrentVersion.
                    if (UpgradeInfo.VersionInfoDic.ContainsKey("SubModule")) UpgradeInfo.VersionInfoDic.Remove("SubModule");
                }
                #endregion
            }
            UpgradeInfo.ProgressIsIndeterminate = false;
            UpgradeInfo.IsProgress = false;
            if (!isopen)
            {
                this.Close();
            }
            IsUpgrading = false;
            return UpgradeInfo;
        }

        /// <summary>
        /// 初始化主要信息
        /// </summary>
        /// <returns>升级信息对象</returns>
        public override UpgradeInfo InitializationMainInformation()
        {
            // Writes the stored serial and type back to the device. The open/close handling
            // matches the refresh methods.
            bool isopen = IsConnected;
            if (!isopen)
            {
                if (!IsOpen) return UpgradeInfo;
            }
            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;

            if (UpgradeInfo.MainInfoIsContains("Code"))
            {
                // Only keys that are already present are written, and the result of SetCode is not
                // checked.
                SetCode(UpgradeInfo.MainInfoDic["Code"].Info);
            }
            if (UpgradeInfo.MainInfoIsContains("Type"))
            {
                SetDevType(UpgradeInfo.MainInfoDic["Type"].Info);
            }

            UpgradeInfo.ProgressIsIndeterminate = false;
            UpgradeInfo.IsProgress = false;
            if (!isopen)
            {
                this.Close();
            }
            return UpgradeInfo;
        }

        /// <summary>
        /// True when either the main firmware or the sub-module still has a real target version
        /// rather than NotNeedUpgrade. The sub-module counts only if its entry exists.
        /// </summary>
        private bool IsNeedUpgrade()
        {
            bool ret = false;
            // The "MainFirmware" entry is read without a key check, so RefreshCurrentVersion must
            // have created it before Upgrade reaches this point.
            if (UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion != Bots.TestBench.Device.Base.Properties.Resources.NotNeedUpgrade) ret = true;

            if (!ret)
            {
                if (UpgradeInfo.VersionInfoDic.ContainsKey("SubModule") && UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion != Bots.TestBench.Device.Base.Properties.Resources.NotNeedUpgrade) ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Checks the version read after the reboot against the expected targets, and copies a
        /// matching version into CurrentVersion.
        /// </summary>
        private bool IsUpgradeSuccess(string ver)
        {
            bool ret = true;
            // CurrentVersion is updated when the main firmware was marked NotNeedUpgrade or the
            // reformatted version equals the expected UpgradeVersion exactly, as plain text.
            if (UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion != Bots.TestBench.Device.Base.Properties.Resources.NotNeedUpgrade && UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion != (ver.Split(' ')[0] + " V" + ver.Split(' ')[1])) ret = false;
            else UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion = ver.Split(' ')[0] + " V" + ver.Split(' ')[1];

            if (ret)
            {
                if (UpgradeInfo.VersionInfoDic.ContainsKey("SubModule"))
                {
                    // The short pause gives the device time before its sub-module version is asked
                    // for.
                    Task.Delay(500).Wait();
                    string ipVersion;
                    // If this read fails, ipVersion is empty. That counts as a mismatch unless the
                    // sub-module target is NotNeedUpgrade, in which case the empty value is stored
                    // as the current version.
                    GetVersion_IPM(out ipVersion);
                    if (UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion != Bots.TestBench.Device.Base.Properties.Resources.NotNeedUpgrade && (ipVersion != UpgradeInfo.VersionInfoDic["SubModule"].UpgradeVersion)) ret = false;
                    else UpgradeInfo.VersionInfoDic["SubModule"].CurrentVersion = ipVersion;
                }

            }

            return ret;
        }

        /// <summary>
        /// 固件升级
        /// </summary>
        /// <returns>升级信息对象</returns>
        public override UpgradeInfo Upgrade()
        {
            //升级检测
            if (UpgradeFileCheck() > 0)
            {
                // If the pre-check fails, the progress flags are reset and any stop request is
                // cleared here, because this path returns before the try/finally below.
                UpgradeInfo.ProgressIsIndeterminate = false;
                UpgradeInfo.IsProgress = false;
                IsUpgrading = false;
                if (RequestStopUpgrade) RequestStopUpgrade = false;
                UpgradeInfo.UpgradeResult = UpgradeResult.UpgradeFail;
                return UpgradeInfo;
            }

            IsUpgrading = true;

            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;
            // Nothing marks the result as not yet decided; each exit path below sets either
            // UpgradeFail or UpgradeComplete.
            UpgradeInfo.UpgradeResult = UpgradeResult.Nothing;

            //记录升级开始时间
            DateTime BeginTime = DateTime.Now;

            try
            {
                // The start time is logged before any device command, and SaveUpgradedLog in the
                // finally block uses the same time.
                SaveInUpgradingLog(BeginTime);

                UpgradeInfo.ClearUpgradeMsgs();
                UpgradeInfo.ProgressBarValueStr = string.Empty;

                UpgradeFile mainFirmware = UpgradeSetting.GetMainUpgradeFile();
                if (mainFirmware != null)
                {
                    //开始升级
                    DateTime time0 = DateTime.Now;
                    ShowUpgradeMsg(Resources.BeginUpgrade, time0.ToString());

                    // When nothing needs upgrading, the transfer is skipped and the run still ends
                    // as UpgradeComplete.
                    if (IsNeedUpgrade())
                    {
                        //升级初始化
                        if (!UpdateInit())
                        {
                            UpgradeInfo.UpgradeResult = UpgradeResult.UpgradeFail;
                            return UpgradeInfo;
                        }

                        // FileSize is set by DownLoadFile to the file's byte length, and the
                        // device's received-length counter is then compared with it.
                        int FileSize = 0;
                        //升级主模块固件
                        if (!DownLoadFile(mainFirmware, out FileSize))
                        {
                            UpgradeInfo.UpgradeResult = UpgradeResult.UpgradeFail;
                            return UpgradeInfo;
                        }
                        // A length mismatch is reported with the CRC failure message before the
                        // update is started.
                        if (!DownloadConfirm(FileSize))
                        {
                            UpgradeInfo.UpgradeResult = UpgradeResult.UpgradeFail;
                            ShowUpgradeMsg(Resources.UpgradePackage, Resources.UpgradeUpdateCRCFail);
                            return UpgradeInfo;
                        }
                        else ShowUpgradeMsg(Resources.UpgradePackage, Resources.UpgradeUpdateCRCSuccess);

                        // The update starts without version or result confirmation; the outcome is
                        // checked afterwards by reconnecting.
                        if (!UpdateStart(mainFirmware.FileName, false, false))
                        {
                            ShowUpgradeMsg(Resources.UpgradePackage, Resources.UpgradeError);
                            UpgradeInfo.UpgradeResult = UpgradeResult.UpgradeFail;
                            return UpgradeInfo;
                        }

                        ShowUpgradeMsg(Resources.UpgradeComplete, Resources.UpgradeCompleteWait);
                        // The link is closed because the device is expected to restart; the loop
                        // below waits for it to come back.
                        this.Close();

                        int times = 0;

                        // Each pass tries to reconnect, read the version and compare it, then
                        // waits 2 s. times is checked before it is incremented, so 182 passes run,
                        // taking at least about six minutes, before the run fails.
                        while (true)
                        {
                            if (Open())
                            {
                                Task.Delay(500).Wait();
                                string SN;
                                if (GetVersion(out SN))
                                {
                                    Task.Delay(500).Wait();
                                    // A mismatched version leaves the link open, but the next Open
                                    // closes it first, so the loop keeps retrying.
                                    if (IsUpgradeSuccess(SN))
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    // Closing after a failed version read makes the next pass open
                                    // again from a clean state.
                                    this.Close();
                                }
                            }
                            Task.Delay(2000).Wait();
                            if (times > 180)
                            {
                                UpgradeInfo.UpgradeResult = UpgradeResult.UpgradeFail;
                                return UpgradeInfo;
                            }
                            times++;
                        }
                    }

                    DateTime time1 = DateTime.Now;
                    ShowUpgradeMsg(Resources.UpgradeComplete, time1.ToString());

                }
                else
                {
                    ShowUpgradeMsg(Resources.UpgradePackage, Resources.UpgradeError);
                    UpgradeInfo.UpgradeResult = UpgradeResult.UpgradeFail;
                    return UpgradeInfo;
                }

                UpgradeInfo.UpgradeResult = UpgradeResult.UpgradeComplete;
                return UpgradeInfo;
            }
            catch
            {
                UpgradeInfo.UpgradeResult = UpgradeResult.UpgradeFail;
                return UpgradeInfo;
            }
            finally
            {
                // This cleanup runs on every exit after the pre-check, including the early failure
                // returns: progress is reset, the upgrade log is saved, the device is closed and
                // any stop request is cleared.
                UpgradeInfo.ProgressIsIndeterminate = false;
                UpgradeInfo.IsProgress = false;
                SaveUpgradedLog(BeginTime);
                this.Close();
                IsUpgrading = false;
                if (RequestStopUpgrade) RequestStopUpgrade = false;
            }
        }

        /// <summary>
        /// Unpacks and analyzes every cached upgrade file in parallel. For the main package it sets
        /// IsMatchVersion and records the "MainFirmware" and "CDP" versions that
        /// RefreshUpdateVersion compares against.
        /// </summary>
        public override void LoadUpgradeFile()
        {
            if (UpgradeSetting.UpgradeFiles != null && UpgradeSetting.UpgradeFiles.Count > 0)
            {
                UpgradeSetting.UpgradeFiles.AsParallel().ForAll(upgrade =>
                {
                    UpgradeFile file = upgrade.GetFile();
                    if (file != null)
                    {
                        // The per-file lock keeps two callers from analyzing the same file at
                        // once; the IsCached and IsAnalyzed checks inside it make repeat calls do
                        // nothing.
                        lock (file.FileLock)
                        {
                            if (file.IsCached)
                            {
                                if (!file.IsAnalyzed)
                                {
                                    if (file.IsMain)
                                    {
                                        if (File.Exists(file.CachePath))
                                        {
                                            file.FileContent = File.ReadAllBytes(file.CachePath);
                                            //######################### 开启升级包解析
                                            ZipHelper zipHelper = new ZipHelper();
                                            // A new GUID in the folder name gives each extraction
                                            // its own folder next to the cached file, so runs do
                                            // not mix their contents.
                                            string upgradePath = Path.GetDirectoryName(file.CachePath) + "\\dpcUpdatePack" + Guid.NewGuid().ToString();
                                            if (Directory.Exists(upgradePath))
                                            {
                                                try
                                                {
                                                    Directory.Delete(upgradePath, true);
                                                }
                                                catch
                                                {
                                                }
                                            }
                                            // Extraction uses a fixed password. If it fails, no
                                            // versions are recorded, but the file is still marked
                                            // analyzed below.
                                            bool flag = zipHelper.Extract(file.CachePath, "showmethemoney", upgradePath);
                                            if (flag)
                                            {
                                                try
                                                {
                                                    string[] array = Directory.GetFiles(string.Format("{0}", upgradePath), "*.ini");
                                                    if (array != null && array.Length > 0)
                                                    {
                                                        // The settings file is the first .ini in the top
                                                        // folder whose path contains "Update.ini", and it is
                                                        // parsed as JSON.
                                                        string Updateini = array.Where(f => f.Contains("Update.ini")).FirstOrDefault();
                                                        if (!string.IsNullOrEmpty(Updateini))
                                                        {
                                                            FileInfo fileR = null;
                                                            try
                                                            {
                                                                fileR = new FileInfo(Updateini);
                                                            }
                                                            catch { }
                                                            if (fileR != null && fileR.Exists)
                                                            {
                                                                string jsonreceive = File.ReadAllText(Updateini);
                                                                Updateini Inidata = JsonConvert.DeserializeObject<Updateini>(jsonreceive);
                                                                //固件版本不匹配时按硬件匹配情况决定
                                                                if (!Inidata.MatchFirmware)
                                                                {
                                                                    // When firmware matching is off, hardware matching
                                                                    // decides. This means IsMatchVersion is false only
                                                                    // when both flags are false.
                                                                    if (Inidata.MatchHardware) IsMatchVersion = true;
                                                                    else IsMatchVersion = false;
                                                                }
                                                                else
                                                                {
                                                                    IsMatchVersion = true;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                    // A parse or read error turns matching off, so the
                                                    // sub-module comparison falls back to plain text
                                                    // inequality.
                                                    IsMatchVersion = false;
                                                }
                                                try
                                                {
                                                    string[] array = Directory.GetFiles(Path.Combine(upgradePath, "Application"), "*.exe");
                                                    if (array != null && array.Length > 0)
                                                    {
                                                        string newSoftFile = string.Empty;
                                                        // The host version is the product version of the
                                                        // first "PGC.exe" in the Application folder. It is
                                                        // stored as "PGC-HOST V" plus that version under the
                                                        // "MainFirmware" key.
                                                        newSoftFile = array.Where(f => f.Contains("PGC.exe")).FirstOrDefault();
                                                        if (!string.IsNullOrEmpty(newSoftFile))
                                                        {
                                                            FileInfo fileR = null;
                                                            try
                                                            {
                                                                fileR = new FileInfo(newSoftFile);
                                                            }
                                                            catch { }
                                                            if (fileR != null && fileR.Exists)
                                                            {
                                                                System.Diagnostics.FileVersionInfo vInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(newSoftFile);
                                                                string softVersion = string.Format("PGC-HOST V{0}", vInfo.ProductVersion);
                                                                file.AddVersion("MainFirmware", softVersion);
                                                            }
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                                try
                                                {
                                                    // Each .bin file in the CDP folder is read as text,
                                                    // and a version marked by "DPS-EX" is pulled out of
                                                    // it.
                                                    string[] array = Directory.GetFiles(Path.Combine(upgradePath, "CDP"), "*.bin");
                                                    foreach (string item in array)
                                                    {
                                                        int index = 0;
                                                        string str2 = File.ReadAllText(item);
                                                        string currChar = null;
                                                        string searchString = "DPS-EX";
                                                        // The last "DPS-EX" is found first. The scan after
                                                        // it stops at the first character other than a
                                                        // space, "V", a digit or a dot, and index becomes
                                                        // the length from the marker start to that point.
                                                        int ic = str2.LastIndexOf(searchString);
                                                        for (int i = ic + searchString.Length; i < str2.Length; i++)
                                                        {
                                                            currChar = str2.Substring(i, 1);
                                                            if (!((((((((((currChar == " ") || (currChar == "V")) || (currChar == "0")) || (currChar == "1")) || (currChar == "2")) || (currChar == "3")) || (currChar == "4")) || (currChar == "5")) || (currChar == "6")) || ((((currChar == "7") || (currChar == "8")) || (currChar == "9")) || (currChar == "."))))
                                                            {
                                                                index = i - ic;
                                                                break;
                                                            }
                                                        }
                                                        string ver = str2.Substring(ic, index);
                                                        // The text is cut just before the last marker, so
                                                        // the next search finds the marker before it.
                                                        str2 = str2.Substring(0, ic);
                                                        ic = str2.LastIndexOf(searchString);
                                                        // This second scan starts two characters after the
                                                        // marker, so those two characters are kept without
                                                        // being tested. For "DPS-EX V1.2.3" followed by a
                                                        // zero byte, the result is "DPS-EX V1.2.3", marker
                                                        // included.
                                                        for (int i = ic + searchString.Length + 2; i < str2.Length; i++)
                                                        {
                                                            currChar = str2.Substring(i, 1);
                                                            if (!((((((((((currChar == " ") || (currChar == "V")) || (currChar == "0")) || (currChar == "1")) || (currChar == "2")) || (currChar == "3")) || (currChar == "4")) || (currChar == "5")) || (currChar == "6")) || ((((currChar == "7") || (currChar == "8")) || (currChar == "9")) || (currChar == "."))))
                                                            {
                                                                index = i - ic;
                                                                break;
                                                            }
                                                        }
                                                        // If the second scan reaches the end of the text
                                                        // without a break, index keeps its value from the
                                                        // first scan.
                                                        string ver2 = str2.Substring(ic, index);
                                                        file.AddVersion("CDP", ver2);
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                                // The extracted folder is removed after reading, and
                                                // deletion errors are ignored.
                                                if (Directory.Exists(upgradePath))
                                                {
                                                    try
                                                    {
                                                        Directory.Delete(upgradePath, true);
                                                    }
                                                    catch
                                                    {
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Other files are only loaded into memory; no versions are
                                        // read from them.
                                        file.FileContent = File.ReadAllBytes(file.CachePath);
                                    }
                                    // Set even when the main cache file was missing or extraction
                                    // failed, so the file is not analyzed again on the next call.
                                    file.IsAnalyzed = true;
                                }
                            }
                        }
                    }
                });
            }
        }

        #region 协议方法

        #region 升级方法
        /// <summary>
        /// (固件升级)初始化
        /// </summary>
        /// <returns>是否成功</returns>
        public bool UpdateInit()
        {
            var response = PGC.UpdateInit();
            // Success needs both a correct response frame and a true result from the device.
            return response.IsCorrect && response.Result;
        }

        /// <summary>
        /// (固件升级)升级数据下传
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="fileString">数据</param>
        /// <param name="crc">校验</param>
        /// <returns>是否成功</returns>
        public bool DownloadFile(string fileName, string fileString, string crc)
        {
            // Sends one chunk: the target file name, the Base64 data and its checksum as decimal
            // text. Write builds all three.
            var response = PGC.UpdateDataDownload(fileName, fileString, crc);
            return response.IsCorrect && response.Result;
        }

        /// <summary>
        /// (固件升级)升级信息
        /// </summary>
        /// <param name="length">已接收长度</param>
        /// <returns>是否成功</returns>
        public bool UpdateInfo(out int length)
        {
            length = 0;

            var response = PGC.UpdateInfo();
            if (response.IsCorrect)
            {
                // The result is the number of bytes the device has received. DownloadConfirm and
                // the resend logic in DownLoadFile both depend on this counter.
                length = response.Result;
            }
            return response.IsCorrect;
        }

        /// <summary>
        /// (固件升级)启动升级
        /// </summary>
        /// <param name="fileName">文件名</param>
        /// <param name="isConfirmVersion">是否确认版本 0-不确认版本,1-确认版本</param>
        /// <param name="isConfirmResult">是否需要确认结果 0-不需要确认结果,1-需要确认结果</param>
        /// <returns>是否成功</returns>
        public bool UpdateStart(string fileName, bool isConfirmVersion, bool isConfirmResult)
        {
            var response = PGC.UpdateStart(fileName, isConfirmVersion, isConfirmResult);
            // Only the response frame is checked here; whether the update actually worked is found
            // out later by reconnecting and reading the version.
            return response.IsCorrect;
        }

        private bool DownloadConfirm(int FileSize)
        {
            int length = 0;
            if (UpdateInfo(out length))
            {
                // The whole transfer counts as received only when the device's counter equals the
                // local file size exactly.
                return length == FileSize;
            }
            else
            {
                return false;
            }
        }
        #endregion

        #endregion

        #region 私有方法
        /// <summary>
        /// Streams the cached main file to the device in 20480-byte chunks and updates progress
        /// after each pass. After a failed chunk it resumes from the offset the device reports.
        /// </summary>
        private bool DownLoadFile(UpgradeFile mainUpgradeFile, out int FileSize)
        {
            FileSize = 0;

            try
            {
                string fileName = string.Empty;
                fileName = System.IO.Path.GetFileName(mainUpgradeFile.CachePath);
                if (string.IsNullOrEmpty(fileName))
                {
                    ShowUpgradeMsg(Resources.UpgradeFile, Resources.UpgradeFileGetFailed);
                    UpgradeInfo.UpgradeResult = UpgradeResult.UpgradeFail;
                    return false;
                }

                ShowUpgradeMsg(Resources.UpgradeFile, fileName + " " + Resources.UpgradeFileUpload);
                UpgradeInfo.ProgressIsIndeterminate = false;
                UpgradeInfo.ProgressMaximum = 100;
                UpgradeInfo.ProgressMinimum = 0;
                UpgradeInfo.ProgressValue = 0;

                int position = 0;
                // The chunk size is 20480 bytes. The last chunk holds the remainder, and after a
                // failed write the size is reset to the full chunk.
                int length = 20480;
                bool flag = false;
                // Failed chunks are counted for the whole file, not per chunk. The sixth failure
                // ends the transfer.
                int ErrorCount = 0;

                using (FileStream sr = new FileStream(mainUpgradeFile.CachePath, FileMode.Open))
                {
                    // The int cast limits the file to int range, and FileSize is returned to the
                    // caller even when the transfer fails.
                    FileSize = (int)sr.Length;
                    int yu = FileSize / length;
                    int mod = FileSize % length;
                    // For a 50000-byte file, yu is 2 and mod is 9088, so three passes send chunks
                    // at offsets 0, 20480 and 40960, the last one 9088 bytes long.
                    int groupCount = yu + 1;
                    int i = 0;
                    while (i < groupCount)
                    {
                        // On the final pass, the chunk length drops to the remainder.
                        if (yu == i) { length = mod; }
                        if (Write(sr, position, length, mainUpgradeFile.FileName))
                        {
                            position = position + length;
                            flag = true;
                        }
                        else
                        {
                            int index = 0;
                            if (UpdateInfo(out index))
                            {
                                // The device's received count becomes the new offset, and i is set
                                // to the chunk that contains it. If the device reports 20480,
                                // sending resumes with the second chunk.
                                position = index;
                                length = 20480;
                                i = position / length;
                                // Clearing flag keeps i from advancing, so the chunk at the
                                // recovered position is sent on the next pass.
                                flag = false;
                            }
                            else
                            {
                                ShowUpgradeMsg(Resources.UpgradeFileUpload, Resources.UpgradeFileUploadFail);
                                UpgradeInfo.UpgradeResult = UpgradeResult.UpgradeFail;
                                return false;
                            }
                            ErrorCount++;
                            if (ErrorCount > 5)
                            {
                                ShowUpgradeMsg(Resources.UpgradeFileUpload, Resources.UpgradeFileUploadFail);
                                UpgradeInfo.UpgradeResult = UpgradeResult.UpgradeFail;
                                return false;
                            }
                        }
                        if (flag) i++;

                        // Progress is the share of passes completed: after one of three chunks it
                        // reads about 33.3.
                        UpgradeInfo.ProgressValue = (double)i * 1.0D / (double)groupCount * 100.0D;
                    }
                }

                ShowUpgradeMsg(Resources.UpgradeFile, Resources.UpgradeFileUploadComplete);
                // The progress bar goes back to indeterminate while the caller confirms the
                // transfer and starts the update.
                UpgradeInfo.ProgressIsIndeterminate = true;
            }
            catch (Exception ex)
            {
                return false;
            }
            return true;
        }

        private bool Write(FileStream sr, long offset, int length, string fileName)
        {
            string fileString = string.Empty;
            byte[] data = new byte[length];
            // The stream is repositioned on every write, so a resend after a failure reads from
            // the offset the device reported.
            sr.Position = offset;

            sr.Read(data, 0, length);
            fileString = System.Convert.ToBase64String(data);

            CRCEntity cRCEntity = new CRCEntity(CRCCoding.Little_Endian);
            // The checksum is CRCEntity's little-endian sum over the raw chunk bytes, truncated to
            // 16 bits and sent as decimal text.
            ushort crc = (ushort)cRCEntity.Sum(data);

            return this.DownloadFile(fileName, fileString, crc.ToString());
        }

        /// <summary>
        /// Each message is logged, shown as the current position and appended to UpgradeInfo. All
        /// three use the same "title:detail" pair.
        /// </summary>
        private void ShowUpgradeMsg(string message1, string message2)
        {
            LogClass.WriteLog(message1 + ":" + message2);
            CurrentPosition = message1 + ":" + message2;
            UpgradeInfo.AddUpgradeMsgs(new UpgradeMsg(message1, message2));
        }

        #endregion
    }
}
