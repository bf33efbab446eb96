/*
 * Manages one serial-connected device of the DPCEX family (categories DPCEX_A, PGCEX and PTREX).
 * Through DPC it reads and writes identity, clock, language and per-module firmware versions, and
 * it runs firmware upgrades. CheckUpgradeFile locates and caches the upgrade packages,
 * LoadUpgradeFile unpacks them through ResolveUpgradePackage, and RefreshCurrentVersion and
 * RefreshUpdateVersion compare them with the device, all filling the shared UpgradeInfo. Upgrade
 * then reboots the host into its loader and flashes host internal and external flash and the
 * sub-modules through Execute-based loader requests checked by CRC. It then restarts and
 * reconnects the device and finally uploads the DD library. Category, read during Open, chooses
 * the image, setting path and host package names, so Open has to succeed before the upgrade steps
 * behave as intended.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Bots.TestBench.Device.Base;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.Util;
using Bots.TestBench.Util.CRC;
using Bots.TestBench.Util.IO.Zip;
using Selbera.Comm.Devices;
using Selbera.Comm.Core;
using Bots.TestBench.Device.Data;
using Selbera.Tool;
using Newtonsoft.Json;

namespace Bots.TestBench.Device
{
    /// <summary>
    /// CST320NEx设备管理类
    /// </summary>
    public class ConST320EX : UpgradeDevice
    {
        #region 私有字段
        /// <summary>
        /// Modules taking part in an upgrade. ResolveUpgradePackage and RefreshUpdateVersion reload
        /// it from UpdateModuleStruct326Ex.GetAll(). RefreshUpdateVersion then removes modules that
        /// lack a package version or a device version, except Host_ext.
        /// </summary>
        List<UpdateModuleStruct326Ex> _UpdateModules = UpdateModuleStruct326Ex.GetAll();
        /// <summary>
        /// Byte length of the last DD file sent by DownLoadFile. Upgrade passes it to HardDDFinish
        /// right after that call, so the two calls must stay in that order.
        /// </summary>
        int FileSize = 0;
        /// <summary>Times a download is sent again while the loader reports another CRC.</summary>
        private const int DownloadTries = 3;
        #endregion
        /// <summary>
        /// Lock object taken by Upgrade around the reboot-into-loader section and around the
        /// restart-and-reconnect section.
        /// </summary>
        private string LockStr = "LockStr";
        #region 公开属性

        /// <summary>
        /// Typed view of CommInstance. It is null when CommInstance is null or of another type, so
        /// every device call below needs a link created by Open or DetectSerialPort.
        /// </summary>
        public DPCEXBase DPC
        {
            get
            {
                return this.CommInstance as DPCEXBase;
            }
        }

        /// <summary>
        /// Replaced as a whole by ResolveUpgradePackage and RefreshUpdateVersion; Upgrade reads it
        /// to find host images and sub-modules to flash.
        /// </summary>
        private List<UpdateModuleStruct326Ex> UpdateModules { get { return _UpdateModules; } set { _UpdateModules = value; } }

       
        /// <summary>
        /// Set from the device in Open. It picks the main image, the upgrade setting path, the host
        /// package key and pattern, and which modules RefreshCurrentVersion queries.
        /// </summary>
        public DPCEX.CategoryEnum Category { get; set; }
        #endregion

        public ConST320EX()
        {
            // Only the device type is fixed here; the link itself is created later by Open.
            this.DeviceType = DeviceType.CST;
        }

        #region 公开方法

        public override Bitmap GetDeviceMainImage()
        {


            // Any category other than PGCEX and PTREX, DPCEX_A included, shows the _326Ex image.
            switch (Category)
            {
                case DPCEX.CategoryEnum.DPCEX_A:
                    return Properties.Resources._326Ex;
                case DPCEX.CategoryEnum.PGCEX:
                    return Properties.Resources._285Ex;
                case DPCEX.CategoryEnum.PTREX:
                    return Properties.Resources._286Ex;
                default:
                    return Properties.Resources._326Ex;
            }
        }

        public override bool Open()
        {
            // Builds the link from scratch on each call. Success needs the port to open, IsExist
            // to answer and the category query to succeed; every other path, exceptions included,
            // ends with OpenFailure and false.
            ConnectStatus = ConnectStatus.Connecting;
            try
            {
                // The previous instance is closed before a new one is created on the same
                // configuration.
                if (CommInstance != null)
                {
                    CommInstance.Close();
                    CommInstance = null;
                }

                bool isSuccess = false;
                var commSettings = CommConfig.GetCommSettings();
                CommInstance = new DPCEXBase(commSettings);
                // isSuccess becomes true only when Open is called here and returns true; an
                // exception while opening counts as failure.
                if (!CommInstance.Connected)
                {
                    try
                    {
                        isSuccess = CommInstance.Open();
                    }
                    catch
                    {
                        isSuccess = false;
                    }
                }

                // Runs whether or not the port opened, before the existence check.
                AddressChanged();
                if (isSuccess && CommInstance.IsExist())
                {
                    DPCEX.CategoryEnum Category = DPCEX.CategoryEnum.DPCEX_A;
                    // Without a readable category the device counts as not opened, because the
                    // later upgrade steps depend on Category.
                    if (!GetCategory(out Category))
                    {
                        ConnectStatus = ConnectStatus.OpenFailure;
                        return false;
                    }
                    this.Category = Category;
                    ConnectStatus = ConnectStatus.OpenSuccess;
                    return true;
                }
                else
                {
                    ConnectStatus = ConnectStatus.OpenFailure;
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception during connection leaves the status at OpenFailure rather than
                // Connecting.
                ConnectStatus = ConnectStatus.OpenFailure;
                return false;
            }
        }
        public override string GetInfo()
        {
            // Adds nothing to the base implementation.
            return base.GetInfo();
        }

        /// <summary>
        /// 获取软件版本
        /// </summary>
        public bool GetFirmVersion(UpdateModuleStruct326Ex type, out string version, out string Hardversion)
        {

            // Dispatches on the module to the matching version getter. Only TMS also fills
            // Hardversion, and its hardware read does not affect the return value. Any module not
            // listed returns false with both strings empty.
            version = string.Empty;
            Hardversion = string.Empty;
            if (type == UpdateModuleStruct326Ex.Host)
            {
                return GetVersion(out version);
            }
            else if (type == UpdateModuleStruct326Ex.EM)
            {
                return GetVersion_EM(out version);
            }
            else if (type == UpdateModuleStruct326Ex.ES)
            {
                return GetVersion_ES(out version);
            }
            else if (type == UpdateModuleStruct326Ex.TMS)
            {
                // RefreshCurrentVersion stores this hardware version through InitHardVersion.
                // Upgrade later writes it back, and ResolveUpgradePackage compares TMS images
                // against it.
                GetHardVersion_TMS(out Hardversion);
                return GetVersion_TMS(out version);
            }
            else if (type == UpdateModuleStruct326Ex.DRTD)
            {
                return GetVersion_DTM(out version);
            }
            else if (type == UpdateModuleStruct326Ex.IPM)
            {
                return GetVersion_IPM(out version);
            }
            else if (type == UpdateModuleStruct326Ex.EPMA)
            {
                return GetVersion_EPMA(out version);
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// 获取host软件版本
        /// </summary>
        public bool GetVersion(out string version)
        {
            // Host firmware version. CheckUpgradeFile uses it to choose package files, and Upgrade
            // uses it as the sign that the restarted device is answering again. It returns false
            // with an empty string when the response is not correct.
            version = string.Empty;
            var response = DPC.GetVersion();

            if (!response.IsCorrect)
            {
                return false;
            }
            version = response.Result;
            return true;
        }
        /// <summary>
        /// 获取ES软件版本
        /// </summary>
        public bool GetVersion_ES(out string version)
        {
            // Each getter below follows the same rule: the out value stays empty and false is
            // returned unless the response is correct.
            version = string.Empty;
            var response = DPC.GetVersion_ES_FIRMware();
            if (!response.IsCorrect)
            {
                return false;
            }
            version = response.Result;
            return true;
        }
        /// <summary>
        /// 获取ES软件硬件版本
        /// </summary>
        public bool GetHardVersion_ES(out string version)
        {
            version = string.Empty;
            var response = DPC.GetVersion_ES_HARDware();
            if (!response.IsCorrect)
            {
                return false;
            }
            version = response.Result;
            return true;
        }
        /// <summary>
        /// 获取EM软件版本
        /// </summary>
        public bool GetVersion_EM(out string version)
        {
            // Read for the EM module when it belongs to the current category.
            version = string.Empty;
            var response = DPC.GetVersion_EM_FIRMware();
            if (!response.IsCorrect)
            {
                return false;
            }
            version = response.Result;
            return true;
        }
        /// <summary>
        /// 获取EM硬件版本
        /// </summary>

        public bool GetHardVersion_EM(out string version)
        {
            version = string.Empty;
            var response = DPC.GetVersion_EM_HARDware();
            if (!response.IsCorrect)
            {
                return false;
            }
            version = response.Result;
            return true;
        }

        /// <summary>
        /// 获取TMS的软件版本
        /// </summary>
        public bool GetVersion_TMS(out string version)
        {
            // Read for the TMS module together with GetHardVersion_TMS.
            version = string.Empty;
            var response = DPC.GetVersion_TMS_FIRMware();
            if (!response.IsCorrect)
            {
                return false;
            }
            version = response.Result;
            return true;
        }
        /// <summary>
        /// 获取TMS的硬件版本
        /// </summary>
        public bool GetHardVersion_TMS(out string version)
        {
            version = string.Empty;
            var response = DPC.GetVersion_TMS_HARDware();
            if (!response.IsCorrect)
            {
                return false;
            }
            version = response.Result;
            return true;
        }
        /// <summary>
        /// 设置TMS的硬件版本
        /// </summary>
        public bool SetHardVersion_TMS(string version)
        {
            // Upgrade calls this repeatedly after reconnecting, to write back the TMS hardware
            // version read before flashing.
            var response = DPC.SetVersion_TMS_HARDware(version);

            if (!response.IsCorrect)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取dtm的软件版本
        /// </summary>
        public bool GetVersion_DTM(out string version)
        {
            version = string.Empty;
            // Used for the DRTD module in GetFirmVersion.
            var response = DPC.GetVersion_DTM_FIRMware();
            if (!response.IsCorrect)
            {
                return false;
            }
            version = response.Result;
            return true;
        }
        /// <summary>
        /// 获取ipm的软件版本
        /// </summary>
        public bool GetVersion_IPM(out string version)
        {
            version = string.Empty;
            var response = DPC.GetVersion_IPM_FIRMware();
            if (!response.IsCorrect)
            {
                return false;
            }
            version = response.Result;
            return true;
        }
        /// <summary>
        /// 获取epma的软件版本
        /// </summary>
        public bool GetVersion_EPMA(out string version)
        {
            version = string.Empty;
            var response = DPC.GetVersion_EPMA_FIRMware();
            if (!response.IsCorrect)
            {
                return false;
            }
            version = response.Result;
            return true;
        }
        /// <summary>
        /// 获取epma的硬件版本
        /// </summary>
        public bool GetHardVersion_EPMA(out string version)
        {
            version = string.Empty;
            var response = DPC.GetVersion_EPMA_HARDware();
            if (!response.IsCorrect)
            {
                return false;
            }
            version = response.Result;
            return true;
        }
        /// <summary>
        /// 获取epmb的软件版本
        /// </summary>
        public bool GetVersion_EPMB(out string version)
        {
            version = string.Empty;
            var response = DPC.GetVersion_EPMB_FIRMware();
            if (!response.IsCorrect)
            {
                return false;
            }
            version = response.Result;
            return true;
        }
        /// <summary>
        /// 获取epmb的硬件版本
        /// </summary>
        public bool GetHardVersion_EPMB(out string version)
        {
            version = string.Empty;
            var response = DPC.GetVersion_EMPB_HARDware();
            if (!response.IsCorrect)
            {
                return false;
            }
            version = response.Result;
            return true;
        }

        /// <summary>
        /// 获取序列号
        /// </summary>
        public override bool GetCode(out string SN)
        {
            // RefreshMainInformation shows this value under the Code key, and
            // InitializationMainInformation writes that entry back through SetCode.
            SN = string.Empty;
            var response = DPC.GetSerialNumber();
            if (!response.IsCorrect)
            {
                return false;
            }
            SN = response.Result;
            return true;
        }

        /// <summary>
        /// 设置序列号
        /// </summary>
        public bool SetCode(string SN)
        {
            // Returns only whether the device accepted the value.
            var response = DPC.SetSerialNumber(SN);
            return response.IsCorrect;
        }

        /// <summary>
        /// 获取设备型号
        /// </summary>
        public bool GetDevType(out string type)
        {
            // RefreshMainInformation shows this value under the Type key.
            type = string.Empty;
            var response = DPC.GetDevType();
            if (!response.IsCorrect)
            {
                return false;
            }
            type = response.Result;

            return true;
        }
        /// <summary>
        /// 设置设备型号
        /// </summary>
        public bool SetDevType(string type)
        {
            var response = DPC.SetDevType(type);
            return response.IsCorrect;
        }

        /// <summary>
        /// 获取设备类别
        /// </summary>
        public bool GetCategory(out DPCEX.CategoryEnum type)
        {
            // On failure the out value falls back to DPCEX_A, but Open acts only on the false
            // return.
            type = DPCEX.CategoryEnum.DPCEX_A;
            var response = DPC.GetCategory();
            if (!response.IsCorrect)
            {
                return false;
            }
            type = response.Result;

            return true;
        }

        /// <summary>
        /// 获取设备系统日期
        /// </summary>
        public bool GetSystemDate(out DateTime dateTime)
        {
            // DateTime.MinValue marks a failed read.
            dateTime = DateTime.MinValue;
            var response = DPC.GetSystemDate();
            if (!response.IsCorrect)
            {
                return false;
            }
            dateTime = response.Result;
            return true;
        }
        /// <summary>
        /// 获取设备系统时间
        /// </summary>
        public bool GetSystemTime(out DateTime dateTime)
        {
            dateTime = DateTime.MinValue;
            var response = DPC.GetSystemTime();
            if (!response.IsCorrect)
            {
                return false;
            }
            dateTime = response.Result;
            return true;
        }

        /// <summary>
        /// 设置设备系统日期
        /// </summary>
        public bool SetSystemDate(DateTime dateTime)
        {
            var response = DPC.SetSystemDate(dateTime);
            if (!response.IsCorrect)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 设置设备系统时间
        /// </summary>
        public bool SetSystemTime(DateTime dateTime)
        {
            var response = DPC.SetSystemTime(dateTime);
            if (!response.IsCorrect)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 获取设备语言
        /// </summary>
        public bool GetLanguage(out int value)
        {
            // -1 marks a failed read.
            value = -1;
            var response = DPC.GetLanguageID();
            if (!response.IsCorrect)
            {
                return false;
            }
            value = response.Result;
            return true;
        }

        /// <summary>
        /// 设置设备语言
        /// </summary>
        public bool SetLanguage(int id)
        {
            var response = DPC.SetLanguage(id);
            if (!response.IsCorrect)
            {
                return false;
            }
            return true;
        }
        public bool SoftReboot()
        {
            // Asks the running firmware to reboot; Upgrade calls it to bring the host into its
            // loader before flashing. An exception thrown by the call is returned as true.
            try
            {
                var response = DPC.SoftReboot();
                return response.IsCorrect;
            }
            catch
            {
                return true;
            }
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 设备是否可升级
        /// </summary>
        public override bool IsUpgradable()
        {
            // Loads the setting file once, with a path chosen by category. PTREX reads the PRTEX
            // path, DPCEX_A the DPCEX path and every other category the PGCEX path, all under
            // UpgradeFile.LocalCacheRoot. It returns true only when a setting is loaded;
            // UpgradeInfo is created on demand.
            if (this.UpgradeSetting == null)
            {
                string settingPath = UpgradeFile.LocalCacheRoot + (this.Category == DPCEX.CategoryEnum.PTREX ? "/PRTEX/OS/UpgradeSetting.xml" : ((this.Category == DPCEX.CategoryEnum.DPCEX_A ? "/DPCEX/OS/UpgradeSetting.xml" : "/PGCEX/OS/UpgradeSetting.xml")));
                LoadUpgradeSetting(settingPath);
            }
            if (this.UpgradeInfo == null)
            {
                this.UpgradeInfo = new UpgradeInfo();
            }
            if (this.UpgradeSetting == null)
            {
                return false;
            }
            if (this.UpgradeInfo == null)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 升级基本检查
        /// </summary>
        public override int UpgradeCheck()
        {
            // Result codes: 0 means passed, 1 means the link is not a serial port, and 2 means a
            // serial link that is not open. Earlier messages are cleared first so only this
            // check's message shows.
            int r = 0;//升级基本检查通过
            UpgradeInfo.ClearUpgradeMsgs();
            if (this.CommConfig is SerialPortConfig)
            {
                if (IsOpen)
                {
                    r = 0;
                }
                else
                {
                    ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.UpgradeModule, Bots.TestBench.Device.Base.Properties.Resources.UpgradeModuleConnectFail, 0);
                    r = 2;
                }
            }
            else
            {
                ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.UpgradeModule, Bots.TestBench.Device.Base.Properties.Resources.UpgradeModuleConnectFail_Msg3, 0);
                r = 1;
            }
            return r;
        }

        /// <summary>
        /// 升级文件检查
        /// </summary>
        public override int UpgradeFileCheck()
        {
            // Extends UpgradeCheck's codes: 3 when CheckUpgradeFile fails, 4 when the main file is
            // missing, not cached or not analyzed. Target versions are refreshed only when the
            // result is 0.
            int r = this.UpgradeCheck();
            if (r == 0)
            {
                if (CheckUpgradeFile())
                {
                    UpgradeFile upgradeFile = UpgradeSetting.GetMainUpgradeFile();
                    if (upgradeFile != null && upgradeFile.IsCached && upgradeFile.IsAnalyzed)//升级文件检查通过
                    {
                        // RefreshUpdateVersion runs CheckUpgradeFile again before it compares
                        // versions.
                        this.RefreshUpdateVersion();
                        r = 0;
                    }
                    else
                    {
                        r = 4;
                    }
                }
                else
                {
                    r = 3;
                }
            }
            return r;
        }

        /// <summary>
        /// 检查UpgradeSetting下的所有文件
        /// </summary>
        /// <returns></returns>
        public override bool CheckUpgradeFile()
        {
            // Resolves and caches every upgrade file and returns true only if all succeed. A main
            // file is found either locally, as the newest matching file in its cache folder, or
            // remotely, through a server lookup by device version, and is then cached through
            // CacheFile. Other files use CheckFile. A link that was not connected on entry is
            // opened for the GetVersion calls and closed again on exit.
            bool r = false;
            bool connectstate = IsConnected;
            if (!connectstate)
            {
                if (!IsOpen)
                {
                    return r;
                }
            }
            try
            {
                // A null or empty file list returns false.
                if (UpgradeSetting.UpgradeFiles != null && UpgradeSetting.UpgradeFiles.Count > 0)
                {
                    // Files are checked in parallel with PLINQ, and All yields false as soon as
                    // any file fails; an exception inside a file's check also counts as a failure.
                    r = UpgradeSetting.UpgradeFiles.AsParallel().All(f =>
                    {
                        if (f.IsMain)
                        {
                            try
                            {
                                if (f.IsLocal)
                                {
                                    if (f.IsManualSelected)
                                    {//这里需要根据当前的固件文件为依据.

                                        // A manually chosen file that still exists is kept. Only
                                        // when it has gone is the newest file in the cache folder
                                        // taken instead, and the manual flag is then cleared.
                                        if (!System.IO.File.Exists(f.LocalFilePath))
                                        {
                                            DirectoryInfo directory = new DirectoryInfo(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL));//这里需要根据当前的地址再进行判断.
                                            if (Directory.Exists(directory.FullName))
                                            {
                                                string version = string.Empty;
                                                if (GetVersion(out version))
                                                {
                                                    FileInfo mainFile = null;
                                                    if (version.Contains("DPC"))
                                                    {
                                                        List<string> indexs = new List<string>();
                                                        indexs.AddRange(version.Split('V').ToList());
                                                        int A = int.Parse(Regex.Replace(indexs[1].Split('.')[0].ToString(), @"[a-z]", "", RegexOptions.IgnoreCase));
                                                        // Among the files that match, the one with the
                                                        // latest write time wins.
                                                        mainFile = directory.GetFiles(string.Format("DPCV0{0}*", A)).OrderByDescending(file => file.LastWriteTime).FirstOrDefault();
                                                    }
                                                    else
                                                    {
                                                        // A version without "DPC" falls back to any file
                                                        // carrying the configured extension.
                                                        mainFile = directory.GetFiles(string.Format("*{0}", f.FileExtension)).OrderByDescending(file => file.LastWriteTime).FirstOrDefault();
                                                    }
                                                    if (mainFile != null)
                                                    {
                                                        f.LocalFilePath = mainFile.FullName;
                                                        f.IsManualSelected = false;
                                                    }
                                                }

                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without a manual choice, the newest matching cached file
                                        // replaces LocalFilePath on every check.
                                        DirectoryInfo directory = new DirectoryInfo(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL));//这里需要根据当前的地址再进行判断.
                                        if (Directory.Exists(directory.FullName))
                                        {
                                            string version = string.Empty;
                                            if (GetVersion(out version))
                                            {
                                                FileInfo mainFile = null;
                                                if (version.Contains("DPC"))
                                                {
                                                    List<string> indexs = new List<string>();
                                                    indexs.AddRange(version.Split('V').ToList());
                                                    int A = int.Parse(Regex.Replace(indexs[1].Split('.')[0].ToString(), @"[a-z]", "", RegexOptions.IgnoreCase));
                                                    mainFile = directory.GetFiles(string.Format("DPCV0{0}*", A)).OrderByDescending(file => file.LastWriteTime).FirstOrDefault();
                                                }
                                                else
                                                {
                                                    mainFile = directory.GetFiles(string.Format("*{0}", f.FileExtension)).OrderByDescending(file => file.LastWriteTime).FirstOrDefault();
                                                }
                                                if (mainFile != null)
                                                {
                                                    f.LocalFilePath = mainFile.FullName;
                                                }

                                            }
                                        }
                                    }

                                    // CachePath is rebuilt as cache root, then RemoteURL, then
                                    // file name, so the cached copy lands in the folder the search
                                    // used.
                                    if (File.Exists(f.LocalFilePath))
                                    {
                                        f.FileName = Path.GetFileName(f.LocalFilePath);
                                        f.CachePath = Path.Combine(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL), f.FileName);
                                        UpgradeFile uFile = f.GetFile();
                                        uFile.CacheFile();//执行缓存操作
                                        return true;//检查完毕
                                    }

                                    // No usable local file fails the whole check.
                                    return false;
                                }
                                else
                                {
                                    if (f.IsManualSelected)
                                    {
                                        // For a manual remote choice, the server is queried only
                                        // when the chosen path no longer exists there.
                                        if (!UpgradeFileHelper.FileIsExist(f.UserName, f.Password, f.RemoteFilePath))
                                        {
                                            string version = string.Empty;

                                            if (GetVersion(out version))
                                            {
                                                string Device = "DPC";
                                                // Normalizes RemoteURL into backslash-joined
                                                // segments with the empty parts removed; for
                                                // example, "/fw/dpc/" becomes "fw\dpc".
                                                string AgreementVersion = string.Join(@"\", f.RemoteURL.Replace("/", @"\").Split(@"\".ToArray()).Where(a => !String.IsNullOrEmpty(a)).ToArray());
                                                string Filepath = @"Files\FirmwareProgram\" + AgreementVersion;
                                                // Asks the server for files matching the path, the
                                                // extension, device name DPC and the device's
                                                // firmware version. The reply is JSON, and only the
                                                // first entry's FileGUID is used to build the
                                                // download address.
                                                string getModuleVersionResult = UpgradeFileHelper.GetFiles(f.UserName, f.Password, f.RemoteServicePath, "", AgreementVersion, f.FileExtension, Device, "", "", "", "", version, "");
                                                if (!string.IsNullOrEmpty(getModuleVersionResult))
                                                {
                                                    JsonSerializerSettings jsetting = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, TypeNameHandling = TypeNameHandling.Auto };
                                                    dynamic getjson = Newtonsoft.Json.JsonConvert.DeserializeObject(getModuleVersionResult);

                                                    if (getjson.Count > 0)
                                                    {
                                                        string FileGUID = getjson[0]["FileGUID"].Value;
                                                        f.RemoteFilePath = f.RemoteServicePath + "api/upgradeFile/Download/" + FileGUID;
                                                        f.IsManualSelected = false;
                                                    }
                                                }
                                            }


                                        }
                                    }
                                    else
                                    {
                                        // An automatic remote choice is replaced only when the
                                        // current path is not the latest on the server.
                                        if (!UpgradeFileHelper.FileIsLatest(f.UserName, f.Password, f.RemoteFilePath))
                                        {
                                            string version = string.Empty;
                                            if (GetVersion(out version))
                                            {
                                                string Device = "DPC";
                                                string AgreementVersion = string.Join(@"\", f.RemoteURL.Replace("/", @"\").Split(@"\".ToArray()).Where(a => !String.IsNullOrEmpty(a)).ToArray());
                                                string Filepath = @"Files\FirmwareProgram\" + AgreementVersion;
                                                string getModuleVersionResult = UpgradeFileHelper.GetFiles(f.UserName, f.Password, f.RemoteServicePath, "", AgreementVersion, f.FileExtension, Device, "", "", "", "", version, "");
                                                if (!string.IsNullOrEmpty(getModuleVersionResult))
                                                {
                                                    JsonSerializerSettings jsetting = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore, TypeNameHandling = TypeNameHandling.Auto };
                                                    dynamic getjson = Newtonsoft.Json.JsonConvert.DeserializeObject(getModuleVersionResult);

                                                    if (getjson.Count > 0)
                                                    {

                                                        string FileGUID = getjson[0]["FileGUID"].Value;
                                                        f.RemoteFilePath = f.RemoteServicePath + "api/upgradeFile/Download/" + FileGUID;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Final gate for remote files: the resolved path must be the
                                    // latest, and the server must report a file name, which
                                    // becomes the cache file name.
                                    if (UpgradeFileHelper.FileIsLatest(f.UserName, f.Password, f.RemoteFilePath))//判断远程服务器版本文件可用
                                    {
                                        string remoteFileName = Path.GetFileName(UpgradeFileHelper.GetFileName(f.UserName, f.Password, f.RemoteFilePath));
                                        if (string.IsNullOrEmpty(remoteFileName))
                                        {
                                            return false;
                                        }
                                        f.FileName = remoteFileName;
                                        f.CachePath = Path.Combine(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL), f.FileName);
                                        UpgradeFile uFile = f.GetFile();
                                        uFile.CacheFile();//执行缓存操作
                                        return true;//检查完毕
                                    }
                                    return false;
                                }
                            }
                            catch
                            {
                                return false;
                            }
                        }
                        else
                        {
                            // Non-main files only need their own check.
                            return f.CheckFile();
                        }
                    });
                }
                else
                {
                    r = false;
                }
            }
            catch
            {
                r = false;
            }
            // Restores the entry state, closing a link that was opened just for this check.
            if (!connectstate)
            {
                this.Close();
            }
            return r;
        }

        /// <summary>
        /// 获取升级信息
        /// </summary>
        public override UpgradeInfo GetUpgradeInfo()
        {
            // Reads serial number, model and module versions in one session and then closes the
            // link. When the link cannot be opened, UpgradeInfo is returned unchanged.
            if (!IsOpen)
            {
                return this.UpgradeInfo;
            }
            RefreshMainInformation();
            RefreshCurrentVersion();
            this.Close();
            return this.UpgradeInfo;
        }

        /// <summary>
        /// 刷新主要信息
        /// </summary>
        public override UpgradeInfo RefreshMainInformation()
        {
            // Reads serial number and model into MainInfoDic under the keys Code and Type,
            // updating existing entries in place. A failed read stores an empty string, because
            // the getter results are not consulted.
            bool connectstate = IsConnected;
            if (!connectstate)
            {
                if (!IsOpen)
                {
                    return this.UpgradeInfo;
                }
            }
            // Progress shows as indeterminate while the device is queried.
            this.UpgradeInfo.IsProgress = true;
            this.UpgradeInfo.ProgressIsIndeterminate = true;
            String SN = "";
            GetCode(out SN);
            MainInfo main = new MainInfo();
            main.Key = "Code";
            main.Name = Bots.TestBench.Device.Base.Properties.Resources.SerialNumber;
            main.Info = SN;
            if (UpgradeInfo.MainInfoIsContains(main))
            {
                this.UpgradeInfo.MainInfoDic["Code"].Info = main.Info;
            }
            else
            {
                UpgradeInfo.AddMainInfo(main);
            }
            string type = "";
            GetDevType(out type);
            main = new MainInfo();
            main.Key = "Type";
            main.Name = Bots.TestBench.Device.Base.Properties.Resources.Model;
            main.Info = type;
            if (UpgradeInfo.MainInfoIsContains(main))
            {
                this.UpgradeInfo.MainInfoDic["Type"].Info = main.Info;
            }
            else
            {
                UpgradeInfo.AddMainInfo(main);
            }
            this.UpgradeInfo.ProgressIsIndeterminate = false;
            this.UpgradeInfo.IsProgress = false;
            if (!connectstate)
            {
                this.Close();
            }
            return this.UpgradeInfo;
        }

        /// <summary>
        /// 刷新当前版本
        /// </summary>
        public override UpgradeInfo RefreshCurrentVersion()
        {

            // IsUpgrading is raised for the whole method and lowered on both of its exit paths.
            this.IsUpgrading = true;
            bool connectstate = IsConnected;
            if (!connectstate)
            {
                if (!IsOpen)
                {
                    this.IsUpgrading = false;
                    return this.UpgradeInfo;
                }
            }
            this.UpgradeInfo.IsProgress = true;
            this.UpgradeInfo.ProgressIsIndeterminate = true;

            // Queries each module that belongs to the current category and creates or updates its
            // VersionInfo entry, keyed by FirmwareVersionIdentification. Host_ext is skipped and
            // never gets an entry, which is why RefreshUpdateVersion keeps it explicitly. A module
            // whose read fails keeps any earlier entry.
            foreach (UpdateModuleStruct326Ex modelItem in UpdateModuleStruct326Ex.GetAll())
            {
                if (modelItem.FirmwareVersionIdentification == UpdateModuleStruct326Ex.Host_ext.FirmwareVersionIdentification) continue;
                if (modelItem.VestInDevice.Contains(Category))
                {
                    var version = string.Empty;
                    var Hardversion = string.Empty;
                    if (GetFirmVersion(modelItem, out version, out Hardversion))
                    {
                        // Stores the hardware version by identification. It is non-empty only for
                        // TMS, and ResolveUpgradePackage later matches TMS images against it.
                        UpdateModuleStruct326Ex.InitHardVersion(modelItem.FirmwareVersionIdentification, Hardversion);
                        VersionInfo Varsioninfo = new VersionInfo();
                        Varsioninfo.Key = modelItem.FirmwareVersionIdentification;
                        Varsioninfo.Name = modelItem.Name;
                        Varsioninfo.CurrentVersion = version;
                        if (UpgradeInfo.VersionInfoIsContains(Varsioninfo))
                        {
                            UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].CurrentVersion = Varsioninfo.CurrentVersion;
                        }
                        else
                        {
                            UpgradeInfo.AddVersionInfo(Varsioninfo);
                        }
                    }
                }
            }
            // The DD entry needs a DPCEXDDLib file whose name does not start with "Unknown" and at
            // least one DD version reported by the device; an empty report removes a stale entry.
            var DDlib = this.UpgradeSetting.GetUpgradeFile("DPCEXDDLib");
            if (DDlib != null && !DDlib.FileName.StartsWith("Unknown"))
            {
                var getDDVersionResult = this.DPC.GetDDVersionInfo();
                VersionInfo DDfirmwarevesionInfo = new VersionInfo();
                DDfirmwarevesionInfo.Key = "DDFirmWare";
                DDfirmwarevesionInfo.Name = "DD";
                if (getDDVersionResult.Result != null && getDDVersionResult.Result.Count > 0)
                {
                    // Only the first reported DD version is used, and a null first entry becomes
                    // an empty string.
                    DDfirmwarevesionInfo.CurrentVersion = getDDVersionResult.Result[0] == null ? "" : getDDVersionResult.Result[0];
                    if (UpgradeInfo.VersionInfoIsContains(DDfirmwarevesionInfo))
                    {
                        UpgradeInfo.VersionInfoDic[DDfirmwarevesionInfo.Key].CurrentVersion = DDfirmwarevesionInfo.CurrentVersion;
                    }
                    else
                    {
                        UpgradeInfo.AddVersionInfo(DDfirmwarevesionInfo);
                    }
                }
                else
                {
                    if (UpgradeInfo.VersionInfoIsContains(DDfirmwarevesionInfo)) UpgradeInfo.RemoveVersionInfo(DDfirmwarevesionInfo);
                }
            }

            this.UpgradeInfo.ProgressIsIndeterminate = false;
            this.UpgradeInfo.IsProgress = false;
            this.IsUpgrading = false;
            if (!connectstate)
            {
                this.Close();
            }
            return this.UpgradeInfo;
        }

        /// <summary>
        /// 刷新可升级版本
        /// </summary>
        public override UpgradeInfo RefreshUpdateVersion()
        {
            // Fills UpgradeVersion for every known module with either the package version or the
            // NotNeedUpgrade text, when the device is already at or above the package. It also
            // trims UpdateModules to the modules Upgrade should handle, and reads the DD target
            // version from the DD package's ini files.
            this.IsUpgrading = true;
            bool connectstate = IsConnected;
            if (!connectstate)
            {
                if (!IsOpen)
                {
                    this.IsUpgrading = false;
                    return this.UpgradeInfo;
                }
            }
            this.UpgradeInfo.IsProgress = true;
            this.UpgradeInfo.ProgressIsIndeterminate = true;
            // Files are resolved and cached again first, so the main file's Versions reflect the
            // current package.
            if (CheckUpgradeFile())
            {
                UpgradeFile upgradeFile = UpgradeSetting.GetMainUpgradeFile();
                if (upgradeFile != null)
                {
                    // Clearing first means a module missing from the new package shows no target
                    // version.
                    foreach (var kv in UpgradeInfo.VersionInfoDic)
                    {
                        kv.Value.UpgradeVersion = string.Empty;
                    }
                    // The list is rebuilt from the full module set before the removals below.
                    UpdateModules = UpdateModuleStruct326Ex.GetAll();
                    foreach (var modelItem in UpdateModuleStruct326Ex.GetAll())
                    {
                        if (UpgradeInfo.VersionInfoIsContains(modelItem.FirmwareVersionIdentification))
                        {

                            // Package versions are keyed by identification, and the first key
                            // containing the identification is used.
                            var version = upgradeFile.Versions.Where(v => v.Key.Contains(modelItem.FirmwareVersionIdentification)).Select(o => o.Value).FirstOrDefault();
                            if (!String.IsNullOrEmpty(version))
                            {
                                var a = UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].CurrentVersion;
                                // CompareVersion compares by numeric segments. Device "V1.10.0"
                                // against package "V1.9.5" compares 1 with 1, then "10" (two
                                // digits) beats "9" (one digit), giving 1, so NotNeedUpgrade is
                                // shown. Equal versions also need no upgrade.
                                if (CompareVersion(a, version) >= 0)
                                {
                                    UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].UpgradeVersion = Bots.TestBench.Device.Base.Properties.Resources.NotNeedUpgrade;
                                }
                                else
                                {
                                    UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].UpgradeVersion = version;
                                }
                            }
                            else
                            {
                                // A module with no version in the package is not flashed.
                                UpdateModules.Remove(modelItem);
                            }
                        }
                        else
                        {
                            // Modules without a device version are dropped too, except Host_ext:
                            // it never has one but carries the external flash image that Upgrade
                            // needs for the host.
                            if (modelItem != UpdateModuleStruct326Ex.Host_ext) UpdateModules.Remove(modelItem);
                        }
                    }
                }

                if (this.UpgradeInfo.VersionInfoDic.ContainsKey("DDFirmWare"))
                {
                    // Extracts the DD package into a sibling folder with a fresh GUID in its name,
                    // so no earlier extraction is reused; the folder is deleted afterwards.
                    var ddLibPackageCachName = Path.GetDirectoryName(this.UpgradeSetting.GetUpgradeFile("DPCEXDDLib").CachePath) + @"\ddLibPack" + Guid.NewGuid();
                    if (UnZip(this.UpgradeSetting.GetUpgradeFile("DPCEXDDLib"), "ZIP_PASSWORD_PLACEHOLDER", ddLibPackageCachName))
                    {
                        List<string> Iniresult = FileHelper.GetFiles(ddLibPackageCachName ?? "", "*.ini");
                        foreach (string IniPath in Iniresult)
                        {
                            // Each ini file gives its first line as the DD target version. Files
                            // with fewer than two lines are ignored, and when several qualify the
                            // last one read wins.
                            string[] iniCnotent = File.ReadLines(IniPath).ToArray();
                            if (iniCnotent.Length < 2) continue;
                            this.UpgradeInfo.VersionInfoDic["DDFirmWare"].UpgradeVersion = iniCnotent[0].Trim();
                            if (this.UpgradeInfo.VersionInfoDic["DDFirmWare"].CurrentVersion.Split('.').Length == 4 && this.UpgradeInfo.VersionInfoDic["DDFirmWare"].CurrentVersion.Split('.')[3].Length != 4)
                            {
                                if (System.Version.Parse(this.UpgradeInfo.VersionInfoDic["DDFirmWare"].UpgradeVersion) <= System.Version.Parse(this.UpgradeInfo.VersionInfoDic["DDFirmWare"].CurrentVersion.Trim()))
                                {
                                    this.UpgradeInfo.VersionInfoDic["DDFirmWare"].UpgradeVersion = Bots.TestBench.Device.Base.Properties.Resources.NotNeedUpgrade;
                                }
                            }

                        }
                    }
                    // Cleanup failures are only logged.
                    if (Directory.Exists(ddLibPackageCachName))
                    {
                        try
                        {
                            Directory.Delete(ddLibPackageCachName, true);
                        }
                        catch (Exception ex)
                        {
                            LogClass.RuningLog(ex.Message);
                        }
                    }
                }
            }
            this.UpgradeInfo.ProgressIsIndeterminate = false;
            this.UpgradeInfo.IsProgress = false;
            this.IsUpgrading = false;
            if (!connectstate)
            {
                this.Close();
            }
            return this.UpgradeInfo;
        }

        /// <summary>
        /// 初始化主要信息
        /// </summary>
        public override UpgradeInfo InitializationMainInformation()
        {
            // Writes the serial number and model held in MainInfoDic back to the device, when
            // those keys exist. UpgradeInfo is returned whatever SetCode and SetDevType report.
            bool connectstate = IsConnected;
            if (!connectstate)
            {
                if (!IsOpen)
                {
                    return this.UpgradeInfo;
                }
            }
            this.UpgradeInfo.IsProgress = true;
            this.UpgradeInfo.ProgressIsIndeterminate = true;
            if (UpgradeInfo.MainInfoIsContains("Code"))
            {
                SetCode(UpgradeInfo.MainInfoDic["Code"].Info);
            }
            if (UpgradeInfo.MainInfoIsContains("Type"))
            {
                SetDevType(UpgradeInfo.MainInfoDic["Type"].Info);
            }
            this.UpgradeInfo.ProgressIsIndeterminate = false;
            this.UpgradeInfo.IsProgress = false;
            if (!connectstate)
            {
                this.Close();
            }
            return this.UpgradeInfo;
        }

        /// <summary>
        /// 开始升级
        /// </summary>
        public override UpgradeInfo Upgrade()
        {
            // Upgrade runs a fixed sequence: open, reboot into the loader, flash the host if it
            // needs it, flash the sub-modules, start the application and reconnect, restore the
            // TMS hardware version, then upload DD data.
            Open();

            this.IsUpgrading = true;
            this.UpgradeInfo.IsProgress = true;
            this.UpgradeInfo.ProgressIsIndeterminate = true;
            // The result starts as Unknown. Each early return sets Failed, and the end sets
            // Completed or Failed from subModulesFlashed.
            this.UpgradeInfo.UpgradeResult = UpgradeResult.Unknown;
            DateTime beginTime = DateTime.Now;
            // Cleared when any sub-module fails to flash. Host failures return earlier instead, so
            // this flag only carries sub-module outcomes.
            bool subModulesFlashed = true;
            try
            {
                // Records the start in the upgrading log; the finally block writes the matching
                // upgraded log with the same begin time.
                SaveInUpgradingLog(beginTime);
                this.UpgradeInfo.ClearUpgradeMsgs();//清除升级信息提示
                this.UpgradeInfo.ProgressBarValueStr = string.Empty;
                UpgradeFile mainUpgradeFile = UpgradeSetting.GetMainUpgradeFile();
                if (mainUpgradeFile != null)
                {

                    #region 开始升级
                    DateTime beginMainTime = DateTime.Now;
                    ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.BeginUpgrade, beginMainTime.ToString(), 0);
                    lock (LockStr)
                    {

                        // After the reboot command the port is closed and 5 s pass.
                        // DetectSerialPort then has 10 s to see the port again, possibly under a
                        // new name, and to open a fresh DPCEXBase on it.
                        if (!SoftReboot())
                        {
                            UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
                            return UpgradeInfo;
                        }
                        this.Close();
                        Task.Delay(5000).Wait();
                        if (!DetectSerialPort(10000))
                        {
                            UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
                            return UpgradeInfo;
                        }
                    }
                    string loaderVersion = string.Empty;
                    // A loader answer confirms that the device is in its loader. Without one,
                    // RunApplication asks the device to start its application before the upgrade
                    // fails.
                    if (GetLoaderVersion(out loaderVersion))
                    {
                        ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host + " Loader " + Bots.TestBench.Device.Base.Properties.Resources.Version, loaderVersion, 0);
                    }
                    else
                    {
                        RunApplication();
                        ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host + " Loader " + Bots.TestBench.Device.Base.Properties.Resources.Version, Bots.TestBench.Device.Base.Properties.Resources.GetFailed, 0);
                        UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
                        return UpgradeInfo;
                    }
                    // The host is flashed unless its target version is NotNeedUpgrade. This
                    // indexer needs the Host entry that RefreshCurrentVersion created.
                    if (UpgradeInfo.VersionInfoDic[UpdateModuleStruct326Ex.Host.FirmwareVersionIdentification].UpgradeVersion != Bots.TestBench.Device.Base.Properties.Resources.NotNeedUpgrade)
                    {
                        // Both host images come from UpdateModules, as filled by LoadUpgradeFile
                        // through ResolveUpgradePackage; RefreshUpdateVersion keeps Host_ext there
                        // for this step.
                        UpdateModuleStruct326Ex HOST = this.UpdateModules.Where(o => o == UpdateModuleStruct326Ex.Host).ToList().FirstOrDefault();
                        byte[] HostMainUpdate = HOST.FileContent;
                        UpdateModuleStruct326Ex HOSTEXT = this.UpdateModules.Where(o => o == UpdateModuleStruct326Ex.Host_ext).ToList().FirstOrDefault();
                        byte[] HostExtUpdate = HOSTEXT.FileContent;

                        if (HostMainUpdate == null)
                        {
                            RunApplication();
                            ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host + "-" + Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileINT, Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileConfigError, 0);
                            UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
                            return UpgradeInfo;
                        }

                        if (HostExtUpdate == null)
                        {
                            RunApplication();
                            ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host + "-" + Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileEXT, Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileConfigError, 0);
                            UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
                            return UpgradeInfo;
                        }
                        ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host, Bots.TestBench.Device.Base.Properties.Resources.UpgradeGetDownloadParameters, 0);
                        CSTLoaderV2InternalFlash internalFlash = new CSTLoaderV2InternalFlash();
                        // The loader reports packet size, timeouts, addresses, usable lengths and
                        // file offsets, and the file checks and download loops use these values as
                        // given.
                        if (GetInternalFlashParameters(out internalFlash))
                        {
                            ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host, string.Format(Bots.TestBench.Device.Base.Properties.Resources.UpgradeDownloadParameters1, internalFlash.PackageMaxLength, internalFlash.PackageMaxTimeout, internalFlash.ErasureFlashTimeout), 0);
                        }
                        else
                        {
                            RunApplication();
                            ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host, Bots.TestBench.Device.Base.Properties.Resources.UpgradeGetDownloadParametersFail1, 0);
                            UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
                            return UpgradeInfo;
                        }
                        CSTLoaderV2ExternalFlash externalFlash = new CSTLoaderV2ExternalFlash();
                        if (GetExternalFlashParameters(out externalFlash))
                        {
                            ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host, string.Format(Bots.TestBench.Device.Base.Properties.Resources.UpgradeDownloadParameters2, externalFlash.PackageMaxLength, externalFlash.PackageMaxTimeout, externalFlash.ErasureFlashTimeoutFor1M), 0);
                        }
                        else
                        {
                            RunApplication();
                            ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host, Bots.TestBench.Device.Base.Properties.Resources.UpgradeGetDownloadParametersFail1, 0);
                            UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
                            return UpgradeInfo;
                        }
                        byte[] vectorTableData = null;
                        ushort vectorTableCRC = 0;
                        byte[] codeData = null;
                        ushort codeCRC = 0;
                        // Splits the internal image into vector table and code, with their CRCs,
                        // before anything is erased, so a bad file fails without touching flash.
                        if (!ReadUpgradeFile(HostMainUpdate, internalFlash, Bots.TestBench.Device.Base.Properties.Resources.Host + "-" + Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileINT, out vectorTableData, out vectorTableCRC, out codeData, out codeCRC))
                        {
                            RunApplication();
                            ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host + "-" + Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileINT, Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileReadFailed, 0);
                            UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
                            return UpgradeInfo;
                        }
                        byte[] externalFlashData = null;
                        ushort externalFlashDataCRC = 0;
                        if (!ReadUpgradeFile(HostExtUpdate, externalFlash, Bots.TestBench.Device.Base.Properties.Resources.Host + "-" + Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileEXT, out externalFlashData, out externalFlashDataCRC))
                        {
                            RunApplication();
                            ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host + "-" + Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileEXT, Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileReadFailed, 0);
                            UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
                            return UpgradeInfo;
                        }
                        // Internal flash is erased in one command, waiting the loader-given erase
                        // timeout.
                        if (ErasureInternalFlash(internalFlash.ErasureFlashTimeout))
                        {
                            ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host, Bots.TestBench.Device.Base.Properties.Resources.EraseInternalFlashOk, 0);
                        }
                        else
                        {
                            ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host, Bots.TestBench.Device.Base.Properties.Resources.EraseInternalFlashFailed, 0);
                            UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
                            return UpgradeInfo;
                        }
                        // The erase length equals the external data length that ReadUpgradeFile
                        // computed: file length minus FlashOffset.
                        if (ErasureExternalFlash(externalFlash.ErasureFlashTimeoutFor1M, externalFlash.FlashAddress, HostExtUpdate.Length - externalFlash.FlashOffset))
                        {
                            ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host, Bots.TestBench.Device.Base.Properties.Resources.EraseExternallFlashOk, 0);
                        }
                        else
                        {
                            ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host, Bots.TestBench.Device.Base.Properties.Resources.EraseExternallFlashFailed, 0);
                            UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
                            return UpgradeInfo;
                        }
                        // The three downloads run in order, and the sequence stops at the first
                        // one whose CRC never matched within DownloadTries attempts.
                        if (!DownloadVectorTableData(vectorTableData, vectorTableCRC, internalFlash, Bots.TestBench.Device.Base.Properties.Resources.Host, Bots.TestBench.Device.Base.Properties.Resources.DownloadInternalFlash1)
                            || !DownloadCodeData(codeData, codeCRC, internalFlash, Bots.TestBench.Device.Base.Properties.Resources.Host, Bots.TestBench.Device.Base.Properties.Resources.DownloadInternalFlash2)
                            || !DownloadExternalFlashData(externalFlashData, externalFlashDataCRC, externalFlash, Bots.TestBench.Device.Base.Properties.Resources.Host, Bots.TestBench.Device.Base.Properties.Resources.DownloadExternalFlash))
                        {
                            ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.Host, Bots.TestBench.Device.Base.Properties.Resources.UpgradeUpdateCRCFail, 0);
                            UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
                            return UpgradeInfo;
                        }
                        // Tells the loader that the host download is complete.
                        DownloadConfirm();//下载确认
                    }
                    // Sub-modules are flashed through the host loader with a 2 s pause after each.
                    // Host and Host_ext are skipped here, and so are modules without file content
                    // or marked NotNeedUpgrade. One failure does not stop the others.
                    foreach (var item in this.UpdateModules)
                    {
                        if (item == UpdateModuleStruct326Ex.Host || item == UpdateModuleStruct326Ex.Host_ext) continue;
                        if (UpgradeInfo.VersionInfoIsContains(item.FirmwareVersionIdentification))
                        {
                            if (UpgradeInfo.VersionInfoDic[item.FirmwareVersionIdentification].UpgradeVersion != Bots.TestBench.Device.Base.Properties.Resources.NotNeedUpgrade)
                            {
                                if (item.FileContent != null)
                                {
                                    if (!UpgradeSlaveDevice(Bots.TestBench.Device.Base.Properties.Resources.SubModule + "-" + item.Name, item.SlaveDeviceID, item.FileContent))
                                        subModulesFlashed = false;
                                    Thread.Sleep(2000);
                                }
                            }
                        }
                    }
                    lock (LockStr)
                    {
                        // Starts the application, then closes the link and waits before probing,
                        // giving the device time to come back.
                        RunApplication();

                        Task.Delay(2000).Wait();
                        this.Close();
                        Task.Delay(2000).Wait();
                        int delaytime = 0;
                        // Each round waits 2 s, and after more than 500 rounds (at least about
                        // 1000 s) the upgrade fails. A round succeeds when the configured port
                        // exists, Open works and the host answers GetVersion. If the port is
                        // missing and DeviceLocation is known, the port name is looked up again
                        // from the USB location. If DeviceLocation is empty, the loop ends without
                        // a version check.
                        while (true)
                        {
                            string[] PortNames = SerialPort.GetPortNames();
                            List<string> PortName = PortNames.Where(n => n == (this.CommConfig as SerialPortConfig).SPName).ToList();
                            if (PortName.Count > 0)
                            {
                                if (Open())
                                {
                                    Task.Delay(1000).Wait();
                                    string version;
                                    if (GetVersion(out version))
                                    {
                                        break;
                                    }
                                    this.Close();
                                }
                            }
                            else
                            {
                                if (DeviceLocation != null && DeviceLocation.Length > 0)
                                {
                                    var a = CommConfig as SerialPortConfig;
                                    a.SPName = USBHelper.GatherUsbInformation().Where(o => o.Key == DeviceLocation).FirstOrDefault().Value;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            Task.Delay(2000).Wait();
                            if (delaytime > 500)
                            {
                                UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
                                return UpgradeInfo;
                            }
                            delaytime++;
                        }
                        // For DPCEX_A with TMS still in UpdateModules, the hardware version read
                        // before flashing is written back. The write is retried every 2 s up to
                        // about 500 times, and failure here does not change the upgrade result.
                        if (Category == DPCEX.CategoryEnum.DPCEX_A && this.UpdateModules.Contains(UpdateModuleStruct326Ex.TMS))
                        {
                            var TMSinfo = this.UpdateModules.Where(o => o == UpdateModuleStruct326Ex.TMS).FirstOrDefault();
                            var HardVersion = (TMSinfo.HardVersion ?? string.Empty).Replace("TMS-EX V", "");
                            double tmsversion;
                            double.TryParse(HardVersion, out tmsversion);
                            delaytime = 0;
                            while (true)
                            {
                                if (SetHardVersion_TMS(TMSinfo.HardVersion))
                                {
                                    break;
                                }
                                else
                                {
                                    this.Close();
                                }
                                Task.Delay(2000).Wait();
                                if (delaytime > 500) break;
                                delaytime++;
                            }
                        }
                    }
                    // DD data is uploaded only when a DD package exists, the device reported a DD
                    // version, and the target is not NotNeedUpgrade.
                    var DDlib = this.UpgradeSetting.GetUpgradeFile("DPCEXDDLib");
                    if (DDlib != null && !DDlib.FileName.StartsWith("Unknown") && this.UpgradeInfo.VersionInfoDic.ContainsKey("DDFirmWare") && this.UpgradeInfo.VersionInfoDic["DDFirmWare"].UpgradeVersion != Bots.TestBench.Device.Base.Properties.Resources.NotNeedUpgrade)
                    {
                        var ddLibPackageCachName = Path.GetDirectoryName(DDlib.CachePath) + @"\ddLibPack" + Guid.NewGuid();
                        if (UnZip(DDlib, "ZIP_PASSWORD_PLACEHOLDER", ddLibPackageCachName))
                        {
                            // Existing DD entries on the device are cleared before the new json
                            // files are sent.
                            this.DPC.HardDDDeleteAll();

                            List<string> Jsonresult = FileHelper.GetFiles(ddLibPackageCachName ?? "", "*.json");
                            bool DDUpload = true;
                            string SuccessFileName = string.Empty;
                            // Each json file is opened with StartHardDDFile, sent in chunks by
                            // DownLoadFile, and closed with HardDDFinish using the FileSize that
                            // this DownLoadFile call set. A file the device refuses to start is
                            // passed over without ending the loop. A failed transfer or finish
                            // stops the loop and records the path.
                            foreach (string FilesPath in Jsonresult)
                            {
                                bool result = this.DPC.StartHardDDFile(FilesPath).Result;//文件开始传输

                                // The progress message shows the total number of json files and
                                // the 1-based position of the current one.
                                ShowUpgradeMsg("DD" + Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileUpload, string.Format("当前共有{0}个文件，正在上传第{1}个文件", Jsonresult.Count, Jsonresult.IndexOf(FilesPath) + 1), 0);
                                if (result)
                                {
                                    if (DownLoadFile(FilesPath))
                                    {
                                        bool DDResult = this.DPC.HardDDFinish(FilesPath, FileSize).Result;
                                        if (!DDResult)
                                        {
                                            DDUpload = false;
                                            SuccessFileName = FilesPath;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        DDUpload = false;
                                        SuccessFileName = FilesPath;
                                        break;
                                    }
                                }
                            }
                            if (DDUpload)
                            {
                                // Versions are set only when the device's DD count equals the
                                // number of json files, so a file passed over leaves the version
                                // unset.
                                var DDCountResponse = this.DPC.GetHardDDCount();
                                if (Jsonresult.Count == DDCountResponse.Result)
                                {
                                    List<string> Iniresult = FileHelper.GetFiles(ddLibPackageCachName ?? "", "*.ini");
                                    foreach (string IniPath in Iniresult)
                                    {
                                        string[] iniCnotent = File.ReadLines(IniPath).ToArray();
                                        if (iniCnotent.Length < 2) continue;
                                        // The first two ini lines are sent to the device.
                                        // Completion is shown only when the device's first DD
                                        // version then equals the first line.
                                        var setResult = this.DPC.HardDDSetDate(iniCnotent[0], iniCnotent[1]).Result;
                                        if (setResult)
                                        {
                                            var GetDDVersionResult = this.DPC.GetDDVersionInfo();
                                            if (GetDDVersionResult.Result[0] == iniCnotent[0])
                                                ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.UpgradeFile, Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileUploadComplete, 0);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileUpload, Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileUploadFail, 0);
                            }

                        }
                        if (System.IO.Directory.Exists(ddLibPackageCachName))
                        {
                            try
                            {
                                Directory.Delete(ddLibPackageCachName, true);
                            }
                            catch (Exception ex)
                            {
                                LogClass.RuningLog(ex.Message);
                            }
                        }

                    }

                    Thread.Sleep(2000);
                    DateTime endTime = DateTime.Now;
                    ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.UpgradeComplete, endTime.ToString(), 0);
                    #endregion
                }
                else
                {
                    ShowUpgradeMsg(Bots.TestBench.Device.Base.Properties.Resources.UpgradePackage, Bots.TestBench.Device.Base.Properties.Resources.UpgradeError, 0);
                }
                // Host and loader failures have already returned. Reaching here means Completed
                // unless a sub-module failed, and a missing main file also ends as Completed after
                // its message.
                UpgradeInfo.UpgradeResult = subModulesFlashed ? UpgradeResult.Completed : UpgradeResult.Failed;
                return UpgradeInfo;

            }
            catch (Exception ex)
            {
                // Any exception asks the loader to start the application before Failed is
                // reported.
                RunApplication();
                UpgradeInfo.UpgradeResult = UpgradeResult.Failed;
                return UpgradeInfo;
            }
            finally
            {
                this.UpgradeInfo.ProgressIsIndeterminate = false;
                this.UpgradeInfo.IsProgress = false;
                // After a completed upgrade the device info and versions are read again;
                // GetUpgradeInfo opens and closes the link itself.
                if (this.UpgradeInfo.UpgradeResult == UpgradeResult.Completed)
                {
                    GetUpgradeInfo();
                }
                SaveUpgradedLog(beginTime);
                // The link is closed and IsUpgrading cleared on every exit, and a pending stop
                // request is reset.
                this.Close();
                this.IsUpgrading = false;
                if (this.RequestStopUpgrade)
                    this.RequestStopUpgrade = false;
            }
        }
        //按数字段比较版本
        private static int CompareVersion(string a, string b)
        {
            // Extracts runs of digits and strips their leading zeros, so "1.02" and "1.2" compare
            // equal. A longer run is larger, and runs of equal length compare ordinally: "10"
            // beats "9" by length, "12" beats "11" ordinally. If either string has no digits, a
            // case-insensitive string compare decides. If one list is a prefix of the other, the
            // longer list is larger, so "1.2.1" beats "1.2".
            var x = Regex.Matches(a ?? string.Empty, @"\d+").Cast<Match>().Select(m => m.Value.TrimStart('0')).ToList();
            var y = Regex.Matches(b ?? string.Empty, @"\d+").Cast<Match>().Select(m => m.Value.TrimStart('0')).ToList();
            if (x.Count == 0 || y.Count == 0) return String.Compare(a, b, true);
            for (int i = 0; i < Math.Min(x.Count, y.Count); i++)
            {
                int c = x[i].Length != y[i].Length ? x[i].Length.CompareTo(y[i].Length) : String.CompareOrdinal(x[i], y[i]);
                if (c != 0) return c;
            }
            return x.Count.CompareTo(y.Count);
        }
        //解压缩
        private bool UnZip(UpgradeFile ddLibUpgradeFile, string Password, string extractFolderName)
        {
            // Extracts the cached DD package with the given password into the given folder and
            // returns the helper's result.
            ZipHelper zipManager = new ZipHelper();
            return zipManager.Extract(ddLibUpgradeFile.CachePath, Password, extractFolderName);

        }
        /// <summary>
        /// Sends one DD json file in base64 chunks of 3072 raw bytes through HardDDDataDownload,
        /// and sets FileSize to the file length. For a 7000-byte file there are 2 full chunks and a
        /// last chunk of 856 bytes, so count is 3. Progress runs from 0 to 100 as index divided by
        /// count.
        /// </summary>
        private bool DownLoadFile(string fileName)
        {
            this.UpgradeInfo.ProgressIsIndeterminate = false;
            this.UpgradeInfo.ProgressMaximum = 100;
            this.UpgradeInfo.ProgressMinimum = 0;
            this.UpgradeInfo.ProgressValue = 0;
            int offset = 0;
            int length = 3072;

            bool result = false;
            int DelayCount = 0;

            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                FileSize = (int)fs.Length;
                int remainder = FileSize / length;// 整包数
                int yushu = FileSize % length;// 最后一包的长度
                int count = remainder + 1;// 发送次数
                int index = 0;
                while (index < count)
                {

                    if (remainder == index)
                    {
                        length = yushu;
                    }

                    // offset and index move only on success, so a failed chunk is read and sent
                    // again from the same offset after the 20 ms pause.
                    if (Write(fs, offset, length, fileName))//时间间隔为20ms
                    {
                        offset += length;
                        index++;
                        result = true;
                        DelayCount = 0;
                    }
                    else
                    {
                        LogClass.RuningLog("当前--" + fileName + "--运行的过程中出现文件上传失败，进行失败重试操作");
                        DelayCount++;
                        // More than 30 consecutive failures of the same chunk return false; any
                        // success resets the counter.
                        if (DelayCount > 30)
                        {
                            return false;
                        }
                    }
                    this.UpgradeInfo.ProgressValue = ((index * 1.0) / (count * 1.0)) * 100.0;
                    Thread.Sleep(20);
                }
            }

            return result;
        }

        /// <summary>
        /// Reads length bytes at offset, base64-encodes them and sends them as one DD data packet.
        /// The result is true only if the response is correct and the device reports success.
        /// </summary>
        private Boolean Write(FileStream sr, long offset, int length, string fileName)
        {
            string str = string.Empty;
            byte[] data = new byte[length];
            // Position is set explicitly, so a retried chunk is read from the right place.
            sr.Position = offset;
            sr.Read(data, 0, length);
            str = Convert.ToBase64String(data);//bytes  to base64

            return DownloadFile(str);

        }
        /// <summary>
        /// 上传DD数据
        /// </summary>
        /// <param name="fileData"></param>
        private bool DownloadFile(string fileData)
        {
            var response = this.DPC.HardDDDataDownload(fileData);
            return response.IsCorrect && response.Result;
        }

        /// <summary>
        /// 加载升级文件
        /// </summary>
        public override void LoadUpgradeFile()
        {
            // Loads every upgrade file in parallel, each under its own FileLock. For the main
            // package the raw bytes are kept and the archive is extracted into a uniquely named
            // folder. ResolveUpgradePackage then registers module images and versions, and the
            // folder is deleted afterwards. Other files are simply read into FileContent.
            if (UpgradeSetting.UpgradeFiles != null && UpgradeSetting.UpgradeFiles.Count > 0)
            {
                UpgradeSetting.UpgradeFiles.AsParallel().ForAll(upgrade =>
                {
                    UpgradeFile file = upgrade.GetFile();
                    if (file != null)
                    {
                        lock (file.FileLock)
                        {
                            if (file.IsMain)
                            {
                                if (System.IO.File.Exists(file.CachePath))
                                {
                                    file.FileContent = File.ReadAllBytes(file.CachePath);
                                    ZipHelper zipManager = new ZipHelper();
                                    string extractFolderName = Path.GetDirectoryName(file.CachePath) + @"\dpcexUpdatePack" + Guid.NewGuid();
                                    if (Directory.Exists(extractFolderName))
                                    {
                                        try
                                        {
                                            Directory.Delete(extractFolderName, true);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    // When extraction fails nothing is resolved, and module
                                    // contents stay as they were.
                                    bool extractResult = zipManager.Extract(file.CachePath, "ZIP_PASSWORD_PLACEHOLDER", extractFolderName);
                                    if (extractResult)
                                    {
                                        try
                                        {
                                            ResolveUpgradePackage(extractFolderName, file);
                                        }
                                        catch (Exception ex)
                                        {
                                            // Errors while resolving are only logged, so loading
                                            // goes on with whatever was registered before the
                                            // error.
                                            LogClass.RuningLog("ResolveUpgradePackage方法出错，错误原因为" + ex.Message);
                                        }
                                        if (Directory.Exists(extractFolderName))
                                        {
                                            try
                                            {
                                                Directory.Delete(extractFolderName, true);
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
                                file.FileContent = File.ReadAllBytes(file.CachePath);
                            }
                        }
                    }
                });
            }
        }

        /// <summary>
        /// 升级子设备
        /// </summary>
        /// <param name="slaveDeviceName">子设备名称</param>
        /// <param name="slaveDeviceID">子设备ID</param>
        /// <param name="upgradeFile">升级文件</param>
        private bool UpgradeSlaveDevice(string slaveDeviceName, int slaveDeviceID, byte[] upgradeFile)
        {
            // Flashes one sub-module through the host loader. It starts the update for the slave
            // ID, waits for the sub-module loader, reads its flash layout, splits the image,
            // erases, and downloads vector table and code with CRC checks, then confirms. Any
            // failed step before the confirm returns false; the confirm's own result does not
            // change the return value.
            ShowUpgradeMsg(slaveDeviceName, Bots.TestBench.Device.Base.Properties.Resources.BeginUpgrade, 0);

            SlaveDeviceStartUpdate(slaveDeviceID);
            DateTime now = DateTime.Now;
            System.Threading.Thread.Sleep(2000);

            string loaderVersion = string.Empty;
            // Polls the sub-module loader every 2 s. The 15 s window counts from the start command
            // and includes the first 2 s wait.
            while ((DateTime.Now - now).TotalSeconds < 15)
            {
                if (GetSlaveDeviceLoaderVersion(out loaderVersion))
                {
                    ShowUpgradeMsg(slaveDeviceName + " Loader " + Bots.TestBench.Device.Base.Properties.Resources.Version, loaderVersion, 0);
                    break;
                }
                System.Threading.Thread.Sleep(2000);
            }

            // Passing 15 s without a loader answer fails the module.
            if ((DateTime.Now - now).TotalSeconds > 15)
            {
                ShowUpgradeMsg(slaveDeviceName + " Loader " + Bots.TestBench.Device.Base.Properties.Resources.Version, Bots.TestBench.Device.Base.Properties.Resources.GetFailed, 0);
                return false;
            }
            CSTLoaderV2InternalFlash internalFlash = new CSTLoaderV2InternalFlash();
            if (GetSlaveDeviceInternalFlashParameters(out internalFlash))
            {
                ShowUpgradeMsg(slaveDeviceName, string.Format(Bots.TestBench.Device.Base.Properties.Resources.UpgradeDownloadParameters1, internalFlash.PackageMaxLength, internalFlash.PackageMaxTimeout, internalFlash.ErasureFlashTimeout), 0);
            }
            else
            {
                return false;
            }
            byte[] vectorTableData = null;
            ushort vectorTableCRC = 0;
            byte[] codeData = null;
            ushort codeCRC = 0;
            if (!ReadUpgradeFile(upgradeFile, internalFlash, slaveDeviceName + Bots.TestBench.Device.Base.Properties.Resources.UpgradeFile, out vectorTableData, out vectorTableCRC, out codeData, out codeCRC))
            {
                return false;
            }
            if (ErasureSlaveDeviceInternalFlash(internalFlash.ErasureFlashTimeout))
            {
                ShowUpgradeMsg(slaveDeviceName, Bots.TestBench.Device.Base.Properties.Resources.EraseInternalFlashOk, 0);
            }
            else
            {
                return false;
            }
            if (!DownloadSlaveDeviceVectorTableData(vectorTableData, vectorTableCRC, internalFlash, slaveDeviceName, Bots.TestBench.Device.Base.Properties.Resources.DownloadInternalFlash1)
                || !DownloadSlaveDeviceCodeData(codeData, codeCRC, internalFlash, slaveDeviceName, Bots.TestBench.Device.Base.Properties.Resources.DownloadInternalFlash2))
            {
                ShowUpgradeMsg(slaveDeviceName, Bots.TestBench.Device.Base.Properties.Resources.UpgradeUpdateCRCFail, 0);
                return false;
            }
            SlaveDeviceDownloadConfirm();//子设备下载确认
            return true;
        }

        /// <summary>
        /// 读取升级文件
        /// </summary>
        /// <param name="FileContent">源升级文件</param>
        /// <param name="internalFlash">内部闪存</param>
        /// <param name="msgName">消息名称</param>
        /// <param name="vectorTableData">向量表数据</param>
        /// <param name="vectorTableCRC">向量表CRC</param>
        /// <param name="codeData">代码数据</param>
        /// <param name="codeCRC">代码CRC</param>
        private bool ReadUpgradeFile(byte[] FileContent, CSTLoaderV2InternalFlash internalFlash, string msgName, out byte[] vectorTableData, out ushort vectorTableCRC, out byte[] codeData, out ushort codeCRC)
        {
            vectorTableData = null;
            vectorTableCRC = 0;
            codeData = null;
            codeCRC = 0;
            // The file must cover the whole vector table and extend past CodeOffset. Example: a
            // 70000-byte file with the vector table at offset 0, 512 usable bytes, CodeOffset
            // 16384 and CodeUsableLength 100000 gives a vector table of bytes 0 to 511 and 53616
            // bytes of code starting at 16384.
            if (FileContent.Length < internalFlash.VectorTableOffset + internalFlash.VectorTableUsableLength
                || FileContent.Length <= internalFlash.CodeOffset)
            {
                ShowUpgradeMsg(msgName, Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileError1, 0);
                return false;
            }
            int codeLength = FileContent.Length - internalFlash.CodeOffset;
            // Code longer than the loader's usable area is rejected before anything is erased.
            if (codeLength > internalFlash.CodeUsableLength)
            {
                ShowUpgradeMsg(msgName, Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileError2, 0);
                return false;
            }
            vectorTableData = new byte[internalFlash.VectorTableUsableLength];
            codeData = new byte[codeLength];
            CRCEntity crcEntity = new CRCEntity(CRCCoding.Standard);
            Array.Copy(FileContent, internalFlash.VectorTableOffset, vectorTableData, 0, internalFlash.VectorTableUsableLength);
            // The CRC is the standard CRCEntity sum truncated to 16 bits, the same width that
            // VerifyCRC reads back from the device.
            vectorTableCRC = (ushort)crcEntity.Sum(vectorTableData, 0, vectorTableData.Length);
            Array.Copy(FileContent, internalFlash.CodeOffset, codeData, 0, (codeLength));
            codeCRC = (ushort)crcEntity.Sum(codeData, 0, codeData.Length);
            return true;
        }

        /// <summary>
        /// 读取升级文件
        /// </summary>
        /// <param name="FileContent">源升级文件</param>
        /// <param name="externalFlash">外部闪存</param>
        /// <param name="msgName">消息名称</param>
        /// <param name="externalFlashData">外部闪存数据</param>
        /// <param name="externalFlashCRC">外部闪存CRC</param>
        private bool ReadUpgradeFile(byte[] FileContent, CSTLoaderV2ExternalFlash externalFlash, string msgName, out byte[] externalFlashData, out ushort externalFlashCRC)
        {
            externalFlashData = null;
            externalFlashCRC = 0;
            // The image must extend past FlashOffset, and everything after that offset is the
            // external data.
            if (FileContent.Length <= externalFlash.FlashOffset)
            {
                ShowUpgradeMsg(msgName, Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileError1, 0);
                return false;
            }
            // Example: a 2 MiB file with FlashOffset 4096 gives 2093056 bytes, which must not
            // exceed FlashUsableLength.
            int fLength = FileContent.Length - externalFlash.FlashOffset;
            if (fLength > externalFlash.FlashUsableLength)
            {
                ShowUpgradeMsg(msgName, Bots.TestBench.Device.Base.Properties.Resources.UpgradeFileError3, 0);
                return false;
            }
            externalFlashData = new byte[fLength];
            CRCEntity crcEntity = new CRCEntity(CRCCoding.Standard);
            Array.Copy(FileContent, externalFlash.FlashOffset, externalFlashData, 0, fLength);
            externalFlashCRC = (ushort)crcEntity.Sum(externalFlashData, 0, externalFlashData.Length);
            return true;
        }

        /// <summary>
        /// 下载向量表数据
        /// </summary>
        /// <param name="vectorTableData">向量表数据</param>
        /// <param name="vectorTableCRC">向量表CRC</param>
        /// <param name="internalFlash">内部闪存</param>
        /// <param name="msgName">消息名称</param>
        /// <param name="msgContent">消息内容</param>
        private bool DownloadVectorTableData(byte[] vectorTableData, ushort vectorTableCRC, CSTLoaderV2InternalFlash internalFlash, string msgName, string msgContent)
        {
            // Sends the vector table in packets of at most PackageMaxLength bytes, each to
            // VectorTableAddress plus its offset, then asks the loader for the CRC of the written
            // range. A match ends the loop; otherwise the whole table is sent again, up to
            // DownloadTries times. Example: 1000 bytes with 256-byte packets go out as 256, 256,
            // 256 and 232.
            UpgradeMsg upgradeMsg = new UpgradeMsg(msgName);
            ShowUpgradeMsg(msgName, msgContent, 0);
            int tries = 0;
            do
            {
                upgradeMsg.Content = msgContent;
                int downloadIndex = 0;
                UpgradeInfo.ProgressIsIndeterminate = false;
                this.UpgradeInfo.ProgressMaximum = 100;
                this.UpgradeInfo.ProgressMinimum = 0;
                this.UpgradeInfo.ProgressValue = 0;
                while (downloadIndex < vectorTableData.Length)
                {
                    int downloadSize = internalFlash.PackageMaxLength;
                    if (vectorTableData.Length - downloadIndex < internalFlash.PackageMaxLength)
                    {
                        downloadSize = vectorTableData.Length - downloadIndex;
                    }
                    byte[] tmpData = new byte[downloadSize];
                    Array.Copy(vectorTableData, downloadIndex, tmpData, 0, downloadSize);
                    Download(tmpData, internalFlash.VectorTableAddress + downloadIndex, internalFlash.PackageMaxTimeout);
                    downloadIndex += downloadSize;
                    // Progress is the share of bytes sent in the current attempt and restarts at 0
                    // on each retry.
                    float percentage = (float)downloadIndex / (float)vectorTableData.Length * 100;
                    this.UpgradeInfo.ProgressValue = percentage;
                }

                UpgradeInfo.ProgressIsIndeterminate = true;
                upgradeMsg.Content += Bots.TestBench.Device.Base.Properties.Resources.Finish;
                ushort crc = 0;
                if (VerifyCRC(internalFlash.VectorTableAddress, vectorTableData.Length, out crc))
                {
                    if (vectorTableCRC == crc)
                    {
                        upgradeMsg.Content += Bots.TestBench.Device.Base.Properties.Resources.ConfirmOk;
                        break;
                    }
                }
            } while (++tries < DownloadTries);
            // tries stays below DownloadTries only when the loop left through break, that is, on a
            // CRC match.
            return tries < DownloadTries;
        }

        /// <summary>
        /// 下载向量表数据
        /// </summary>
        /// <param name="vectorTableData">向量表数据</param>
        /// <param name="vectorTableCRC">向量表CRC</param>
        /// <param name="internalFlash">内部闪存</param>
        /// <param name="msgName">消息名称</param>
        /// <param name="msgContent">消息内容</param>
        private bool DownloadSlaveDeviceVectorTableData(byte[] vectorTableData, ushort vectorTableCRC, CSTLoaderV2InternalFlash internalFlash, string msgName, string msgContent)
        {
            // Same loop as DownloadVectorTableData, routed to the sub-module with twice the packet
            // timeout and verified through SlaveDeviceVerifyCRC.
            UpgradeMsg upgradeMsg = new UpgradeMsg(msgName);
            ShowUpgradeMsg(msgName, msgContent, 0);
            int tries = 0;
            do
            {
                upgradeMsg.Content = msgContent;
                int downloadIndex = 0;
                UpgradeInfo.ProgressIsIndeterminate = false;
                this.UpgradeInfo.ProgressMaximum = 100;
                this.UpgradeInfo.ProgressMinimum = 0;
                this.UpgradeInfo.ProgressValue = 0;
                while (downloadIndex < vectorTableData.Length)
                {
                    int downloadSize = internalFlash.PackageMaxLength;
                    if (vectorTableData.Length - downloadIndex < internalFlash.PackageMaxLength)
                    {
                        downloadSize = vectorTableData.Length - downloadIndex;
                    }
                    byte[] tmpData = new byte[downloadSize];
                    Array.Copy(vectorTableData, downloadIndex, tmpData, 0, downloadSize);
                    SlaveDeviceDownload(tmpData, internalFlash.VectorTableAddress + downloadIndex, internalFlash.PackageMaxTimeout * 2);
                    downloadIndex += downloadSize;
                    float percentage = (float)downloadIndex / (float)vectorTableData.Length * 100;
                    this.UpgradeInfo.ProgressValue = percentage;
                }

                UpgradeInfo.ProgressIsIndeterminate = true;
                upgradeMsg.Content += Bots.TestBench.Device.Base.Properties.Resources.Finish;
                ushort crc = 0;
                if (SlaveDeviceVerifyCRC(internalFlash.VectorTableAddress, vectorTableData.Length, out crc))
                {
                    if (vectorTableCRC == crc)
                    {
                        upgradeMsg.Content += Bots.TestBench.Device.Base.Properties.Resources.ConfirmOk;
                        break;
                    }
                }
            } while (++tries < DownloadTries);
            return tries < DownloadTries;
        }

        /// <summary>
        /// 下载代码数据
        /// </summary>
        /// <param name="codeData">代码数据</param>
        /// <param name="codeDataCRC">代码数据CRC</param>
        /// <param name="internalFlash">内部闪存</param>
        /// <param name="msgName">消息名称</param>
        /// <param name="msgContent">消息内容</param>
        private bool DownloadCodeData(byte[] codeData, ushort codeDataCRC, CSTLoaderV2InternalFlash internalFlash, string msgName, string msgContent)
        {
            // Same retry scheme as the vector table, applied to the code region at CodeAddress.
            UpgradeMsg upgradeMsg = new UpgradeMsg(msgName);
            ShowUpgradeMsg(msgName, msgContent, 0);
            int tries = 0;
            do
            {
                upgradeMsg.Content = msgContent;
                int downloadIndex = 0;
                UpgradeInfo.ProgressIsIndeterminate = false;
                this.UpgradeInfo.ProgressMaximum = 100;
                this.UpgradeInfo.ProgressMinimum = 0;
                this.UpgradeInfo.ProgressValue = 0;
                while (downloadIndex < codeData.Length)
                {
                    int downloadSize = internalFlash.PackageMaxLength;
                    if (codeData.Length - downloadIndex < internalFlash.PackageMaxLength)
                    {
                        downloadSize = codeData.Length - downloadIndex;
                    }
                    byte[] tmpData = new byte[downloadSize];
                    Array.Copy(codeData, downloadIndex, tmpData, 0, downloadSize);
                    Download(tmpData, internalFlash.CodeAddress + downloadIndex, internalFlash.PackageMaxTimeout);
                    downloadIndex += downloadSize;
                    float percentage = (float)downloadIndex / (float)codeData.Length * 100;
                    this.UpgradeInfo.ProgressValue = percentage;
                }

                UpgradeInfo.ProgressIsIndeterminate = true;
                upgradeMsg.Content += Bots.TestBench.Device.Base.Properties.Resources.Finish;
                ushort crc = 0;
                if (VerifyCRC(internalFlash.CodeAddress, codeData.Length, out crc))
                {
                    if (codeDataCRC == crc) //校验码
                    {
                        upgradeMsg.Content += Bots.TestBench.Device.Base.Properties.Resources.ConfirmOk;
                        break;
                    }
                }
            } while (++tries < DownloadTries);
            return tries < DownloadTries;
        }

        /// <summary>
        /// 下载代码数据
        /// </summary>
        /// <param name="codeData">代码数据</param>
        /// <param name="codeDataCRC">代码数据CRC</param>
        /// <param name="internalFlash">内部闪存</param>
        /// <param name="msgName">消息名称</param>
        /// <param name="msgContent">消息内容</param>
        private bool DownloadSlaveDeviceCodeData(byte[] codeData, ushort codeDataCRC, CSTLoaderV2InternalFlash internalFlash, string msgName, string msgContent)
        {
            // Sub-module code packets wait three times the loader's packet timeout.
            UpgradeMsg upgradeMsg = new UpgradeMsg(msgName);
            ShowUpgradeMsg(msgName, msgContent, 0);
            int tries = 0;
            do
            {
                upgradeMsg.Content = msgContent;
                int downloadIndex = 0;
                UpgradeInfo.ProgressIsIndeterminate = false;
                this.UpgradeInfo.ProgressMaximum = 100;
                this.UpgradeInfo.ProgressMinimum = 0;
                this.UpgradeInfo.ProgressValue = 0;
                while (downloadIndex < codeData.Length)
                {
                    int downloadSize = internalFlash.PackageMaxLength;
                    if (codeData.Length - downloadIndex < internalFlash.PackageMaxLength)
                    {
                        downloadSize = codeData.Length - downloadIndex;
                    }
                    byte[] tmpData = new byte[downloadSize];
                    Array.Copy(codeData, downloadIndex, tmpData, 0, downloadSize);
                    SlaveDeviceDownload(tmpData, internalFlash.CodeAddress + downloadIndex, internalFlash.PackageMaxTimeout * 3);
                    downloadIndex += downloadSize;
                    float percentage = (float)downloadIndex / (float)codeData.Length * 100;
                    this.UpgradeInfo.ProgressValue = percentage;
                }

                UpgradeInfo.ProgressIsIndeterminate = true;
                upgradeMsg.Content += Bots.TestBench.Device.Base.Properties.Resources.Finish;
                ushort crc = 0;
                if (SlaveDeviceVerifyCRC(internalFlash.CodeAddress, codeData.Length, out crc))
                {
                    if (codeDataCRC == crc) //校验码
                    {
                        upgradeMsg.Content += Bots.TestBench.Device.Base.Properties.Resources.ConfirmOk;
                        break;
                    }
                }
            } while (++tries < DownloadTries);
            return tries < DownloadTries;
        }

        /// <summary>
        /// 下载外部闪存的数据
        /// </summary>
        /// <param name="externalFlashData">外部闪存数据</param>
        /// <param name="externalFlashDataCRC">外部闪存数据CRC</param>
        /// <param name="externalFlash">外部闪存</param>
        /// <param name="msgName">消息名称</param>
        /// <param name="msgContent">消息内容</param>
        private bool DownloadExternalFlashData(byte[] externalFlashData, ushort externalFlashDataCRC, CSTLoaderV2ExternalFlash externalFlash, string msgName, string msgContent)
        {
            // External flash packets start at FlashAddress and wait twice the packet timeout.
            UpgradeMsg upgradeMsg = new UpgradeMsg(msgName);
            ShowUpgradeMsg(msgName, msgContent, 0);
            int tries = 0;
            do
            {
                upgradeMsg.Content = msgContent;
                int downloadIndex = 0;
                UpgradeInfo.ProgressIsIndeterminate = false;
                this.UpgradeInfo.ProgressMaximum = 100;
                this.UpgradeInfo.ProgressMinimum = 0;
                this.UpgradeInfo.ProgressValue = 0;
                while (downloadIndex < externalFlashData.Length)
                {
                    int downloadSize = externalFlash.PackageMaxLength;
                    if (externalFlashData.Length - downloadIndex < externalFlash.PackageMaxLength)
                    {
                        downloadSize = externalFlashData.Length - downloadIndex;
                    }
                    byte[] tmpData = new byte[downloadSize];
                    Array.Copy(externalFlashData, downloadIndex, tmpData, 0, downloadSize);
                    Download(tmpData, externalFlash.FlashAddress + downloadIndex, externalFlash.PackageMaxTimeout * 2);
                    downloadIndex += downloadSize;
                    float percentage = (float)downloadIndex / (float)externalFlashData.Length * 100;
                    this.UpgradeInfo.ProgressValue = percentage;
                }

                UpgradeInfo.ProgressIsIndeterminate = true;
                upgradeMsg.Content += Bots.TestBench.Device.Base.Properties.Resources.Finish;
                ushort crc = 0;
                if (VerifyCRC(externalFlash.FlashAddress, externalFlashData.Length, out crc))
                {
                    if (crc == externalFlashDataCRC)
                    {
                        upgradeMsg.Content += Bots.TestBench.Device.Base.Properties.Resources.ConfirmOk;
                        break;
                    }
                }
            } while (++tries < DownloadTries);
            return tries < DownloadTries;
        }

        /// <summary>
        /// 侦测USB
        /// </summary>
        private bool DetectUSB(int maxWaitTime)
        {
            // Polls WMI every 10 ms, until maxWaitTime, for a device with the fixed class and
            // hardware ID whose name carries the configured port. For example, a name ending in
            // "(COM5)" yields COM5. It then opens a new DPCEXBase on that port. Errors and a
            // non-serial configuration give false.
            try
            {
                SerialPortConfig commConfig = this.CommConfig as SerialPortConfig;
                if (commConfig != null)
                {
                    DateTime beginTime = DateTime.Now;

                    while ((DateTime.Now - beginTime).TotalMilliseconds < maxWaitTime)
                    {
                        ManagementObjectSearcher searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\"");
                        ManagementObjectCollection collection = searcher.Get();
                        foreach (ManagementObject item in collection)
                        {
                            string[] hardwareID = (string[])item.GetPropertyValue("HardwareID");
                            if (hardwareID[0].Contains("VID_0483") && hardwareID[0].Contains("PID_5740"))
                            {
                                string name = item.GetPropertyValue("Name").ToString();
                                string spName = name.Split('(', ')')[1];
                                if (spName == commConfig.SPName)
                                {
                                    var commSettings = CommConfig.GetCommSettings();
                                    CommInstance = new DPCEXBase(commSettings);
                                    if (!CommInstance.Connected)
                                    {
                                        if (CommInstance.Open()) return true;
                                        else return false;
                                    }
                                }
                            }
                        }
                        System.Threading.Thread.Sleep(10);
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// 侦测串口
        /// </summary>
        private bool DetectSerialPort(int maxWaitTime)
        {
            // Waits up to maxWaitTime, polling every 10 ms, for the configured port name to
            // appear, then opens a fresh DPCEXBase on it. If the name is absent but DeviceLocation
            // is known, the port at that USB location replaces SPName, which covers the port
            // returning under another name after a reboot. Open errors are logged and polling
            // continues.
            try
            {
                SerialPortConfig serialPortConfig = this.CommConfig as SerialPortConfig;
                if (serialPortConfig != null)
                {
                    DateTime beginTime = DateTime.Now;
                    while ((DateTime.Now - beginTime).TotalMilliseconds < maxWaitTime)
                    {
                        string spName = System.IO.Ports.SerialPort.GetPortNames().Where(n => n == serialPortConfig.SPName).FirstOrDefault();
                        if (!String.IsNullOrEmpty(spName))
                        {

                            var commSettings = CommConfig.GetCommSettings();
                            CommInstance = new DPCEXBase(commSettings);
                            try
                            {
                                if (!CommInstance.Connected && CommInstance.Open())
                                    return true;
                            }
                            catch (Exception ex)
                            {
                                LogClass.RuningLog(ex.Message);
                            }
                        }
                        else
                        {
                            if (this.DeviceLocation != null && this.DeviceLocation.Length > 0)
                            {
                                spName = USBHelper.GatherUsbInformation().Where(o => o.Key == DeviceLocation).FirstOrDefault().Value;
                                if (!String.IsNullOrEmpty(spName))
                                {
                                    serialPortConfig.SPName = spName;
                                    var commSettings = CommConfig.GetCommSettings();
                                    CommInstance = new DPCEXBase(commSettings);
                                    try
                                    {
                                        if (!CommInstance.Connected && CommInstance.Open())
                                            return true;
                                    }
                                    catch (Exception ex)
                                    {
                                        LogClass.RuningLog(ex.Message);
                                    }
                                }
                            }
                        }
                        System.Threading.Thread.Sleep(10);
                    }
                }
            }
            catch (Exception ex)
            {
                LogClass.RuningLog(ex.Message);
            }
            return false;
        }

        /// <summary>
        /// 握手
        /// </summary>
        private bool Handshake(int maxWaitTime)
        {
            // Sends loader request 0xC0/1/0x00 and treats any byte received within maxWaitTime as
            // an answer. The request is resent after every fifth 10 ms poll, about every 50 ms.
            try
            {
                DateTime beginTime = DateTime.Now;
                while ((DateTime.Now - beginTime).TotalMilliseconds < maxWaitTime)
                {
                    if (DPC != null && DPC.CommInstance != null && DPC.CommInstance.IsOpen)
                    {
                        int delaycount = 0;
                        DPC.CommInstance.ClearAllBuffer();
                        CSTLoaderV2Request CodeRequest = new CSTLoaderV2Request(0xC0, 1, 0x00);
                        byte[] writeData = CodeRequest.ToBytes().ToArray();
                        DPC.CommInstance.Write(writeData);
                        delaycount++;
                        while ((DateTime.Now - beginTime).TotalMilliseconds < maxWaitTime)
                        {
                            int readSize = DPC.CommInstance.Available;
                            if (readSize > 0)
                            {
                                var readData = new byte[readSize];
                                var readCount = DPC.CommInstance.Read(out readData);
                                return true;
                            }
                            if (delaycount % 5 == 0)
                            {
                                DPC.CommInstance.ClearAllBuffer();
                                DPC.CommInstance.Write(writeData);
                            }
                            System.Threading.Thread.Sleep(10);
                            delaycount++;

                        }
                    }
                    System.Threading.Thread.Sleep(10);
                }

            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// 获取Loader版本
        /// </summary>
        private bool GetLoaderVersion(out string loaderVersion)
        {
            // The loader version is the ASCII text of the response data, and an empty payload
            // counts as failure.
            loaderVersion = string.Empty;
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 1, 0x02);
            CSTLoaderV2Response response = null;
            if (!Execute(request, 1000, out response))
            {
                return false;
            }
            byte[] versionData = response.GetData();
            if (versionData.Length < 1)
            {
                return false;
            }
            loaderVersion = Encoding.ASCII.GetString(versionData);
            return true;
        }

        /// <summary>
        /// 开始升级
        /// </summary>
        private bool SlaveDeviceStartUpdate(int slaveDeviceID)
        {
            // Payload is 0x01 followed by the slave ID as one byte; only the low byte of the ID is
            // sent.
            byte[] data = new byte[2];
            data[0] = 0x01;
            data[1] = (byte)slaveDeviceID;
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 1, 0xF3, data);
            CSTLoaderV2Response response = null;
            if (!Execute(request, 2000, out response))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取子设备Loader版本
        /// </summary>
        private bool GetSlaveDeviceLoaderVersion(out string loaderVersion)
        {
            loaderVersion = string.Empty;
            // The trailing true marks a request forwarded to the sub-module, and the answer is
            // read with GetRetransmissionData.
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 1, 0x02, true);
            CSTLoaderV2Response response = null;
            if (!Execute(request, 1000, out response))
            {
                return false;
            }
            byte[] versionData = response.GetRetransmissionData();
            if (versionData.Length < 1)
            {
                return false;
            }
            loaderVersion = Encoding.ASCII.GetString(versionData);
            return true;
        }

        /// <summary>
        /// 获取内部闪存参数
        /// </summary>
        private bool GetInternalFlashParameters(out CSTLoaderV2InternalFlash internalFlash)
        {
            // The response must carry at least 30 bytes: three 16-bit fields at offsets 0, 2 and
            // 4, then six 32-bit fields at offsets 6 to 26, all read with the same IBitConverter
            // byte-order flag.
            internalFlash = new CSTLoaderV2InternalFlash();
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 1, 0x01, new byte[] { 0x00 });
            CSTLoaderV2Response response = null;
            if (!Execute(request, 1000, out response))
            {
                return false;
            }
            byte[] data = response.GetData();
            if (data.Length < 30)
            {
                return false;
            }
            internalFlash.PackageMaxLength = IBitConverter.ToInt16(data, 0, false);
            internalFlash.PackageMaxTimeout = IBitConverter.ToInt16(data, 2, false);
            internalFlash.ErasureFlashTimeout = IBitConverter.ToInt16(data, 4, false);
            internalFlash.VectorTableAddress = IBitConverter.ToInt32(data, 6, false);
            internalFlash.VectorTableUsableLength = IBitConverter.ToInt32(data, 10, false);
            internalFlash.VectorTableOffset = IBitConverter.ToInt32(data, 14, false);
            internalFlash.CodeAddress = IBitConverter.ToInt32(data, 18, false);
            internalFlash.CodeUsableLength = IBitConverter.ToInt32(data, 22, false);
            internalFlash.CodeOffset = IBitConverter.ToInt32(data, 26, false);
            return true;
        }

        /// <summary>
        /// 获取外部闪存参数
        /// </summary>
        private bool GetExternalFlashParameters(out CSTLoaderV2ExternalFlash externalFlash)
        {
            // Selector 0x01 asks for the external layout, which needs at least 18 bytes: three
            // 16-bit fields at 0, 2 and 4 and three 32-bit fields at 6, 10 and 14.
            externalFlash = new CSTLoaderV2ExternalFlash();
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 1, 0x01, new byte[] { 0x01 });
            CSTLoaderV2Response response = null;
            if (!Execute(request, 1000, out response))
            {
                return false;
            }
            byte[] data = response.GetData();
            if (data.Length < 18)
            {
                return false;
            }
            externalFlash.PackageMaxLength = IBitConverter.ToInt16(data, 0, false);
            externalFlash.PackageMaxTimeout = IBitConverter.ToInt16(data, 2, false);
            externalFlash.ErasureFlashTimeoutFor1M = IBitConverter.ToInt16(data, 4, false);
            externalFlash.FlashAddress = IBitConverter.ToInt32(data, 6, false);
            externalFlash.FlashUsableLength = IBitConverter.ToInt32(data, 10, false);
            externalFlash.FlashOffset = IBitConverter.ToInt32(data, 14, false);
            return true;
        }

        /// <summary>
        /// 获取子设备可用内部闪存
        /// </summary>
        /// <param name="internalFlash">内部闪存</param>
        private bool GetSlaveDeviceInternalFlashParameters(out CSTLoaderV2InternalFlash internalFlash)
        {
            // Same 30-byte layout as GetInternalFlashParameters, taken from the forwarded
            // sub-module answer.
            internalFlash = new CSTLoaderV2InternalFlash();
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 1, 0x01, new byte[] { 0x00 }, true);
            CSTLoaderV2Response response = null;
            if (!Execute(request, 1000, out response))
            {
                return false;
            }
            byte[] data = response.GetRetransmissionData();
            if (data.Length < 30)
            {
                return false;
            }
            internalFlash.PackageMaxLength = IBitConverter.ToInt16(data, 0, false);
            internalFlash.PackageMaxTimeout = IBitConverter.ToInt16(data, 2, false);
            internalFlash.ErasureFlashTimeout = IBitConverter.ToInt16(data, 4, false);
            internalFlash.VectorTableAddress = IBitConverter.ToInt32(data, 6, false);
            internalFlash.VectorTableUsableLength = IBitConverter.ToInt32(data, 10, false);
            internalFlash.VectorTableOffset = IBitConverter.ToInt32(data, 14, false);
            internalFlash.CodeAddress = IBitConverter.ToInt32(data, 18, false);
            internalFlash.CodeUsableLength = IBitConverter.ToInt32(data, 22, false);
            internalFlash.CodeOffset = IBitConverter.ToInt32(data, 26, false);
            return true;
        }

        /// <summary>
        /// 擦除内部闪存
        /// </summary>
        private bool ErasureInternalFlash(int erasureFlashTimeout)
        {
            // The wait is the loader's own erase timeout.
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 1, 0x0A);
            CSTLoaderV2Response response = null;
            if (!Execute(request, erasureFlashTimeout, out response))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 擦除子设备内部闪存
        /// </summary>
        private bool ErasureSlaveDeviceInternalFlash(int erasureFlashTimeout)
        {
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 1, 0x0A, true);
            CSTLoaderV2Response response = null;
            if (!Execute(request, erasureFlashTimeout, out response))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 擦除外部闪存
        /// </summary>
        private bool ErasureExternalFlash(int erasureFlashTimeoutFor1M, int externalFlashAddress, int externalFlashDataLength)
        {
            // Payload is the start address followed by the length, 4 bytes each. The wait grows
            // per started MiB: 2.5 MiB (2621440 bytes) gives 2621440 / 1048576 = 2, plus 1 is 3,
            // times ErasureFlashTimeoutFor1M.
            byte[] data = new byte[8];
            Array.Copy(IBitConverter.GetBytes(externalFlashAddress, false), 0, data, 0, 4);
            Array.Copy(IBitConverter.GetBytes(externalFlashDataLength, false), 0, data, 4, 4);
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 1, 0x0A, data);
            int timeout = externalFlashDataLength / (1024 * 1024) + 1;
            timeout = timeout * erasureFlashTimeoutFor1M;
            CSTLoaderV2Response response = null;
            if (!Execute(request, timeout, out response))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 下载
        /// </summary>
        /// <param name="data">要下载的数据</param>
        /// <param name="address">地址</param>
        private bool Download(byte[] data, int address, int timeout)
        {
            // Payload is the 4-byte target address followed by the data.
            int length = data.Length;
            byte[] bytes = new byte[4 + length];
            Array.Copy(IBitConverter.GetBytes(address, false), 0, bytes, 0, 4);
            Array.Copy(data, 0, bytes, 4, length);
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 0x01, 0x0B, bytes);
            CSTLoaderV2Response response = null;
            if (!Execute(request, timeout, out response))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 子设备下载
        /// </summary>
        /// <param name="data">要下载的数据</param>
        /// <param name="address">地址</param>
        private bool SlaveDeviceDownload(byte[] data, int address, int timeout)
        {
            // Same frame as Download, marked for forwarding to the sub-module.
            int length = data.Length;
            byte[] bytes = new byte[4 + length];
            Array.Copy(IBitConverter.GetBytes(address, false), 0, bytes, 0, 4);
            Array.Copy(data, 0, bytes, 4, length);
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 0x01, 0x0B, bytes, true);
            CSTLoaderV2Response response = null;
            if (!Execute(request, timeout, out response))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 校验CRC
        /// </summary>
        private bool VerifyCRC(int address, int length, out ushort crc)
        {
            // Payload is address and length, 4 bytes each. The wait is 2000 ms per started MiB, so
            // 300 KB waits 2000 ms and 1.5 MiB waits 4000 ms. The CRC is read from the first two
            // bytes of the response data.
            crc = 0;
            int timeout = length / (1024 * 1024) + 1;
            timeout = timeout * 2000;
            byte[] data = new byte[8];
            Array.Copy(IBitConverter.GetBytes(address, false), 0, data, 0, 4);
            Array.Copy(IBitConverter.GetBytes(length, false), 0, data, 4, 4);
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 0x01, 0x04, data);
            CSTLoaderV2Response response = null;
            if (!Execute(request, timeout, out response))
            {
                return false;
            }
            byte[] tmpData = response.GetData();
            if (tmpData.Length < 2)
            {
                return false;
            }
            crc = IBitConverter.ToUInt16(tmpData, 0, false);
            return true;
        }

        /// <summary>
        /// 子设备校验CRC
        /// </summary>
        private bool SlaveDeviceVerifyCRC(int address, int length, out ushort crc)
        {
            // Same request as VerifyCRC, forwarded to the sub-module, with the CRC read from the
            // forwarded data.
            crc = 0;
            int timeout = length / (1024 * 1024) + 1;
            timeout = timeout * 2000;
            byte[] data = new byte[8];
            Array.Copy(IBitConverter.GetBytes(address, false), 0, data, 0, 4);
            Array.Copy(IBitConverter.GetBytes(length, false), 0, data, 4, 4);
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 0x01, 0x04, data, true);
            CSTLoaderV2Response response = null;
            if (!Execute(request, timeout, out response))
            {
                return false;
            }
            byte[] tmpData = response.GetRetransmissionData();
            if (tmpData.Length < 2)
            {
                return false;
            }
            crc = IBitConverter.ToUInt16(tmpData, 0, false);
            return true;
        }

        /// <summary>
        /// 下载确认
        /// </summary>
        private bool DownloadConfirm()
        {
            // Function 0x0C closes a host download; Upgrade sends it once, after all three regions
            // have verified.
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 1, 0x0C);
            CSTLoaderV2Response response = null;
            if (!Execute(request, 1000, out response))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 子设备下载确认
        /// </summary>
        private bool SlaveDeviceDownloadConfirm()
        {
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 1, 0x0C, true);
            CSTLoaderV2Response response = null;
            if (!Execute(request, 1000, out response))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 运行应用程序
        /// </summary>
        private bool RunApplication()
        {
            // Function 0x0F asks the loader to start the application. Upgrade sends it on failures
            // after the reboot and before reconnecting.
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 1, 0x0F);
            CSTLoaderV2Response response = null;
            if (!Execute(request, 1000, out response))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 运行子设备
        /// </summary>
        private bool RunSlaveDeviceApplication()
        {
            // Forwarded form of RunApplication for a sub-module.
            CSTLoaderV2Request request = new CSTLoaderV2Request(0xC0, 1, 0x0F, true);
            CSTLoaderV2Response response = null;
            if (!Execute(request, 1000, out response))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 执行
        /// </summary>
        private bool Execute(CSTLoaderV2Request cmd, int timeoutMilliseconds, out CSTLoaderV2Response response)
        {
            // Serializes all loader traffic on DPC.ExecuteLock. It opens the link if needed,
            // clears buffers, writes the frame, and polls every 10 ms, reparsing everything
            // received so far. It returns true once a parsed response is successful and carries
            // the request's function code. On timeout it returns false, and response may hold the
            // last parsed, unmatched frame.
            response = null;
            byte[] data = cmd.ToBytes().ToArray();
            lock (DPC.ExecuteLock)
            {
                if (!DPC.CommInstance.IsOpen)
                    DPC.Open();
                // Clearing first keeps stale bytes from an earlier exchange out of the parse.
                DPC.CommInstance.ClearAllBuffer();
                DPC.CommInstance.Write(data);
                DateTime beginTime = DateTime.Now;
                List<byte> receiveData = new List<byte>();
                while (true)
                {
                    if (DPC.CommInstance.Available > 0)
                    {
                        byte[] read = null;
                        int readCount = DPC.CommInstance.Read(out read);
                        if (readCount > 0)
                        {
                            receiveData.AddRange(read);
                        }
                    }
                    if (receiveData.Count > 0)
                    {
                        // The whole accumulated buffer is parsed each round, so a frame split
                        // across reads is recognized once its last bytes arrive.
                        response = CSTLoaderV2Response.Parse(receiveData);
                        if (response != null)
                        {
                            if (response.IsSuccessful() && response.GetFunctionCode() == cmd.GetFunctionCode())
                            {
                                if (cmd.IsRetransmission && response.SlaveDeviceFunctionCode == cmd.SlaveDeviceFunctionCode)
                                {
                                    return true;
                                }
                                else
                                    return true;
                            }
                        }
                    }

                    Thread.Sleep(10);

                    TimeSpan ts = DateTime.Now - beginTime;
                    if (ts.TotalMilliseconds >= timeoutMilliseconds)
                    {
                        break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 解析升级包
        /// </summary>
        private void ResolveUpgradePackage(string extractFolderName, UpgradeFile upgradeFile)
        {
            // Registers module images and package versions from an extracted package. Host and
            // Host_ext take category-specific keys and file patterns, while sub-modules use *bin.
            // Each module's folder is its Key with PTR-EX and PGC-EX mapped to DPC-EX, so those
            // keys read from a DPC-EX folder.
            this.UpdateModules = UpdateModuleStruct326Ex.GetAll();
            for (int i = 0; i < UpdateModules.Count; i++)
            {
                var modelItem = UpdateModules[i];
                string BinName = string.Empty;

                if (modelItem == UpdateModuleStruct326Ex.Host)
                {
                    // PTREX uses PTR-EX, any other non-DPCEX_A category uses PGC-EX, and DPCEX_A
                    // keeps the module's own key and pattern.
                    modelItem.Key = Category == DPCEX.CategoryEnum.PTREX ? "PTR-EX" : (Category != DPCEX.CategoryEnum.DPCEX_A ? "PGC-EX" : modelItem.Key);
                    modelItem.FirmwareVersionFile = Category == DPCEX.CategoryEnum.PTREX ? "PTR-EX V\\d+.\\d+.\\d+.\\d+.int" : (Category != DPCEX.CategoryEnum.DPCEX_A ? "PGC-EX V\\d+.\\d+.\\d+.\\d+.int" : modelItem.FirmwareVersionFile);
                    BinName = "*int";
                }
                else if (modelItem == UpdateModuleStruct326Ex.Host_ext)
                {
                    modelItem.Key = Category == DPCEX.CategoryEnum.PTREX ? "PTR-EX" : (Category != DPCEX.CategoryEnum.DPCEX_A ? "PGC-EX" : modelItem.Key);
                    modelItem.FirmwareVersionFile = Category == DPCEX.CategoryEnum.PTREX ? "PTR-EX V\\d+.\\d+.\\d+.\\d+.int" : (Category != DPCEX.CategoryEnum.DPCEX_A ? "PGC-EX V\\d+.\\d+.\\d+.\\d+.int" : modelItem.FirmwareVersionFile);
                    BinName = "*ext";
                }
                else
                {
                    BinName = "*bin";
                }
                string unZipFolderName = Path.Combine(extractFolderName, modelItem.Key.Replace("PTR-EX", "DPC-EX").Replace("PGC-EX", "DPC-EX"));
                string[] fileNames = Directory.GetFiles(unZipFolderName, BinName);
                foreach (string fileName in fileNames)
                {
                    string binName = Path.GetFileName(fileName);
                    // Only files whose name contains the module key count.
                    if (binName.Contains(modelItem.Key))
                    {

                        // A TMS-EX image is taken only when its embedded "TMS-EX V<n>.<n>" text
                        // has the same part before the first dot as the device's hardware version,
                        // and the last match in the file wins. Hardware "TMS-EX V2.1" accepts text
                        // "TMS-EX V2.3" (both "TMS-EX V2") and rejects "TMS-EX V3.0". Without a
                        // hardware version every TMS-EX file is skipped.
                        if (modelItem.Key == "TMS-EX")
                        {
                            string softversion = string.Empty;
                            string upgradeprefix = "(" + modelItem.Key + " V\\d+.\\d+)";
                            Regex upgradedrx = new Regex(upgradeprefix);
                            foreach (Match match in upgradedrx.Matches(File.ReadAllText(fileName)))
                            {
                                GroupCollection gc = match.Groups;
                                for (int k = 1; k < gc.Count; k++)
                                {
                                    if (gc[k].Value.ToString() != null && gc[k].Value.ToString().Length > 0) softversion = gc[k].Value.ToString();
                                }
                            }
                            if (modelItem.HardVersion == null) continue;
                            if (modelItem.HardVersion.Split('.')[0] != softversion.Split('.')[0])
                            {
                                continue;
                            }
                        }

                        // Stores the image by identification, and a later matching file overwrites
                        // an earlier one.
                        UpdateModuleStruct326Ex.InitFileContent(modelItem.FirmwareVersionIdentification, File.ReadAllBytes(fileName));
                        string pattern = modelItem.FirmwareVersionFile;


                        Regex re = new Regex(pattern);
                        if (re.IsMatch(binName))
                        {
                            string version = re.Match(binName).Value.Trim();
                            if (version.Contains(".int"))
                            {
                                version = version.Replace(".int", "");
                                upgradeFile.AddVersion(modelItem.FirmwareVersionIdentification, version);
                            }
                            if (version.Contains(".bin"))
                            {
                                version = version.Replace(".bin", "");
                                upgradeFile.AddVersion(modelItem.FirmwareVersionIdentification, version);
                            }
                        }
                    }
                }
                // When no accepted TMS-EX image supplied a version, the device's current version
                // is recorded instead, so RefreshUpdateVersion compares them as equal and shows
                // NotNeedUpgrade.
                if (modelItem.Key == "TMS-EX")
                {
                    if (!upgradeFile.Versions.ContainsKey(modelItem.FirmwareVersionIdentification) && this.UpgradeInfo.VersionInfoDic.ContainsKey(modelItem.FirmwareVersionIdentification))
                        upgradeFile.AddVersion(modelItem.FirmwareVersionIdentification, this.UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].CurrentVersion);
                }
            }
            // The list is reloaded after the InitFileContent calls above.
            this.UpdateModules = UpdateModuleStruct326Ex.GetAll();
        }

        /// <summary>
        /// 显示升级消息
        /// </summary>
        private void ShowUpgradeMsg(string message1, string message2, int type = 0)
        {
            // Each message goes to the log, to CurrentPosition and to UpgradeInfo's message list,
            // as "name:content".
            LogClass.WriteLog(message1 + ":" + message2);
            this.CurrentPosition = message1 + ":" + message2;
            this.UpgradeInfo.AddUpgradeMsgs(new UpgradeMsg(message1, message2));
        }
        #endregion
    }
}
