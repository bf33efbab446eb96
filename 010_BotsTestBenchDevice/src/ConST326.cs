using Bots.TestBench.Device.Base;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Data;
using Bots.TestBench.Device.Properties;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Selbera.Comm.Commander;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Comm.Devices;
using Selbera.Comm.Devices.DPC2;
using Selbera.Tool;
using Bots.TestBench.Util.IO.Zip;

namespace Bots.TestBench.Device
{
    /// <summary>
    /// Category picks the device-specific resources: the main image, which module folders
    /// ResolveUpgradePackage reads, and which host executable LoadUpgradeFile takes the main
    /// version from. Open sets Category from the host version prefix, so it only reflects the
    /// connected device after a successful Open, unless a caller sets it through the public setter.
    /// </summary>
    public class ConST326 : UpgradeDevice
    {
        /// <summary>
        /// Typed view of CommInstance. It is null when CommInstance is null or is not a DPC2Base.
        /// Only GetDevType guards against that with the ?. operator; every other device call
        /// dereferences DPC directly, so it needs Open to have created the connection first.
        /// </summary>
        public DPC2Base DPC { get { return CommInstance as DPC2Base; } }

        public ConST326Category Category { get; set; }


        /// <summary>
        /// When true, RefreshCurrentVersion runs CheckUpgradeFile before reading versions. Upgrade
        /// sets it to false once a main package has finished installing, and nothing in this class
        /// sets it back. Later refreshes therefore reuse the CheckUpgradeFileFlag value stored by
        /// the last check instead of checking the files again.
        /// </summary>
        bool isCheckUpgradeFile = true;

        /// <summary>
        /// Holds the result of the last CheckUpgradeFile run made by RefreshCurrentVersion.
        /// RefreshUpdateVersion fills planned versions only while this is true, so a
        /// current-version refresh has to come first for planned versions to appear at all.
        /// </summary>
        bool CheckUpgradeFileFlag = false;

        bool isNeedReUpgrade = false;

        /// <summary>
        /// Holds the upgrade files loaded by the last LoadUpgradeFile call, leaving out those named
        /// .nkupdate. Parallel workers fill it under lock(lstFiles). RefreshCurrentVersion reads it
        /// to learn which module identifiers the loaded dpcupdate or ddtupdate package carries
        /// versions for.
        /// </summary>
        List<UpgradeFile> lstFiles = new List<UpgradeFile>();

        public ConST326()
        {
            // A fresh instance is classed as BasicSoftware. GetDUTSN reads the serial from the
            // device only when DeviceType is Product.
            DeviceType = DeviceType.BasicSoftware;
        }

        public override Bitmap GetDeviceMainImage()
        {
            // Any Category other than ConST602 falls back to the ConST326 image.
            if (Category == ConST326Category.ConST326)
                return Resources._326;
            else if (Category == ConST326Category.ConST602)
                return Resources._602;
            else
                return Resources._326;
        }


        public override bool Open()
        {
            // Status is UnKnown only while the method runs. Every return path below sets either
            // Connect or CommunicateFailed, including the catch at the end.
            ConnectStatus = ConnectStatus.UnKnown;

            try
            {
                // Any previous connection is closed and dropped first. Calling Open repeatedly, as
                // the reconnect loops in Upgrade do, therefore never stacks connections, and it
                // also ends a session that an earlier loop pass left open.
                if (CommInstance != null)
                {
                    CommInstance.Close();
                    CommInstance = null;
                }
                AddressChanged();

                Selbera.Comm.Core.CommSettings commSettings = CommConfig.GetCommSettings();
                CommInstance = new Selbera.Comm.Devices.DPC2Base(commSettings);
                CommInstance.Policy = new Selbera.Comm.Commander.iPolicy(5000, 100, 1);

                bool isOpen = false;

                // A newly built instance is expected to be disconnected here. An exception thrown
                // by Open is treated the same as a false return: isOpen stays false and the method
                // ends with CommunicateFailed.
                if (CommInstance.Connected == false)
                {
                    try
                    {
                        isOpen = CommInstance.Open();
                    }
                    catch
                    {
                        isOpen = false;
                    }
                }

                string version = string.Empty;
                if (isOpen)
                {
                    // The host version reply decides the family. A reply starting with DPC-HOST
                    // gives ConST326 and one starting with DDT-HOST gives ConST602, matched with
                    // the default case-sensitive StartsWith. A reply with any other prefix fails
                    // the connection even though the device answered, and Category is left at
                    // ConST326.
                    if (GetVersion(out version))
                    {
                        if (version.StartsWith("DPC-HOST"))
                        {
                            Category = ConST326Category.ConST326;
                            ConnectStatus = ConnectStatus.Connect;
                            return true;
                        }
                        else if (version.StartsWith("DDT-HOST"))
                        {
                            Category = ConST326Category.ConST602;
                            ConnectStatus = ConnectStatus.Connect;
                            return true;
                        }
                        else
                        {
                            Category = ConST326Category.ConST326;
                            ConnectStatus = ConnectStatus.CommunicateFailed;
                            return false;
                        }
                    }
                    else
                    {
                        // The port opened but the version query failed. This case is logged on its
                        // own, apart from a port that would not open at all.
                        LogClass.WriteLog($"当前设备通讯成功，但发送版本指令后无任何返回值......");
                        ConnectStatus = ConnectStatus.CommunicateFailed;
                        return false;
                    }
                }
                else
                {
                    ConnectStatus = ConnectStatus.CommunicateFailed;
                    return false;
                }
            }
            catch (Exception)
            {
                ConnectStatus = ConnectStatus.CommunicateFailed;
                return false;
            }
        }

        public override string GetInfo()
        {
            return base.GetInfo();
        }

        public override string GetDUTSN()
        {
            // Starts from the DUT's stored code and replaces it with the serial read from the
            // device only for Product devices. If that read fails, GetCode has already set its out
            // value to empty, so an empty string is returned rather than the stored code.
            string dutSn = DUT.DeviceCode;

            if (this.DeviceType == Base.DeviceType.Product)
            {
                GetCode(out dutSn);
            }
            return dutSn;
        }

        public bool GetFirmVersion(ElectricityModuleStruct326 type, out string version, out string Hardversion)
        {
            // Routes a module to its DPC version query. Only TMS and ACM also fill Hardversion,
            // and the success of that hardware read is ignored: the return value reflects the
            // software read alone. SYS326 and SYS602 share the SYS query. Any module not listed
            // here returns false with both outputs empty.
            version = string.Empty;
            Hardversion = string.Empty;
            if (type == ElectricityModuleStruct326.EM)
            {
                return GetVersion_EM(out version);
            }
            else if (type == ElectricityModuleStruct326.ES)
            {
                return GetVersion_ES(out version);
            }
            else if (type == ElectricityModuleStruct326.TMS)
            {
                GetHardVersion_TMS(out Hardversion);
                return GetVersion_TMS(out version);
            }
            else if (type == ElectricityModuleStruct326.ACM)
            {
                GetHardVersion_ACM(out Hardversion);
                return GetVersion_ACM(out version);
            }
            else if (type == ElectricityModuleStruct326.DTM)
            {
                return GetVersion_DTM(out version);
            }
            else if (type == ElectricityModuleStruct326.SYS326 || type == ElectricityModuleStruct326.SYS602)
            {
                return GetVersion_SYS(out version);
            }
            else
                return false;
        }

        public bool GetVersion(out string version)
        {
            version = string.Empty;
            // Asks the device for its host version. The reply is expected to start with a family
            // prefix such as DPC-HOST, followed by a space and the number. Open, CheckUpgradeFile
            // and RefreshCurrentVersion all rely on that layout when they split the text.
            iResponse<string> rs = DPC.GetVersion(Selbera.Comm.Devices.DPC2.VersionType.Host);
            if (rs.IsCorrect == false)
            {
                return false;
            }
            else
            {
                version = rs.Result;
                //ddt-host 0.0.0.32  或者 dpc-host
                return rs.IsCorrect;
            }
        }

        public bool GetVersion_ES(out string version)
        {
            // Shared pattern for the per-module readers below. The version starts empty, a reply
            // flagged incorrect is logged and returns false, and a correct reply's text is passed
            // back unchanged. RefreshCurrentVersion relies on the false return to stop collecting
            // versions and to turn CanUpgrade off.
            version = string.Empty;
            try
            {
                iResponse<string> rs = DPC.GetVersion(Selbera.Comm.Devices.DPC2.VersionType.ES);
                if (rs.IsCorrect == false)
                {
                    LogClass.WriteLog($"GetVersion_ES--读取ES固件版本编号失败!");
                    return false;
                }
                else
                {
                    version = rs.Result;
                }
            }
            catch (Exception exception)
            {
                LogClass.RuningLog(exception.Message);
            }

            return true;
        }

        public bool GetVersion_EM(out string version)
        {
            // Reads the EM module version. The text is stored as that module's CurrentVersion and
            // is later parsed with iAnalyzer.CSTVersionToiVersion when planned versions are
            // compared.
            version = string.Empty;
            try
            {
                iResponse<string> rs = DPC.GetVersion(Selbera.Comm.Devices.DPC2.VersionType.EM);
                if (rs.IsCorrect == false)
                {
                    LogClass.WriteLog($"GetVersion_EM--读取EM固件版本编号失败!");
                    return false;
                }
                else
                {
                    version = rs.Result;
                }
            }
            catch (Exception exception)
            {
                LogClass.RuningLog(exception.Message);
            }
            return true;
        }

        /// <summary>
        /// 获取TMS的软件版本号
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool GetVersion_TMS(out string version)
        {
            // Reads the TMS software version with VersionType.TMS. GetFirmVersion pairs it with
            // GetHardVersion_TMS, whose value is used only as the hardware version handed to
            // InitHardVersion.
            version = string.Empty;
            try
            {
                iResponse<string> rs = DPC.GetVersion(Selbera.Comm.Devices.DPC2.VersionType.TMS);
                if (rs.IsCorrect == false)
                {
                    LogClass.WriteLog($"GetVersion_TMS--读取TMS硬件版本编号失败!");
                    return false;
                }
                else
                {
                    version = rs.Result;
                }
            }
            catch (Exception exception)
            {
                LogClass.RuningLog(exception.Message);
            }
            return true;
        }

        /// <summary>
        /// 获取TMS的硬件版本号
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool GetHardVersion_TMS(out string version)
        {
            // Reads the TMS hardware revision with TMSHardWare. RefreshCurrentVersion passes it to
            // ElectricityModuleStruct326.InitHardVersion, and it never affects whether
            // GetFirmVersion reports success.
            version = string.Empty;
            try
            {
                iResponse<string> rs = DPC.GetVersion(Selbera.Comm.Devices.DPC2.VersionType.TMSHardWare);
                if (rs.IsCorrect == false)
                {
                    LogClass.WriteLog($"GetHardVersion_TMS--读取TMS硬件版本编号失败!");
                    return false;
                }
                else
                {
                    version = rs.Result;
                }
            }
            catch (Exception exception)
            {
                LogClass.RuningLog(exception.Message);
            }
            return true;
        }

        /// <summary>
        /// 获取ACM软件版本号
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool GetVersion_ACM(out string version)
        {
            // Reads the ACM software version. It is compared against the version
            // ResolveUpgradePackage extracts from the package with the pattern ACM V plus four
            // numbers. Both sides go through CSTVersionToiVersion before the comparison.
            version = string.Empty;
            try
            {
                iResponse<string> rs = DPC.GetVersion(Selbera.Comm.Devices.DPC2.VersionType.ACM);
                if (rs.IsCorrect == false)
                {
                    LogClass.WriteLog($"GetVersion_ACM--读取ACM模块固件版本编号失败!");
                    return false;
                }
                else
                {
                    version = rs.Result;
                    //ACM V0.0.0.21
                }
            }
            catch (Exception exception)
            {
                LogClass.RuningLog(exception.Message);
            }

            return true;
        }

        /// <summary>
        /// 获取ACM硬件版本号
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool GetHardVersion_ACM(out string version)
        {
            // Reads the ACM hardware revision with ACMHardWare. Like the TMS one, it only feeds
            // InitHardVersion.
            version = string.Empty;
            try
            {
                iResponse<string> rs = DPC.GetVersion(Selbera.Comm.Devices.DPC2.VersionType.ACMHardWare);
                if (rs.IsCorrect == false)
                {
                    LogClass.WriteLog($"GetHardVersion_ACM--读取ACM硬件版本编号失败!");
                    return false;
                }
                else
                {
                    version = rs.Result;
                }
            }
            catch (Exception exception)
            {
                LogClass.RuningLog(exception.Message);
            }

            return true;
        }


        /// <summary>
        /// 获取DTM软件版本号
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool GetVersion_DTM(out string version)
        {
            // Reads the DTM module version. ResolveUpgradePackage reads DTM files only for
            // ConST602, so a ConST326 never gets a planned DTM version from the main package.
            version = string.Empty;
            try
            {
                iResponse<string> rs = DPC.GetVersion(Selbera.Comm.Devices.DPC2.VersionType.DTM);
                if (rs.IsCorrect == false)
                {
                    LogClass.WriteLog($"GetVersion_DTM--读取DTM模块固件版本编号失败!");
                    return false;
                }
                else
                {
                    version = rs.Result;
                }
            }
            catch (Exception exception)
            {
                LogClass.RuningLog(exception.Message);
            }
            return true;
        }


        /// <summary>
        /// 获取SYS板卡版本号
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public bool GetVersion_SYS(out string version)
        {
            // Reads the system board version. After the system package is sent, Upgrade polls
            // this, and IsSysUpgradeSuccess compares it as exact text with the first line of the
            // package's .txt file.
            version = string.Empty;
            try
            {
                iResponse<string> rs = DPC.GetVersion(Selbera.Comm.Devices.DPC2.VersionType.SYS);
                if (rs.IsCorrect == false)
                {
                    LogClass.WriteLog($"GetVersion_SYS--读取SYS模块固件版本编号失败!");
                    return false;
                }
                else
                {
                    version = rs.Result;
                }
            }
            catch (Exception exception)
            {
                LogClass.RuningLog(exception.Message);
            }
            return true;
        }

        public override bool GetCode(out string SN)
        {
            // Reads the serial number. On an incorrect reply SN stays empty and false is returned.
            // RefreshMainInformation ignores the result and stores whatever SN holds.
            SN = string.Empty;
            try
            {
                iResponse<string> rs = DPC.GetSerialNumber();
                if (rs.IsCorrect == false)
                {
                    LogClass.WriteLog($"GetCode--获取SN失败!");
                    return false;
                }
                else
                {
                    SN = rs.Result;
                }
            }
            catch (Exception exception)
            {
                LogClass.RuningLog(exception.Message);
            }
            return true;
        }

        public bool SetCode(string SN)
        {
            // Writes a serial number and returns only the reply's IsCorrect flag.
            // InitializationMainInformation uses it to copy the Code entry of UpgradeInfo back to
            // the device.
            return DPC.SetSerialNumber(SN).IsCorrect;
        }

        public bool GetDevType(out string type)
        {
            // Tolerates a missing connection: a null DPC yields a null response, which is handled
            // like an incorrect one, so the method returns false with an empty type.
            type = string.Empty;
            iResponse<string> rs = DPC?.GetDevType();
            if (rs == null || rs.IsCorrect == false)
            {
                return false;
            }
            else
            {
                type = rs.Result;
                return true;
            }
        }

        public bool SetDevType(string type)
        {
            // Writes the device type. InitializationMainInformation uses it for the Type entry;
            // only the reply's IsCorrect flag is returned.
            iResponse rs = DPC.SetDevType(type);

            return rs.IsCorrect;
        }

        public override bool IsUpgradable()
        {
            // On the first call, UpgradeSetting is loaded from the DPC2/OS folder under the local
            // cache root. Once loaded, it is reused and not read again.
            if (UpgradeSetting == null)
            {
                string fileFullName = UpgradeFile.LocalCacheRoot + "/DPC2/OS/UpgradeSetting.xml";
                LoadUpgradeSetting(fileFullName);
            }
            // A new UpgradeInfo is created when none exists, so the result depends only on whether
            // UpgradeSetting is still null after the load attempt.
            if (UpgradeInfo == null)
            {
                UpgradeInfo = new UpgradeInfo();
            }
            if (UpgradeSetting == null)
            {
                return false;
            }
            else if (UpgradeInfo == null)
            {
                return false;
            }
            return true;
        }

        public override int UpgradeCheck()
        {
            // Result codes: 0 when the device uses a USBConfig and IsOpen holds, 2 when it is USB
            // but not open, and 1 for any other configuration. Messages from an earlier check are
            // cleared first, so only this check's message remains. Callers treat any nonzero value
            // as failure.
            int checkResult = 0;
            UpgradeInfo.ClearUpgradeMsgs();
            if (CommConfig is USBConfig)
            {
                if (IsOpen)
                {
                    checkResult = 0;
                }
                else
                {
                    // Codes 2 and 1 each add a different resource message, which tells the user
                    // whether the connection failed or the connection type is not supported for
                    // upgrading.
                    ShowUpgradeMsg(Base.Properties.Resources.UpgradeModule, Base.Properties.Resources.UpgradeModuleConnectFail, 0);
                    checkResult = 2;
                }
            }
            else
            {
                ShowUpgradeMsg(Base.Properties.Resources.UpgradeModule, Base.Properties.Resources.UpgradeModuleConnectFail_Msg3, 0);
                checkResult = 1;
            }
            return checkResult;
        }

        public override int UpgradeFileCheck()
        {
            // Extends UpgradeCheck's codes. It returns 3 when CheckUpgradeFile fails and 4 when
            // the main file is enabled but not yet both cached and analyzed; every other outcome
            // is 0. For example, an open USB device whose files check out but whose main package
            // has not been analyzed returns 4.
            int checkResult = UpgradeCheck();
            if (checkResult == 0)
            {
                if (CheckUpgradeFile())
                {
                    UpgradeFile mainUpgradeFile = UpgradeSetting.GetMainUpgradeFile();
                    if (mainUpgradeFile != null)
                    {
                        // A disabled main file returns 0 here, but Upgrade itself rejects it
                        // later. A setting with no main file also returns 0, and Upgrade then
                        // skips the main phase.
                        if (!mainUpgradeFile.IsUpdateEnable)
                        {
                            checkResult = 0;
                        }
                        else
                        {
                            // RefreshUpdateVersion runs only for a main file that is both cached
                            // and analyzed, because it reads the Versions filled during analysis.
                            // Planned versions are therefore current before Upgrade decides what
                            // to install.
                            if (mainUpgradeFile != null && mainUpgradeFile.IsCached && mainUpgradeFile.IsAnalyzed)
                            {
                                RefreshUpdateVersion();
                                checkResult = 0;
                            }
                            else
                            {
                                checkResult = 4;
                            }
                        }
                    }
                    else
                    {
                        checkResult = 0;
                    }
                }
                else
                {
                    checkResult = 3;
                }
            }
            return checkResult;
        }

        /// <summary>本地文件是否最新
        /// </summary>
        /// <returns></returns>
        public override bool CheckUpgradeFile()
        {
            // Decides whether every configured upgrade file is available and, as a side effect,
            // locates or downloads the main package into the local cache. Non-main files defer to
            // their own CheckFile, and a disabled main file passes. A local main file is searched
            // for under LocalCacheRoot/RemoteURL and a remote one on the upgrade server. Either
            // way the chosen file is cached with CacheFile before true is returned. A null or
            // empty file list yields false.
            bool bResult = false;
            // Records whether the device was connected on entry. If it was not, IsOpen has to hold
            // for the check to continue, and the connection is closed again at the end.
            bool bIsConnected = IsConnected;
            if (!bIsConnected)
            {
                if (!IsOpen)
                {
                    return bResult;
                }
            }
            try
            {
                if (this.UpgradeSetting.UpgradeFiles != null && this.UpgradeSetting.UpgradeFiles.Count > 0)
                {
                    // PLINQ All runs the lambda for the files on parallel workers. It gives true
                    // only if the lambda returns true for each file, so a single unavailable file
                    // fails the whole check.
                    bResult = this.UpgradeSetting.UpgradeFiles.AsParallel().All(f =>
                    {
                        if (f.IsMain)
                        {
                            if (!f.IsUpdateEnable)
                            {
                                return true;
                            }
                            try
                            {
                                if (f.IsLocal)
                                {
                                    // A manually selected file whose path no longer exists is
                                    // replaced by the newest matching file in the cache folder,
                                    // and the manual flag is cleared once one is found. A selected
                                    // file that still exists is used as it is.
                                    if (f.IsManualSelected)
                                    {
                                        //选择文件后，需要通过库返回的升级包的连个版本与下位机的版本相互对比
                                        if (!File.Exists(f.LocalFilePath))
                                        {
                                            DirectoryInfo dicInfo = new DirectoryInfo(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL));
                                            if (Directory.Exists(dicInfo.FullName))
                                            {
                                                if (GetVersion(out string ver))
                                                {
                                                    //如果与当前版本不一样，则进行筛选适合升级的升级包
                                                    FileInfo firstFile = null;
                                                    if (ver.Contains("DPC"))//判断是DPCHost
                                                    {
                                                        List<string> verlst = new List<string>();
                                                        // The version has to split into at least two
                                                        // space-separated parts. With fewer, indexing
                                                        // verlst[1] throws, and the catch below turns that
                                                        // into a false result for this file.
                                                        verlst.AddRange(ver.Split(' ').ToList());

                                                        //dpc-host 0.0.0.40
                                                        int firstVer = int.Parse(Regex.Replace(verlst[1].Split('.')[0], "[a-z]", "", RegexOptions.IgnoreCase));
                                                        // Among matching files, the most recently written
                                                        // one wins. FirstOrDefault leaves firstFile null
                                                        // when the folder has none; LocalFilePath then stays
                                                        // as it was and the File.Exists test below decides.
                                                        firstFile = dicInfo.GetFiles(string.Format("DPCV0{0}*", firstVer))
                                                        .OrderByDescending(file => file.LastWriteTime)
                                                        .FirstOrDefault();
                                                    }
                                                    else//DDTHost
                                                    {
                                                        firstFile = dicInfo.GetFiles(string.Format("*{0}", f.FileExtension))
                                                                  .OrderByDescending(file => file.LastWriteTime)
                                                                  .FirstOrDefault();
                                                    }
                                                    if (firstFile != null)
                                                    {
                                                        f.LocalFilePath = firstFile.FullName;
                                                        f.IsManualSelected = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without a manual selection the cache folder is searched
                                        // every time, so the newest matching package becomes
                                        // LocalFilePath whenever one exists.
                                        DirectoryInfo dicInfo = new DirectoryInfo(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL));
                                        if (Directory.Exists(dicInfo.FullName))
                                        {
                                            if (GetVersion(out string ver))
                                            {
                                                //如果与当前版本不一样，则进行筛选适合升级的升级包
                                                FileInfo firstFile = null;
                                                if (ver.Contains("DPC"))//判断是DPCHost
                                                {
                                                    List<string> verlst = new List<string>();
                                                    verlst.AddRange(ver.Split(' ').ToList());
                                                    firstFile = dicInfo.GetFiles(string.Format("DPCv{0}*", verlst[1]))
                                                    .OrderByDescending(file => file.LastWriteTime)
                                                    .FirstOrDefault();
                                                }
                                                else//DDTHost
                                                {
                                                    firstFile = dicInfo.GetFiles(string.Format("*{0}", f.FileExtension))
                                                                .OrderByDescending(file => file.LastWriteTime)
                                                                .FirstOrDefault();
                                                }
                                                if (firstFile != null)
                                                {
                                                    f.LocalFilePath = firstFile.FullName;
                                                }
                                            }
                                        }
                                    }
                                    // Whatever path was settled on, the file has to exist. Its
                                    // name is recorded and CachePath is set to the cache folder
                                    // plus that name before GetFile().CacheFile() is called. A
                                    // missing file makes this file's check false.
                                    if (File.Exists(f.LocalFilePath))
                                    {
                                        f.FileName = Path.GetFileName(f.LocalFilePath);
                                        f.CachePath = Path.Combine(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL), f.FileName);
                                        UpgradeFile mainFile = f.GetFile();
                                        mainFile.CacheFile();
                                        return true;
                                    }
                                    return false;
                                }
                                else
                                {
                                    // A manually selected remote file that the server no longer
                                    // has is looked up again. The server is queried with
                                    // serverType DPC and the current host version, and the first
                                    // result's FileGUID becomes a download URL under
                                    // RemoteServicePath.
                                    if (f.IsManualSelected)//如果是手动选择了文件的，则需要在远程服务器里去检索文件
                                    {
                                        if (!UpgradeFileHelper.FileIsExist(f.UserName, f.Password, f.RemoteFilePath))
                                        {
                                            if (GetVersion(out string ver))
                                            {
                                                string serverType = "DPC";
                                                // Normalises RemoteURL into a backslash path with
                                                // empty segments dropped; for example '/DPC2/OS/'
                                                // becomes 'DPC2\OS'.
                                                string relativePath = string.Join("\\", f.RemoteURL.Replace("/", "\\").Split('\\').Where(part => !string.IsNullOrEmpty(part)).ToArray());

                                                string fileMsg = UpgradeFileHelper.GetFiles(f.UserName, f.Password, f.RemoteServicePath, "", relativePath, f.FileExtension,
                                                                                            serverType, "", "", "", "", ver, "");
                                                if (!string.IsNullOrEmpty(fileMsg))
                                                {
                                                    // The reply is parsed as a JSON array and only the
                                                    // first entry's FileGUID is used. An empty array
                                                    // leaves RemoteFilePath as it was, and the manual
                                                    // flag stays set.
                                                    dynamic rsObject = JsonConvert.DeserializeObject(fileMsg);
                                                    if (rsObject.Count > 0)
                                                    {
                                                        string guid = rsObject[0]["FileGUID"].Value;
                                                        f.RemoteFilePath = $"{f.RemoteServicePath}api/upgradeFile/Download/{guid}";
                                                        f.IsManualSelected = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // For an automatic remote file, a server copy that is not
                                        // the latest triggers a fresh query with no server type or
                                        // version filter. The device version is read only as a
                                        // precondition for that query.
                                        if (!UpgradeFileHelper.FileIsLatest(f.UserName, f.Password, f.RemoteFilePath))
                                        {
                                            if (GetVersion(out string ver))
                                            {
                                                string relativePath = string.Join("\\", f.RemoteURL.Replace("/", "\\").Split('\\').Where(part => !string.IsNullOrEmpty(part)).ToArray());
                                                // Occurrences of DPC2 in the relative path become
                                                // DPC before the server query. Only this query path
                                                // changes; CachePath still uses the original
                                                // RemoteURL.
                                                relativePath = relativePath.Replace("DPC2", "DPC");

                                                //dpc-host 0.0.0.40 ddt-host 0.0.0.32
                                                string fileMsg = UpgradeFileHelper.GetFiles(f.UserName, f.Password, f.RemoteServicePath, "", relativePath, f.FileExtension,
                                                                                            "", "", "", "", "", "", "");
                                                if (!string.IsNullOrEmpty(fileMsg))
                                                {
                                                    dynamic rsObject = JsonConvert.DeserializeObject(fileMsg);
                                                    if (rsObject.Count > 0)
                                                    {
                                                        string guid = rsObject[0]["FileGUID"].Value;
                                                        f.RemoteFilePath = $"{f.RemoteServicePath}api/upgradeFile/Download/{guid}";
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Caching happens only when the server reports RemoteFilePath
                                    // as the latest file. The file name comes from the server, and
                                    // the cache path mirrors RemoteURL under LocalCacheRoot.
                                    if (UpgradeFileHelper.FileIsLatest(f.UserName, f.Password, f.RemoteFilePath))
                                    {
                                        f.FileName = UpgradeFileHelper.GetFileName(f.UserName, f.Password, f.RemoteFilePath);
                                        f.CachePath = Path.Combine(Path.Combine(UpgradeFile.LocalCacheRoot, f.RemoteURL), f.FileName);
                                        UpgradeFile mainFile = f.GetFile();
                                        mainFile.CacheFile();
                                        return true;
                                    }
                                    return false;
                                }
                            }
                            catch
                            {
                                // Any exception while checking the main file makes it count as
                                // unavailable instead of aborting the check of the other files.
                                return false;
                            }
                        }
                        else
                        {
                            // Files that are not the main package are checked by
                            // UpgradeFile.CheckFile alone, without reading the device version.
                            return f.CheckFile();
                        }
                    });
                }
                else
                {
                    bResult = false;
                }
            }
            catch (Exception exception)
            {
                // An exception thrown outside the per-file lambda, including one surfacing from
                // the parallel query, is logged and the check reports false.
                LogClass.RuningLog(exception.Message);
                bResult = false;
            }
            if (!bIsConnected)
            {
                this.Close();
            }
            return bResult;
        }

        public override UpgradeInfo GetUpgradeInfo()
        {
            // Gathers the device identity and current versions in one pass. When IsOpen fails, the
            // existing UpgradeInfo is returned unchanged; otherwise the connection is closed
            // afterwards.
            if (!IsOpen)
            {
                return UpgradeInfo;
            }
            RefreshMainInformation();
            RefreshCurrentVersion();
            Close();
            return UpgradeInfo;
        }


        public override UpgradeInfo RefreshMainInformation()
        {
            // Reads the serial number and device type into the Code and Type entries of
            // UpgradeInfo.MainInfoDic, updating an entry in place when it already exists. Failed
            // reads are not reported; the entries simply get empty strings.
            bool bIsConnected = IsConnected;
            if (!bIsConnected)
            {
                if (!IsOpen)
                {
                    return UpgradeInfo;
                }
            }
            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;

            //获取设备编号
            string code = "";
            // The return value is ignored, so an unreadable serial shows as an empty Code entry
            // rather than stopping the refresh.
            GetCode(out code);
            MainInfo info = new MainInfo();
            info.Key = "Code";
            info.Name = Base.Properties.Resources.SerialNumber;
            info.Info = code;
            if (UpgradeInfo.MainInfoIsContains(info))
            {
                UpgradeInfo.MainInfoDic["Code"].Info = info.Info;
            }
            else
            {
                UpgradeInfo.AddMainInfo(info);
            }
            LogClass.WriteLog($"当前的设备编号为{UpgradeInfo.MainInfoDic["Code"].Info}");

            //设备型号
            string type = "";
            // Like GetCode above, a failed type read leaves an empty Type entry rather than ending
            // the method.
            GetDevType(out type);
            LogClass.WriteLog($"当前的设备类型为{type}");
            MainInfo info2 = new MainInfo();
            info2.Key = "Type";
            info2.Name = Base.Properties.Resources.Model;
            info2.Info = type;
            if (UpgradeInfo.MainInfoIsContains(info2))
            {
                UpgradeInfo.MainInfoDic["Type"].Info = info2.Info;
            }
            else
            {
                UpgradeInfo.AddMainInfo(info2);
            }

            UpgradeInfo.ProgressIsIndeterminate = false;
            UpgradeInfo.IsProgress = false;
            if (!bIsConnected)
            {
                this.Close();
            }
            return UpgradeInfo;
        }

        public override UpgradeInfo RefreshCurrentVersion()
        {

            // IsUpgrading stays true for the whole refresh and is reset on both return paths. The
            // file check and LoadUpgradeFile run before the connection check, so package versions
            // are loaded even when the device cannot be reached.
            IsUpgrading = true;

            //检查文件是否最新缓存
            if (isCheckUpgradeFile)
                CheckUpgradeFileFlag = CheckUpgradeFile();

            // Rebuilds lstFiles and the packages' Versions, which the module filter below reads.
            LoadUpgradeFile();

            bool bIsConnected = IsConnected;
            if (!bIsConnected)
            {
                if (!IsOpen)
                {
                    IsUpgrading = false;
                    return UpgradeInfo;
                }
            }

            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;

            // allGetVersion turns false on the first failed read and ends up as
            // UpgradeInfo.CanUpgrade, so a single unreadable module disables upgrading.
            bool allGetVersion = true;
            if (GetVersion(out string version))
            {
                VersionInfo versionInfo = new VersionInfo();
                versionInfo.Key = "MainFirmware";
                versionInfo.Name = Base.Properties.Resources.FirmwareVersion;
                versionInfo.CurrentVersion = version.Split(' ')[0] + (version.Split(' ').Length > 1 ? " V" + version.Split(' ')[1] : null);

                // An existing entry is updated in place; a new entry is added only when the key is
                // missing.
                if (UpgradeInfo.VersionInfoIsContains(versionInfo))
                {
                    UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion = versionInfo.CurrentVersion;
                }
                else
                {
                    UpgradeInfo.AddVersionInfo(versionInfo);
                }
                LogClass.WriteLog($"当前固件程序软件版本为{UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion}");
            }
            else
            {
                allGetVersion = false;
            }

            foreach (var modelItem in ElectricityModuleStruct326.GetAll())
            {
                // A module is read only if it belongs to the current Category and the loaded
                // dpcupdate or ddtupdate package lists its version identifier. SYS passes the
                // package test regardless. With no such package in lstFiles, only SYS can pass,
                // and only if its VestInDevice includes the Category.
                if (modelItem.VestInDevice.Contains(Category) && ((lstFiles.Where(o => o.FileName.EndsWith("dpcupdate")).ToList().Count > 0 && lstFiles.Where(o => o.FileName.EndsWith("dpcupdate")).FirstOrDefault().Versions.ContainsKey(modelItem.FirmwareVersionIdentification)) || (lstFiles.Where(o => o.FileName.EndsWith("ddtupdate")).ToList().Count > 0 && lstFiles.Where(o => o.FileName.EndsWith("ddtupdate")).FirstOrDefault().Versions.ContainsKey(modelItem.FirmwareVersionIdentification)) || modelItem.Key == "SYS"))
                {
                    string ver = string.Empty;
                    string hardver = string.Empty;
                    // This SYS test runs before the device is queried, so without a DPCNKLIB file
                    // no SYS version is read or listed.
                    if (UpgradeSetting.GetUpgradeFile("DPCNKLIB", false) == null)
                    {
                        if (modelItem.Key == "SYS")//如果参数设置里面没有系统包，则系统模块不升级
                            continue;
                    }

                    // GetFirmVersion fills the hardware version only for TMS and ACM. Every other
                    // module passes an empty string to InitHardVersion.
                    if (GetFirmVersion(modelItem, out ver, out hardver))
                    {
                        //仅主机具有，模块无法获取，故需在主机获取后赋值
                        ElectricityModuleStruct326.InitHardVersion(modelItem.Key, hardver, Category);

                        VersionInfo versionInfo = new VersionInfo();
                        // Entries are keyed by FirmwareVersionIdentification, the same key that
                        // RefreshUpdateVersion and the package Versions use.
                        versionInfo.Key = modelItem.FirmwareVersionIdentification;
                        versionInfo.Name = modelItem.Name;
                        versionInfo.CurrentVersion = ver;

                        if (UpgradeInfo.VersionInfoIsContains(versionInfo))
                        {
                            UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].CurrentVersion = versionInfo.CurrentVersion;
                        }
                        else
                        {
                            UpgradeInfo.AddVersionInfo(versionInfo);
                        }
                        LogClass.WriteLog($"当前{modelItem.FirmwareVersionIdentification}软件版本为{UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].CurrentVersion}");
                    }
                    else
                    {
                        // A failed read stops the loop. Modules after it keep whatever
                        // CurrentVersion an earlier refresh stored, or have no entry at all.
                        allGetVersion = false;
                        break;
                    }
                }
            }

            if (!allGetVersion)
                UpgradeInfo.CanUpgrade = false;
            else
                UpgradeInfo.CanUpgrade = true;

            UpgradeInfo.ProgressIsIndeterminate = false;
            UpgradeInfo.IsProgress = false;
            if (!bIsConnected)
            {
                this.Close();
            }
            IsUpgrading = false;
            return UpgradeInfo;
        }

        public override UpgradeInfo RefreshUpdateVersion()
        {
            // Fills UpgradeVersion for each entry from the main package's Versions; the
            // NotNeedUpgrade text marks entries to skip. Nothing changes unless the last file
            // check passed, as recorded in CheckUpgradeFileFlag. The system entry is handled last,
            // from the DPCNKLIB file.
            IsUpgrading = true;
            bool bIsConnected = IsConnected;
            if (!bIsConnected)
            {
                if (!IsOpen)
                {
                    IsUpgrading = false;
                    return UpgradeInfo;
                }
            }
            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;

            if (CheckUpgradeFileFlag)
            {
                UpgradeFile mainUpgradeFile = UpgradeSetting.GetMainUpgradeFile();
                if (mainUpgradeFile != null)
                {
                    // IsMatchVersion is set by LoadUpgradeFile from the package's Update.ini. Even
                    // in this branch, the SYS entry is still filled by the DPCNKLIB step further
                    // down.
                    if (!IsMatchVersion)
                    {
                        //当不满足升级条件的时候，全部不升级
                        foreach (var item in UpgradeInfo.VersionInfoDic)
                        {
                            item.Value.UpgradeVersion = Base.Properties.Resources.NotNeedUpgrade;
                        }
                    }
                    else
                    {
                        //将主机版本信息加入
                        if (UpgradeInfo.VersionInfoIsContains("MainFirmware"))
                        {
                            var mainFirmProperty = mainUpgradeFile.Versions.Where(v => v.Key.Contains("MainFirmware")).Select(v => v.Value)?.FirstOrDefault();
                            if (!string.IsNullOrEmpty(mainFirmProperty))
                            {
                                UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion = mainFirmProperty;
                            }
                            else
                            {
                                UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion = Base.Properties.Resources.NotNeedUpgrade;
                            }
                        }

                        //将模块、板卡信息加入
                        foreach (var modelItem in ElectricityModuleStruct326.GetAll())
                        {
                            if (UpgradeInfo.VersionInfoIsContains(modelItem.FirmwareVersionIdentification))
                            {
                                // SYS is skipped because its planned version comes from the system
                                // package, not from the main package.
                                if (modelItem.Key == "SYS")
                                    continue;

                                // Keys are matched with Contains, so the first key that includes
                                // the identifier supplies the value.
                                var VerProperty = mainUpgradeFile.Versions.Where(v => v.Key.Contains(modelItem.FirmwareVersionIdentification)).Select(v => v.Value)?.FirstOrDefault();
                                if (!string.IsNullOrEmpty(VerProperty))
                                {
                                    //如果当前软件的版本号不为空，且也不是不升级的状态，则需对比升级包版本比当前大才可以升级
                                    if (!string.IsNullOrEmpty(UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].CurrentVersion) && UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].CurrentVersion != Base.Properties.Resources.NotNeedUpgrade)
                                    {
                                        try
                                        {
                                            // Both texts are parsed with
                                            // iAnalyzer.CSTVersionToiVersion and compared as
                                            // versions, not as strings. In this branch
                                            // IsMatchVersion is always true, so a module gets the
                                            // package version only when that version is strictly
                                            // greater; an equal or lower one gives NotNeedUpgrade.
                                            iVersion newVer = iAnalyzer.CSTVersionToiVersion(VerProperty);
                                            iVersion oldVer = iAnalyzer.CSTVersionToiVersion(UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].CurrentVersion);
                                            if (IsMatchVersion)
                                            {
                                                //升级包版本比当前版本高，进行升级。
                                                if (newVer > oldVer)
                                                    UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].UpgradeVersion = VerProperty;
                                                else
                                                    UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].UpgradeVersion = Base.Properties.Resources.NotNeedUpgrade;
                                            }
                                            else
                                            {
                                                //升级包版本比当前版本不相等，进行升级。
                                                if (newVer != oldVer)
                                                    UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].UpgradeVersion = VerProperty;
                                                else
                                                    UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].UpgradeVersion = Base.Properties.Resources.NotNeedUpgrade;
                                            }
                                        }
                                        catch
                                        {
                                            // A version text that cannot be parsed is treated as
                                            // not needing an upgrade rather than failing the
                                            // refresh.
                                            UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].UpgradeVersion = Base.Properties.Resources.NotNeedUpgrade;
                                        }
                                    }
                                    else
                                    {
                                        // With an empty current version, the package version is
                                        // planned without any comparison.
                                        UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].UpgradeVersion = VerProperty;
                                    }
                                    LogClass.WriteLog($"当前{modelItem.FirmwareVersionIdentification}软件将升级的版本为{UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].UpgradeVersion}".ToString());
                                }
                                else
                                {
                                    // A module the package lists no version for is marked
                                    // NotNeedUpgrade.
                                    UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].UpgradeVersion = Base.Properties.Resources.NotNeedUpgrade;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With no main file at all, every entry is marked NotNeedUpgrade before the
                    // system step below runs.
                    foreach (var item in UpgradeInfo.VersionInfoDic)
                    {
                        item.Value.UpgradeVersion = Base.Properties.Resources.NotNeedUpgrade;
                    }
                }

                UpgradeFile upgradeFile = UpgradeSetting.GetUpgradeFile("DPCNKLIB", false);
                if (upgradeFile != null)
                {
                    // Assumes the module list contains a SYS item. Its planned version is the
                    // system package's entry, which is null when that package recorded none.
                    var modelItem = ElectricityModuleStruct326.GetAll().Where(o => o.Key == "SYS").FirstOrDefault();
                    if (UpgradeInfo.VersionInfoDic.ContainsKey(modelItem.FirmwareVersionIdentification))
                    {
                        UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].UpgradeVersion = upgradeFile.Versions.Where(v => v.Key.Contains(modelItem.FirmwareVersionIdentification)).Select(v => v.Value).FirstOrDefault();
                        LogClass.WriteLog($"当前{modelItem.FirmwareVersionIdentification}软件将升级的版本为{UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].UpgradeVersion}".ToString());
                    }
                }
            }

            UpgradeInfo.ProgressIsIndeterminate = false;
            UpgradeInfo.IsProgress = false;
            if (!bIsConnected)
            {
                this.Close();
            }
            IsUpgrading = false;
            return UpgradeInfo;
        }

        public override UpgradeInfo InitializationMainInformation()
        {
            // Writes the Code and Type entries of UpgradeInfo back to the device, each only if
            // present. The results of SetCode and SetDevType are not checked.
            bool bIsConnected = IsConnected;
            if (!bIsConnected)
            {
                if (!IsOpen)
                {
                    return UpgradeInfo;
                }
            }
            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;

            //初始化设备编号
            if (UpgradeInfo.MainInfoIsContains("Code"))
            {
                SetCode(UpgradeInfo.MainInfoDic["Code"].Info);
            }
            //初始化设备型号
            if (UpgradeInfo.MainInfoIsContains("Type"))
            {
                SetDevType(UpgradeInfo.MainInfoDic["Type"].Info);
            }
            UpgradeInfo.ProgressIsIndeterminate = false;
            UpgradeInfo.IsProgress = false;
            if (!bIsConnected)
            {
                this.Close();
            }
            return UpgradeInfo;
        }

        private bool IsNeedUpgrade()
        {
            // Decides whether the main phase of Upgrade has to run. Differing main versions settle
            // it at once; otherwise each applicable module's live version is read and checked
            // against its planned version. It reads GetMainUpgradeFile() and the MainFirmware
            // entry without null checks, so it depends on Upgrade having found a main file and on
            // an earlier version refresh.
            bool bIsNeedUpgrade = false;
            // Both sides are normalised through CSTVersionToiVersion and then compared as strings.
            // Any difference counts as needing an upgrade, including a package older than the
            // device.
            string newMainVersion = iAnalyzer.CSTVersionToiVersion(UpgradeSetting.GetMainUpgradeFile().Versions.Where(v => v.Key.Contains("MainFirmware")).Select(v => v.Value).FirstOrDefault()).ToString();
            string oldMainVersion = iAnalyzer.CSTVersionToiVersion(UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion).ToString();
            if (newMainVersion != oldMainVersion)
                bIsNeedUpgrade = true;

            if (!bIsNeedUpgrade)
            {
                foreach (var modelItem in ElectricityModuleStruct326.GetAll())
                {
                    if (!UpgradeInfo.VersionInfoDic.ContainsKey(modelItem.FirmwareVersionIdentification))
                        continue;
                    if (modelItem.Key == "SYS")
                        continue;
                    if (modelItem.VestInDevice.Contains(Category))
                    {
                        string ver = string.Empty;
                        string hardver = string.Empty;
                        // The device is queried afresh rather than trusting the stored
                        // CurrentVersion. A failed read leaves that module out of the decision.
                        if (GetFirmVersion(modelItem, out ver, out hardver))
                        {
                            // In matching mode, a module needs upgrading when its planned version
                            // is greater, by number, than the device's version.
                            // Otherwise, any planned version differing from the device's triggers
                            // it. Entries are matched by modelItem.ToString().
                            if (IsMatchVersion)
                            {
                                if (UpgradeInfo.VersionInfoDic.Where(o => o.Key == modelItem.ToString() && o.Value.UpgradeVersion != Base.Properties.Resources.NotNeedUpgrade && iAnalyzer.CSTVersionToiVersion(o.Value.UpgradeVersion) > iAnalyzer.CSTVersionToiVersion(ver)).ToDictionary(o => o.Key, o => o.Value).Count > 0)
                                {
                                    bIsNeedUpgrade = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (UpgradeInfo.VersionInfoDic.Where(o => o.Key == modelItem.ToString() && o.Value.UpgradeVersion == ver).ToDictionary(o => o.Key, o => o.Value).Count == 0)//手动选择了文件
                                {
                                    bIsNeedUpgrade = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return bIsNeedUpgrade;
        }

        private bool IsUpgradeSuccess(string ver)
        {
            bool bIsUpgradeSuccess = true;
            if (UpgradeInfo.VersionInfoDic.ContainsKey("MainFirmware") && UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion != Base.Properties.Resources.NotNeedUpgrade &&
                UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion != ver.Split(' ')[0] + (ver.Split(' ').Length > 1 ? " V" + ver.Split(' ')[1] : null))
            {
                LogClass.WriteLog("IsUpgradeSuccess--------------newMainVersion=" + UpgradeInfo.VersionInfoDic["MainFirmware"].UpgradeVersion + ",ver=" + ver);
                bIsUpgradeSuccess = false;
            }
            else
            {
                UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion = ver.Split(' ')[0] + (ver.Split(' ').Length > 1 ? " V" + ver.Split(' ')[1] : null);
            }
            if (bIsUpgradeSuccess)
            {
                foreach (var modelItem in ElectricityModuleStruct326.GetAll())
                {
                    if (modelItem.VestInDevice.Contains(Category))
                    {
                        if (modelItem.Key == "SYS")
                            continue;

                        string ver1 = string.Empty;
                        string hardver = string.Empty;
                        if (GetFirmVersion(modelItem, out ver1, out hardver))
                        {
                            Dictionary<string, VersionInfo> dic = UpgradeInfo.VersionInfoDic.Where(o => o.Key == modelItem.ToString() && o.Value.UpgradeVersion != Base.Properties.Resources.NotNeedUpgrade).ToDictionary(o => o.Key, o => o.Value);
                            if (IsMatchVersion)
                            {
                                if (dic.Count > 0)
                                {
                                    if (dic.Where(o => string.Compare(o.Value.UpgradeVersion, ver1, true) > 0).ToDictionary(o => o.Key, o => o.Value).Count > 0)
                                    {
                                        LogClass.WriteLog("IsUpgradeSuccess--------------version=" + ver1);
                                        bIsUpgradeSuccess = false;
                                        break;
                                    }
                                    else
                                    {
                                        UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].CurrentVersion = ver1;
                                    }
                                }
                            }
                            else
                            {
                                if (dic.Count > 0)
                                {
                                    if (UpgradeInfo.VersionInfoDic.Where(o => o.Key == modelItem.ToString() && o.Value.UpgradeVersion == ver1).ToDictionary(o => o.Key, o => o.Value).Count == 0)//手动选择了文件
                                    {
                                        LogClass.WriteLog("IsUpgradeSuccess--------------version=" + ver1);
                                        bIsUpgradeSuccess = false;
                                        break;
                                    }
                                    else
                                    {
                                        UpgradeInfo.VersionInfoDic[modelItem.FirmwareVersionIdentification].CurrentVersion = ver1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return bIsUpgradeSuccess;
        }

        private bool IsSysUpgradeSuccess(string ver)
        {
            // Compares the two texts exactly, so the version read from the device has to equal the
            // package's version line character for character. Only on a match is it stored as
            // CurrentVersion. The SYSFirmware entry has to exist, or the lookup throws into the
            // outer catch of Upgrade.
            bool bIsUpgradeSuccess = true;
            var newSysVersion = UpgradeInfo.VersionInfoDic["SYSFirmware"].UpgradeVersion;
            LogClass.WriteLog("当前从系统中获取的系统包版本为ver=" + ver + ",本地获取的软件版本为newSysVersion=" + newSysVersion);
            if (newSysVersion != ver)
            {
                bIsUpgradeSuccess = false;
            }
            else
            {
                UpgradeInfo.VersionInfoDic["SYSFirmware"].CurrentVersion = ver;
            }
            return bIsUpgradeSuccess;
        }


        public override UpgradeInfo Upgrade()
        {
            // Runs the full upgrade and always returns UpgradeInfo with UpgradeResult set. Any
            // failing step returns Fail at once and leaves the later phases undone. A failed
            // pre-check returns before the try block, so the finally cleanup does not run; this
            // branch resets progress, IsUpgrading and any stop request itself.
            if (UpgradeFileCheck() > 0)
            {
                UpgradeInfo.ProgressIsIndeterminate = false;
                UpgradeInfo.IsProgress = false;
                IsUpgrading = false;
                if (RequestStopUpgrade)
                    RequestStopUpgrade = false;
                LogClass.RuningLog("UpgradeFileCheck() <= 0");
                UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                return UpgradeInfo;
            }
            // From here on, the finally block refreshes versions, saves the finished log and
            // closes the connection on every path.
            IsUpgrading = true;
            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;
            UpgradeInfo.UpgradeResult = UpgradeResult.NotYet;
            // The start time is passed to both the in-progress log and the finished log.
            DateTime upgradeBeginTime = DateTime.Now;
            try
            {
                SaveInUpgradingLog(upgradeBeginTime);
                UpgradeInfo.ClearUpgradeMsgs();
                CurrentPosition = string.Empty;
                UpgradeInfo.ProgressBarValueStr = string.Empty;
                UpgradeFile mainUpgradeFile = UpgradeSetting.GetMainUpgradeFile();
                // The library and system packages are optional, and a null file just skips its
                // phase. Only a disabled main or library file aborts the run here; the system
                // file's enable flag is not checked.
                UpgradeFile ddLibUpgradeFile = UpgradeSetting.GetUpgradeFile("DPCDDLib", false);
                UpgradeFile sysLibUpgradeFile = UpgradeSetting.GetUpgradeFile("DPCNKLIB", false);

                if (mainUpgradeFile != null)
                {
                    if (!mainUpgradeFile.IsUpdateEnable)
                    {
                        LogClass.RuningLog("mainUpgradeFile.IsUpdateEnable == false");
                        ShowUpgradeMsg(Base.Properties.Resources.UpgradePackage, Base.Properties.Resources.UpgradeError, 0);
                        UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                        return UpgradeInfo;
                    }
                }
                if (ddLibUpgradeFile != null)
                {
                    if (!ddLibUpgradeFile.IsUpdateEnable)
                    {
                        LogClass.RuningLog("ddLibUpgradeFile.IsUpdateEnable == false");
                        ShowUpgradeMsg(Base.Properties.Resources.UpgradePackage, Base.Properties.Resources.UpgradeError, 0);
                        UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                        return UpgradeInfo;
                    }
                }
                DateTime interBeginTime = DateTime.Now;
                ShowUpgradeMsg(Base.Properties.Resources.BeginUpgrade, interBeginTime.ToString(), 0);
                // The main phase runs only if IsNeedUpgrade finds a difference. Otherwise the run
                // moves on to the system and library phases with the host unchanged.
                if (mainUpgradeFile != null && mainUpgradeFile.IsUpdateEnable)
                {
                    if (IsNeedUpgrade())
                    {
                        string newMainVersion = iAnalyzer.CSTVersionToiVersion(UpgradeSetting.GetMainUpgradeFile().Versions.Where(v => v.Key.Contains("MainFirmware")).Select(v => v.Value).FirstOrDefault()).ToString();
                        string oldMainVersion = iAnalyzer.CSTVersionToiVersion(UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion).ToString();
                        if (oldMainVersion.Trim().StartsWith("DPC-HOST"))
                        {
                            if (string.Compare(oldMainVersion, "DPC-HOST 0.0.0.47") < 0 && string.Compare(newMainVersion, "DPC-HOST 0.0.0.47") > 0)
                                isNeedReUpgrade = true;
                        }
                        // UpdateInit has to return a correct, true reply before any upload. Each
                        // phase repeats it before uploading.
                        if (!UpdateInit())
                        {
                            LogClass.RuningLog("UpdateInit()--升级前初始化失败");
                            UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                            return UpgradeInfo;
                        }

                        int FileSize = 0;
                        // In the two-step case, the bundled reserve package name replaces the main
                        // file name for the size check and for UpdateStart. DownLoadFile reads the
                        // reserve copy from the application folder instead of the cache.
                        string reserveFileName = isNeedReUpgrade ? "DPCv0.0.0.47-20220928.dpcupdate" : null;
                        if (!DownLoadFile(mainUpgradeFile, isNeedReUpgrade, out FileSize, null))
                        {
                            LogClass.RuningLog("DownLoadFile--下载程序文件失败");
                            UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                            return UpgradeInfo;
                        }
                        // The file size the device reports has to equal the number of bytes sent;
                        // see DownloadConfirm.
                        if (!DownloadConfirm(mainUpgradeFile, FileSize, reserveFileName))
                        {
                            LogClass.RuningLog("DownloadConfirm--文件验证失败");
                            UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                            ShowUpgradeMsg(Base.Properties.Resources.UpgradePackage, Base.Properties.Resources.UpgradeUpdateCRCFail, 0);
                            return UpgradeInfo;
                        }
                        ShowUpgradeMsg(Base.Properties.Resources.UpgradePackage, Base.Properties.Resources.UpgradeUpdateCRCSuccess, 0);

                        // With IsMatchVersion the update starts with both confirm flags false;
                        // otherwise both are true. The library phase further down always passes
                        // true.
                        if (IsMatchVersion)
                        {
                            if (!UpdateStart(reserveFileName ?? mainUpgradeFile.FileName, false, false))
                            {
                                LogClass.RuningLog("UpdateStart--开始升级文件失败");
                                ShowUpgradeMsg(Base.Properties.Resources.UpgradePackage, Base.Properties.Resources.UpgradeError, 0);
                                UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                                return UpgradeInfo;
                            }
                        }
                        else
                        {
                            if (!UpdateStart(reserveFileName ?? mainUpgradeFile.FileName, true, true))
                            {
                                LogClass.RuningLog("UpdateStart--开始升级文件失败");
                                ShowUpgradeMsg(Base.Properties.Resources.UpgradePackage, Base.Properties.Resources.UpgradeError, 0);
                                UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                                return UpgradeInfo;
                            }
                        }
                        // DPC.CreateFile before the restart pairs with the IsExistsFile check in
                        // the loop below. After reconnecting, the device reporting that the file
                        // no longer exists is what counts as the main update having finished.
                        DPC.CreateFile();
                        ShowUpgradeMsg(Base.Properties.Resources.UpgradeComplete, Base.Properties.Resources.UpgradeCompleteWait, 0);
                        this.Close();
                        int count = 0;
                        // Each pass calls Open, which first drops any old connection, waits 100 ms
                        // and checks the file. A device still reporting the file is closed and
                        // retried after a 2 s delay. The run fails once the counter passes 300,
                        // which means at least 301 two-second delays, over ten minutes, plus
                        // connection time.
                        while (true)
                        {
                            if (Open())
                            {
                                Task.Delay(100).Wait();
                                if (DPC.IsExistsFile().Result == false)
                                {
                                    // After the main package is in, later RefreshCurrentVersion
                                    // calls stop re-running CheckUpgradeFile, and the method waits
                                    // a further minute before the next phase.
                                    isCheckUpgradeFile = false;
                                    Thread.Sleep(60000);
                                    LogClass.WriteLog("更新成功");
                                    break;
                                }
                                else
                                {
                                    this.Close();
                                }
                            }
                            Task.Delay(2000).Wait();
                            if (count > 300)
                            {
                                UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                                return UpgradeInfo;
                            }
                            count++;
                        }
                    }
                }
                // The system phase runs whenever a DPCNKLIB file is configured, even if the main
                // phase was skipped. It waits 30 s and re-reads the host version; failing that
                // read fails the whole run.
                if (sysLibUpgradeFile != null)
                {
                    Thread.Sleep(30 * 1000);
                    if (GetVersion(out string ver))
                    {
                        // The host name is matched ignoring case and its version compared by number. If neither
                        // comparison holds, the system package is skipped and the run is not marked failed.
                        if ((ver.StartsWith("DPC-HOST", StringComparison.OrdinalIgnoreCase) && iAnalyzer.CSTVersionToiVersion(ver) >= iAnalyzer.CSTVersionToiVersion("DPC-HOST 0.0.0.40")) || (ver.StartsWith("DDT-HOST", StringComparison.OrdinalIgnoreCase) && iAnalyzer.CSTVersionToiVersion(ver) >= iAnalyzer.CSTVersionToiVersion("DDT-HOST 0.0.0.30")))
                        {
                            if (!UpdateInit())
                            {
                                LogClass.RuningLog("sysLibUpgradeFile-UpdateInit--升级前初始化失败");
                                UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                                return UpgradeInfo;
                            }

                            int FileSize = 0;
                            ZipHelper zipHelper = new ZipHelper();
                            // Extraction goes into a new sysUpdatePack folder, named with a GUID,
                            // next to the cached package. After extraction the variable holds the
                            // path of the first .bin file found. DownLoadFile, DownloadConfirm and
                            // UpdateStartSystem all take their file name from it.
                            string extractFolderName = Path.GetDirectoryName(sysLibUpgradeFile.CachePath) + "\\sysUpdatePack" + System.Guid.NewGuid().ToString();
                            string extractRoot = extractFolderName;
                            bool bRet = zipHelper.Extract(sysLibUpgradeFile.CachePath, "<zip-password>", extractFolderName);
                            if (bRet)
                            {
                                string[] fileArray = Directory.GetFiles(extractFolderName, "*.bin");
                                if (fileArray.Length > 0)
                                    extractFolderName = fileArray[0];
                            }

                            // If extraction failed or found no .bin, the variable still names the
                            // folder, and DownLoadFile fails its File.Exists check on it.
                            if (!DownLoadFile(sysLibUpgradeFile, false, out FileSize, extractFolderName))
                            {
                                LogClass.RuningLog("sysLibUpgradeFile-DownLoadFile--下载文件失败");
                                // extractRoot restores the folder path for cleanup, because by now
                                // the variable may name the .bin file.
                                extractFolderName = extractRoot;
                                if (Directory.Exists(extractFolderName))
                                {
                                    try
                                    {
                                        Directory.Delete(extractFolderName, true);
                                    }
                                    catch (Exception exception)
                                    {
                                        LogClass.RuningLog(exception.Message);
                                    }
                                }
                                UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                                return UpgradeInfo;
                            }
                            if (!DownloadConfirm(sysLibUpgradeFile, FileSize, extractFolderName))
                            {
                                LogClass.RuningLog("sysLibUpgradeFile-DownloadConfirm--文件验证失败");
                                // Cutting at the last backslash turns the .bin path back into its
                                // folder so that the folder can be deleted.
                                extractFolderName = extractFolderName.Substring(0, extractFolderName.LastIndexOf("\\"));
                                if (Directory.Exists(extractFolderName))
                                {
                                    try
                                    {
                                        Directory.Delete(extractFolderName, true);
                                    }
                                    catch (Exception exception)
                                    {
                                        LogClass.RuningLog(exception.Message);
                                    }
                                }
                                UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                                ShowUpgradeMsg(Base.Properties.Resources.UpgradePackage, Base.Properties.Resources.UpgradeUpdateCRCFail, 0);
                                return UpgradeInfo;
                            }
                            ShowUpgradeMsg(Base.Properties.Resources.UpgradePackage, Base.Properties.Resources.UpgradeUpdateCRCSuccess, 0);

                            // UpdateStartSystem receives only the .bin file name, the same name
                            // the chunks were uploaded under.
                            if (!UpdateStartSystem(extractFolderName.Substring(extractFolderName.LastIndexOf("\\") + 1)))
                            {
                                LogClass.RuningLog("sysLibUpgradeFile-UpdateStartSystem--开始执行升级失败");
                                ShowUpgradeMsg(Base.Properties.Resources.UpgradePackage, Base.Properties.Resources.UpgradeError, 0);
                                UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                                return UpgradeInfo;
                            }

                            ShowUpgradeMsg(Base.Properties.Resources.UpgradeComplete, Base.Properties.Resources.UpgradeCompleteWait, 0);

                            // The phase uses fixed waits: 20 s after starting, then the connection
                            // is closed and the extraction folder removed, then another 30 s
                            // before polling begins.
                            Task.Delay(20 * 1000).Wait();
                            this.Close();

                            extractFolderName = extractFolderName.Substring(0, extractFolderName.LastIndexOf("\\"));
                            if (Directory.Exists(extractFolderName))
                            {
                                try
                                {
                                    Directory.Delete(extractFolderName, true);
                                }
                                catch (Exception exception)
                                {
                                    LogClass.RuningLog(exception.Message);
                                }
                            }

                            Task.Delay(30 * 1000).Wait();

                            // Each pass opens the device, pauses 1 s and reads the SYS version;
                            // success needs that read to match the planned SYS version exactly. A
                            // failed read closes the connection, while a mismatched one is left
                            // for the next Open to drop. The run fails once the counter passes
                            // 280, after at least 281 one-second delays.
                            int count = 0;
                            while (true)
                            {
                                if (Open())
                                {
                                    Task.Delay(1000).Wait();
                                    if (GetVersion_SYS(out string ver1))
                                    {
                                        if (IsSysUpgradeSuccess(ver1))
                                        {
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        this.Close();
                                    }
                                }
                                Task.Delay(1000).Wait();
                                if (count > 280)
                                {
                                    UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                                    return UpgradeInfo;
                                }
                                count++;
                            }
                        }
                    }
                    else
                    {
                        LogClass.RuningLog("系统升级失败,原因为无法获取版本信息");
                        UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                        return UpgradeInfo;
                    }
                }
                // The library phase runs only for an enabled DPCDDLib file. It uploads the cached
                // file as it is, starts it with both confirm flags true, then waits 20 s, closes,
                // waits 30 s and polls for a host version.
                if (ddLibUpgradeFile != null && ddLibUpgradeFile.IsUpdateEnable)
                {
                    if (!UpdateInit())
                    {
                        LogClass.RuningLog("ddLibUpgradeFile-UpdateInit--升级前初始化");
                        UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                        return UpgradeInfo;
                    }
                    int FileSize = 0;
                    if (!DownLoadFile(ddLibUpgradeFile, false, out FileSize, null))
                    {
                        LogClass.RuningLog("ddLibUpgradeFile-DownLoadFile--下载文件失败");
                        UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                        return UpgradeInfo;
                    }
                    if (!DownloadConfirm(ddLibUpgradeFile, FileSize, null))
                    {
                        LogClass.RuningLog("ddLibUpgradeFile-DownloadConfirm--文件验证失败");
                        UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                        ShowUpgradeMsg(Base.Properties.Resources.UpgradePackage, Base.Properties.Resources.UpgradeUpdateCRCFail, 0);
                        return UpgradeInfo;
                    }
                    ShowUpgradeMsg(Base.Properties.Resources.UpgradePackage, Base.Properties.Resources.UpgradeUpdateCRCSuccess, 0);

                    if (!UpdateStart(ddLibUpgradeFile.FileName, true, true))
                    {
                        LogClass.RuningLog("ddLibUpgradeFile-UpdateStart--开始执行升级失败");
                        ShowUpgradeMsg(Base.Properties.Resources.UpgradePackage, Base.Properties.Resources.UpgradeError, 0);
                        UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                        return UpgradeInfo;
                    }
                    ShowUpgradeMsg(Base.Properties.Resources.UpgradeComplete, Base.Properties.Resources.UpgradeCompleteWait, 0);
                    Task.Delay(20 * 1000).Wait();
                    this.Close();
                    Task.Delay(30 * 1000).Wait();
                    // Any successful host version read ends this wait. After 501 passes the run
                    // fails.
                    int count = 0;
                    while (true)
                    {
                        if (Open())
                        {
                            Task.Delay(1000).Wait();
                            if (GetVersion(out string ver))
                            {
                                break;
                            }
                            else
                            {
                                this.Close();
                            }
                        }
                        Task.Delay(2000).Wait();
                        if (count > 500)
                        {
                            UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                            return UpgradeInfo;
                        }
                        count++;
                    }
                }

                // Success is reported only after every phase that started has finished.
                DateTime endTime = DateTime.Now;
                ShowUpgradeMsg(Base.Properties.Resources.UpgradeComplete, endTime.ToString(), 0);

                //性能不达标,做在此处特殊处理,将这种类型的情况进行二次升级
                if (isNeedReUpgrade)
                {
                    UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion = "DPC-HOST V0.0.0.47";

                    isNeedReUpgrade = false;
                    return Upgrade();
                }
                else
                {
                    UpgradeInfo.UpgradeResult = UpgradeResult.Success;
                }
                return UpgradeInfo;
            }
            catch (Exception exception)
            {
                // Any exception, including a missing dictionary entry, ends the run as Fail; the
                // finally block still runs.
                LogClass.RuningLog(exception.Message);
                UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                return UpgradeInfo;
            }
            finally
            {
                // Cleanup on every path inside the try. The re-upgrade flag is reset, current
                // versions are refreshed so UpgradeInfo shows what is installed, progress flags
                // are cleared, the finished log is saved and the connection is closed.
                isNeedReUpgrade = false;
                RefreshCurrentVersion();
                UpgradeInfo.ProgressIsIndeterminate = false;
                UpgradeInfo.IsProgress = false;
                SaveUpgradedLog(upgradeBeginTime);
                this.Close();
                IsUpgrading = false;
                if (RequestStopUpgrade)
                    RequestStopUpgrade = false;
            }
        }

        public override void LoadUpgradeFile()
        {
            // Loads every configured upgrade file except .nkupdate ones into lstFiles. Each cached
            // file not yet analyzed is read or unpacked and has its versions recorded, and
            // IsAnalyzed then keeps it from being processed again. The main package is unzipped to
            // read Update.ini, the host executable's version and the module .bin versions. After
            // the parallel pass, the DPCNKLIB system package is unpacked only if this call
            // analyzed at least one file. Exceptions that escape end the method silently.
            try
            {
                bool flag = false;
                // lstFiles is rebuilt from scratch on each call, so it also includes files
                // analyzed by earlier calls.
                lstFiles.Clear();
                if (UpgradeSetting.UpgradeFiles != null && UpgradeSetting.UpgradeFiles.Count > 0)
                {
                    // Files are handled on parallel workers. lstFiles is guarded by its own lock
                    // and each file's work by its FileLock. flag is written without a lock, but it
                    // is only ever set to true.
                    UpgradeSetting.UpgradeFiles.AsParallel().ForAll(upgrade =>
                    {
                        if (!upgrade.FileName.EndsWith(".nkupdate"))
                        {
                            UpgradeFile mainFile = upgrade.GetFile();
                            if(mainFile != null)
                            {
                                lock (lstFiles)
                                {
                                    lstFiles.Add(mainFile);
                                }
                                lock (mainFile.FileLock)
                                {
                                    if (mainFile.IsCached)
                                    {
                                        // Analysis runs only for cached files that are not yet
                                        // analyzed. flag records that something new was analyzed,
                                        // and it gates the system package step after the pass.
                                        if (!mainFile.IsAnalyzed)
                                        {
                                            flag = true;
                                            if (mainFile.IsMain && mainFile.IsUpdateEnable)
                                            {
                                                if (File.Exists(mainFile.CachePath))
                                                {
                                                    // The whole package is kept in FileContent and also
                                                    // unzipped into a new dpcUpdatePack folder, named
                                                    // with a GUID, beside the cache file. That folder is
                                                    // deleted when the work is done.
                                                    mainFile.FileContent = File.ReadAllBytes(mainFile.CachePath);
                                                    ZipHelper zipHelper = new ZipHelper();
                                                    string extractFolderName = Path.GetDirectoryName(mainFile.CachePath) + "\\dpcUpdatePack" + System.Guid.NewGuid().ToString();

                                                    if (Directory.Exists(extractFolderName))
                                                    {
                                                        try
                                                        {
                                                            Directory.Delete(extractFolderName, true);
                                                        }
                                                        catch (Exception exception)
                                                        {
                                                            LogClass.RuningLog(exception.Message);
                                                        }
                                                    }

                                                    bool bRet = zipHelper.Extract(mainFile.CachePath, "<zip-password>", extractFolderName);
                                                    // If extraction fails, nothing is read from the
                                                    // package, but the file is still marked analyzed
                                                    // below.
                                                    if (bRet)
                                                    {
                                                        try
                                                        {
                                                            //解压出来可能存在多个ini的,需要全部读取
                                                            string[] files = Directory.GetFiles(string.Format("{0}", extractFolderName), "*.ini");
                                                            // Only a file whose path contains Update.ini is
                                                            // read. Its capitalised True and False are lowered
                                                            // before JsonConvert turns it into Updateini. Either
                                                            // MatchFirmware or MatchHardware being true sets
                                                            // IsMatchVersion. If the file is absent,
                                                            // IsMatchVersion keeps its previous value; a read or
                                                            // parse error sets it to false.
                                                            if (files != null && files.Length > 0)
                                                            {
                                                                string iniFile = files.Where(f => f.Contains("Update.ini")).FirstOrDefault();
                                                                if (!string.IsNullOrEmpty(iniFile))
                                                                {
                                                                    FileInfo fileInfo = null;
                                                                    try
                                                                    {
                                                                        fileInfo = new FileInfo(iniFile);
                                                                    }
                                                                    catch
                                                                    {

                                                                    }
                                                                    if (fileInfo != null && fileInfo.Exists)
                                                                    {
                                                                        string result = File.ReadAllText(iniFile);
                                                                        result = result.Replace("True", "true");
                                                                        result = result.Replace("False", "false");
                                                                        Updateini updateini = JsonConvert.DeserializeObject<Updateini>(result);

                                                                        if (updateini.MatchFirmware || updateini.MatchHardware)
                                                                        {
                                                                            IsMatchVersion = true;
                                                                        }
                                                                        else
                                                                        {
                                                                            IsMatchVersion = false;
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        catch (Exception)
                                                        {
                                                            IsMatchVersion = false;
                                                        }

                                                        try
                                                        {

                                                            // The main version comes from the ProductVersion of
                                                            // the host executable in the Application folder:
                                                            // DPC.exe for ConST326, DDT.exe otherwise. It is
                                                            // formatted as DPC-HOST V or DDT-HOST V plus that
                                                            // version, the same shape RefreshCurrentVersion
                                                            // gives the device's reply. Any error here is
                                                            // swallowed and no MainFirmware version is added.
                                                            string[] files = Directory.GetFiles(Path.Combine(extractFolderName, "Application"), "*.exe");
                                                            if (files.Length > 0)
                                                            {
                                                                string ver = string.Empty;
                                                                if (Category == ConST326Category.ConST326)
                                                                {
                                                                    ver = files.Where(f => f.Contains("DPC.exe")).FirstOrDefault();
                                                                    if (!string.IsNullOrEmpty(ver))
                                                                    {
                                                                        FileInfo fileInfo = null;
                                                                        try
                                                                        {
                                                                            fileInfo = new FileInfo(ver);
                                                                        }
                                                                        catch
                                                                        {

                                                                        }
                                                                        if (fileInfo != null && fileInfo.Exists)
                                                                        {
                                                                            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(ver);
                                                                            //0.0.0.40 V0.0.0.40
                                                                            string firmVer = string.Format("DPC-HOST V{0}", fileVersionInfo.ProductVersion);
                                                                            mainFile.AddVersion("MainFirmware", firmVer);
                                                                        }
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    ver = files.Where(f => f.Contains("DDT.exe")).FirstOrDefault();
                                                                    if (!string.IsNullOrEmpty(ver))
                                                                    {
                                                                        FileInfo fileInfo = null;
                                                                        try
                                                                        {
                                                                            fileInfo = new FileInfo(ver);
                                                                        }
                                                                        catch
                                                                        {

                                                                        }
                                                                        if (fileInfo != null && fileInfo.Exists)
                                                                        {
                                                                            FileVersionInfo fileVersionInfo = FileVersionInfo.GetVersionInfo(ver);
                                                                            //0.0.0.40 V0.0.0.40
                                                                            string firmVer = string.Format("DDT-HOST V{0}", fileVersionInfo.ProductVersion);
                                                                            mainFile.AddVersion("MainFirmware", firmVer);
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        catch
                                                        {

                                                        }
                                                        try
                                                        {
                                                            // Module versions are read from the extracted .bin
                                                            // files. A failure is logged, and the file still
                                                            // counts as analyzed.
                                                            ResolveUpgradePackage(extractFolderName, mainFile);
                                                        }
                                                        catch (Exception exception)
                                                        {
                                                            LogClass.RuningLog(exception.Message);
                                                        }
                                                        // The extraction folder is removed whether or not
                                                        // reading succeeded; a delete error is only logged.
                                                        if (Directory.Exists(extractFolderName))
                                                        {
                                                            try
                                                            {
                                                                Directory.Delete(extractFolderName, true);
                                                            }
                                                            catch (Exception exception)
                                                            {
                                                                LogClass.RuningLog(exception.Message);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else if (mainFile.FileKey.Contains("Language") && mainFile.IsUpdateEnable)
                                            {
                                                // Language packs are unzipped with an empty password
                                                // into a folder named after the cached file without
                                                // its extension. Any earlier extraction there is
                                                // replaced, and the folder is kept as TempPath.
                                                ZipHelper zipHelper = new ZipHelper();
                                                mainFile.TempPath = Path.Combine(Path.GetDirectoryName(mainFile.CachePath), Path.GetFileNameWithoutExtension(mainFile.CachePath));
                                                if (Directory.Exists(mainFile.TempPath))
                                                    Directory.Delete(mainFile.TempPath, true);
                                                bool bRet = zipHelper.Extract(mainFile.CachePath, String.Empty, mainFile.TempPath);
                                            }
                                            else if (mainFile.FileKey.Contains("DPCDDLib") && mainFile.IsUpdateEnable)
                                            {
                                                // The library package's raw bytes are loaded only if
                                                // the cache file exists; it is not unpacked.
                                                if (File.Exists(mainFile.CachePath))
                                                {
                                                    mainFile.FileContent = File.ReadAllBytes(mainFile.CachePath);
                                                }
                                            }
                                            else
                                            {
                                                // Every other file is read whole into FileContent,
                                                // including a main, language or library file whose
                                                // update is disabled.
                                                mainFile.FileContent = File.ReadAllBytes(mainFile.CachePath);
                                            }
                                            // A file is marked analyzed even if extraction or
                                            // parsing failed above, so a later call does not try
                                            // it again.
                                            mainFile.IsAnalyzed = true;
                                        }
                                    }
                                }
                            }
                        }
                    });

                    // The system package is looked up separately with true as the second argument,
                    // unlike the other lookups. It is processed only when it is cached and this
                    // call analyzed something new, and flag is reset afterwards.
                    UpgradeFile upgradeSystem = UpgradeSetting.GetUpgradeFile("DPCNKLIB", true);
                    if (upgradeSystem != null)
                    {
                        lock (upgradeSystem.FileLock)
                        {
                            if (upgradeSystem.IsCached)
                            {
                                if (flag)
                                {
                                    if (File.Exists(upgradeSystem.CachePath))
                                    {
                                        ZipHelper zipHelper = new ZipHelper();
                                        string extractFolderName = Path.GetDirectoryName(upgradeSystem.CachePath) + "\\sysUpdatePack" + System.Guid.NewGuid().ToString();
                                        bool bRet = zipHelper.Extract(upgradeSystem.CachePath, "<zip-password>", extractFolderName);
                                        if (bRet)
                                        {
                                            // The first .bin becomes FileContent. The trimmed
                                            // first line of the first .txt becomes the SYS
                                            // version, which RefreshUpdateVersion plans and
                                            // IsSysUpgradeSuccess expects back from the device.
                                            string[] fileArray = Directory.GetFiles(extractFolderName, "*.bin");
                                            if (fileArray.Length > 0)
                                                upgradeSystem.FileContent = File.ReadAllBytes(fileArray[0]);

                                            //解析txt文件用来获取版本
                                            string[] fileArrayTxt = Directory.GetFiles(extractFolderName, "*.txt");
                                            if (fileArrayTxt.Length > 0)
                                            {
                                                using (FileStream fs = new FileStream(fileArrayTxt[0], FileMode.Open, FileAccess.Read))
                                                {
                                                    using (StreamReader sr = new StreamReader(fs))
                                                    {
                                                        var ver = sr.ReadLine().Trim();
                                                        var modelItem = ElectricityModuleStruct326.GetAll().Where(o => o.Key == "SYS").FirstOrDefault();
                                                        upgradeSystem.AddVersion(modelItem.FirmwareVersionIdentification, ver);
                                                    }
                                                }
                                            }
                                        }

                                        // As with the main package, the temporary folder is
                                        // removed and a failed delete is only logged.
                                        if (Directory.Exists(extractFolderName))
                                        {
                                            try
                                            {
                                                Directory.Delete(extractFolderName, true);
                                            }
                                            catch (Exception exception)
                                            {
                                                LogClass.RuningLog(exception.Message);
                                            }
                                        }
                                    }
                                    flag = false;
                                }
                            }
                        }
                    }
                    return;
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// 解析升级包中的信息
        /// </summary>
        /// <param name="extractFolderName"></param>
        private void ResolveUpgradePackage(string extractFolderName, UpgradeFile upgradeFile)
        {
            // Reads module versions out of the extracted main package. Each module has a subfolder
            // named by its Key, and every .bin in it whose name contains the Key is scanned as
            // text. ACM and TMS versions are found with a regular expression; the other modules
            // are scanned from occurrences of their FirmwareVersionFile marker. Results go into
            // upgradeFile.Versions under FirmwareVersionIdentification.
            List<ElectricityModuleStruct326> modelList = ElectricityModuleStruct326.GetAll();
            foreach (var modelItem in modelList)
            {
                // SYS is always skipped, because its version comes from the system package.
                if (modelItem.Key == "SYS")
                    continue;

                // For ConST602 only DTM is read; for ConST326 every module except DTM is read.
                if (Category == ConST326Category.ConST602)
                {
                    if (modelItem != ElectricityModuleStruct326.DTM)
                        continue;
                }
                if (Category == ConST326Category.ConST326)
                {
                    if (modelItem == ElectricityModuleStruct326.DTM)
                        continue;
                }

                // A missing module folder makes Directory.GetFiles throw, which stops the scan.
                // LoadUpgradeFile logs the error, and modules read before it keep their versions.
                string[] files = Directory.GetFiles(Path.Combine(extractFolderName, modelItem.Key), "*.bin");
                foreach (string file in files)
                {
                    var relafileName = Path.GetFileName(file);
                    if (relafileName.Contains(modelItem.Key))
                    {
                        //  EMV0.0.0.21-20211109  ESV0.0.0.17-20210215  TMSV0.0.0.08-20210827-Quintic
                        if ((modelItem == ElectricityModuleStruct326.ACM || modelItem == ElectricityModuleStruct326.TMS))
                        {
                            //如果是表内模块 则需要从详细内容中查找到其版本
                            string result = File.ReadAllText(file);
                            string firmVer = string.Empty;
                            // The TMS version appears in the file under the text TMS-EX, so that
                            // is the pattern key; ACM uses its own Key.
                            var modelFileKey = modelItem.Key == "TMS" ? "TMS-EX" : modelItem.Key;
                            string rStr = string.Format(@"({0} V\d+.\d+.\d+.\d+)", modelFileKey);
                            Regex reg = new Regex(rStr);
                            foreach (Match ma in reg.Matches(result))
                            {
                                //取得匹配项列表
                                GroupCollection gc = ma.Groups;
                                for (int i = 1; i < gc.Count; i++)
                                {
                                    if (gc[i].Value.ToString() != null && gc[i].Value.ToString().Length > 0)
                                        firmVer = gc[i].Value.ToString();
                                }
                            }

                            // When several .bin files carry the module, the highest version is
                            // kept: a new value replaces the stored one only if it parses as
                            // greater than or equal to it.
                            if (upgradeFile.Versions.ContainsKey(modelItem.FirmwareVersionIdentification))
                            {
                                iVersion newVer = iAnalyzer.CSTVersionToiVersion(firmVer);
                                iVersion oldVer = iAnalyzer.CSTVersionToiVersion(upgradeFile.Versions[modelItem.FirmwareVersionIdentification]);
                                if (newVer >= oldVer)
                                {
                                    upgradeFile.AddVersion(modelItem.FirmwareVersionIdentification, firmVer);
                                }
                            }
                            else
                            {
                                upgradeFile.AddVersion(modelItem.FirmwareVersionIdentification, firmVer);
                            }
                        }
                        else
                        {
                            //0~9,-,V,.
                            int dataLen = 0;
                            // The other modules use a two-step scan. Each scan starts two
                            // characters past the end of an occurrence of typeKey and walks
                            // forward over allowed characters; the first other character ends the
                            // match.
                            string result = File.ReadAllText(file);
                            string filter = null;

                            //数组type 包含
                            //模块内板卡名称文件名  模块/板卡名字  外壳名字
                            string typeKey = modelItem.FirmwareVersionFile;

                            // First pass: from the last occurrence of typeKey, the scan walks over
                            // digits, dots, '-', 'E' and 'X' to find where that tagged version
                            // text ends.
                            int startIndex = result.LastIndexOf(typeKey);
                            for (int i = (startIndex + typeKey.Length + 2); i < result.Length; i++)
                            {
                                filter = result.Substring(i, 1);
                                if (filter == "-" || filter == "E" || filter == "X" || filter == "0" || filter == "1" || filter == "2" || filter == "3" || filter == "4" || filter == "5" || filter == "6" || filter == "7" || filter == "8" || filter == "9" || filter == ".")
                                {
                                    continue;
                                }
                                else
                                {
                                    dataLen = i - startIndex;
                                    break;
                                }
                            }

                            //ESV0.0.0.17-202102151854
                            string exStr = result.Substring(startIndex, dataLen);
                            // The second pass searches only the text before that last occurrence.
                            result = result.Substring(0, startIndex);

                            startIndex = result.LastIndexOf(typeKey);
                            for (int i = (startIndex + typeKey.Length + 2); i < result.Length; i++)
                            {
                                filter = result.Substring(i, 1);
                                if (filter == "0" || filter == "1" || filter == "2" || filter == "3" || filter == "4" || filter == "5" || filter == "6" || filter == "7" || filter == "8" || filter == "9" || filter == ".")
                                {
                                    continue;
                                }
                                else
                                {
                                    dataLen = i - startIndex;
                                    break;
                                }
                            }

                            string ver2 = result.Substring(startIndex, dataLen);
                            // Unlike ACM and TMS, no newer-or-equal check is made before
                            // AddVersion here.
                            upgradeFile.AddVersion(modelItem.FirmwareVersionIdentification, ver2);
                        }
                    }
                }
            }
        }

        public bool UpdateInit()
        {
            // Both the reply flag and its boolean payload have to be true. A correct reply
            // carrying false still fails the phase.
            iResponse<bool> res = DPC.UpdateInit();

            return res.IsCorrect && res.Result;
        }

        public bool DownloadFile(string fileName, string fileString, string crc)
        {
            // Sent as a raw text command rather than through a DPC2Base method. The file name,
            // Base64 chunk and CRC are joined with commas and the line ends with CR LF. Success is
            // any reply containing the character 1; an empty reply after the timeout counts as
            // failure.
            string cmd = "3721UPDATE:UPDate:DATa:DOWNload " + fileName + "," + fileString + "," + crc + "\r\n";
            string ret = SelfOnExecute(cmd);

            return ret.Contains("1");
        }

        private string SelfOnExecute(string cmd)
        {
            string ret = String.Empty;

            // Both buffers are cleared first, so a stale reply to an earlier command is not taken
            // as this command's answer.
            DPC.CommInstance.ClearInBuffer();
            DPC.CommInstance.ClearOutBuffer();
            DPC.CommInstance.Write(UTF8Encoding.ASCII.GetBytes(cmd));
            byte[] data = null;
            // Polls every 10 ms for up to about 2000 ms of TickCount time. The first batch of
            // available bytes is taken as the whole reply; if nothing arrives, the result is an
            // empty string.
            int tickCount = System.Environment.TickCount;
            while (true)
            {
                System.Threading.Thread.Sleep(10);
                if (DPC.CommInstance.Available > 0)
                {
                    DPC.CommInstance.Read(out data);
                    break;
                }
                if (System.Environment.TickCount - tickCount > 2000)
                {
                    break;
                }
            }
            if (data != null)
                ret = System.Text.UTF8Encoding.UTF8.GetString(data);
            return ret;
        }

        public bool UpdateInfo(string fileName, out int length)
        {
            // Asks the device how many bytes it holds for fileName. DownLoadFile uses the count to
            // resume after a failed chunk, and DownloadConfirm uses it to check the final size.
            // length stays 0 when the reply is incorrect.
            length = 0;
            iResponse<int> res = DPC.UpdateInfo(fileName);
            if (res.IsCorrect)
            {
                length = res.Result;
            }

            return res.IsCorrect;
        }

        public bool UpdateStart(string fileName, bool isConfirmVersion, bool isConfirmResult)
        {
            // The two flags are passed through unchanged; Upgrade chooses them from IsMatchVersion
            // for the main package and uses true for the library.
            iResponse res = DPC.UpdateStart(fileName, isConfirmVersion, isConfirmResult);

            return res.IsCorrect;
        }

        public bool UpdateStartSystem(string fileName)
        {
            // Starts the system update for a file already uploaded under that name.
            iResponse res = DPC.UpdateStartSystem(fileName);

            return res.IsCorrect;
        }

        private bool DownloadConfirm(UpgradeFile mainUpgradeFile, int FileSize, string extractFolderName = null)
        {
            int FileLength = 0;

            string FileFullName = string.Empty;
            // The name checked on the device is the file part of the override when one is given
            // (the extracted .bin path or the reserve package name), and of CachePath otherwise.
            // This matches the name DownLoadFile uploaded the chunks under.
            FileFullName = Path.GetFileName(!string.IsNullOrEmpty(extractFolderName) && extractFolderName.Length > 0 ? extractFolderName : mainUpgradeFile.CachePath);
            //在调用UpDateStart()方法,回传升级包文件内容结束后,
            //设备会将所传升级包数据进行校验,FileInfo字段为上一条指令传回文件的大小
            //若读取升级文件大小与SendFileSize()函数数值一致则成功
            if (UpdateInfo(FileFullName, out FileLength))
            {
                // Success needs the device's count to equal FileSize exactly; for example, 50000
                // bytes sent must come back as 50000.
                return FileLength == FileSize;
            }
            else
            {
                return false;
            }
        }

        private bool DownLoadFile(UpgradeFile mainUpgradeFile, bool isNeedReupgrade, out int FileSize, string extractFolderName = null)
        {
            // Uploads one file to the device in chunks of 20 KiB, each sent as Base64 with a CRC,
            // and returns the total size through FileSize for DownloadConfirm. The source is the
            // override path when given, otherwise CachePath, or the bundled reserve package when
            // isNeedReupgrade is set. A failed chunk triggers a resume from the byte count the
            // device reports.
            FileSize = 0;
            try
            {
                string fileName = string.Empty;

                // Forward slashes become backslashes because the device-side file name is later
                // taken from after the last backslash.
                string filePath = !string.IsNullOrEmpty(extractFolderName) && extractFolderName.Length > 0 ? extractFolderName.Replace("/", "\\") : mainUpgradeFile.CachePath.Replace("/", "\\");
                fileName = Path.GetFileName(filePath);
                if (string.IsNullOrEmpty(fileName))
                {
                    ShowUpgradeMsg(Base.Properties.Resources.UpgradeFile, Base.Properties.Resources.UpgradeFileGetFailed, 0);
                    this.UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                    return false;
                }

                // The reserve package overrides whatever path was chosen above, including the
                // cached main package.
                if (isNeedReupgrade)
                {
                    filePath = AppDomain.CurrentDomain.BaseDirectory + @"FirmwareProgram\DPC2\OS\Reserve\DPCv0.0.0.47-20220928.dpcupdate";
                    fileName = @"DPCv0.0.0.47-20220928.dpcupdate";
                }

                if (!File.Exists(filePath))
                {
                    ShowUpgradeMsg(Base.Properties.Resources.UpgradeFile, Base.Properties.Resources.UpgradeFileGetFailed, 0);
                    this.UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                    return false;
                }

                ShowUpgradeMsg(Base.Properties.Resources.UpgradeFile, fileName + " " + Base.Properties.Resources.UpgradeFileUpload, 0);
                UpgradeInfo.ProgressIsIndeterminate = false;
                UpgradeInfo.ProgressMaximum = 100.0;
                UpgradeInfo.ProgressMinimum = 0.0;
                UpgradeInfo.ProgressValue = 0.0;

                //以下方法将文件转换为BASE64格式字符串,分包上传,均为协议需要.
                //增加一定机制保证升级文件正确下载
                int i = 0, TotalSize = 20 * 1024, TempSize = 0;
                bool isRetry = false;
                int retryTime = 0;
                using (FileStream sr = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    FileSize = (int)sr.Length;
                    // Chunking example: a 50000-byte file gives finishCount 2 and lastCount 9040,
                    // so allCount is 3. The chunks cover bytes 0-20479, 20480-40959 and
                    // 40960-49999, and progress moves through 33.3, 66.7 and 100.
                    int finishCount = FileSize / TotalSize;
                    int lastCount = FileSize % TotalSize;
                    int allCount = finishCount + 1;
                    while (i < allCount)
                    {
                        // At the last index, the chunk length shrinks to the remainder.
                        if (finishCount == i)
                        {
                            TotalSize = lastCount;
                        }
                        // The device-side name is the part after the last backslash, which is also
                        // the name UpdateInfo is queried with on failure.
                        if (Write(sr, TempSize, TotalSize, filePath.Substring(filePath.LastIndexOf("\\") + 1)))
                        {
                            // A successful chunk advances the offset and resets the
                            // consecutive-failure count, and isRetry lets the index move on below.
                            TempSize += TotalSize;
                            isRetry = true;
                            retryTime = 0;
                        }
                        else
                        {
                            //数据校验失败的时候需要拿到已经写入设备的大小
                            int WriteSize = 0;
                            // After a failed chunk, the device's own byte count decides where to
                            // resume. For example, 40960 bytes reported sets TempSize to 40960 and
                            // i to 2, so the third chunk is sent again. With isRetry false, i does
                            // not advance on this pass. If the count cannot be read, the upload
                            // fails at once.
                            if (UpdateInfo(filePath.Substring(filePath.LastIndexOf("\\") + 1), out WriteSize))
                            {
                                TempSize = WriteSize;
                                TotalSize = 20 * 1024;
                                //当前写入设备的指针定位
                                i = TempSize / TotalSize;
                                isRetry = false;
                            }
                            else
                            {
                                ShowUpgradeMsg(Base.Properties.Resources.UpgradeFileUpload, Base.Properties.Resources.UpgradeFileUploadError, 0);
                                this.UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                                return false;
                            }
                            //重试超过30次则放弃下载
                            retryTime++;
                            // retryTime counts consecutive failures and resets on any successful
                            // chunk. More than 30 in a row gives up, and more than 3 while still
                            // at the first chunk gives up with a different message.
                            if (retryTime > 30)
                            {
                                ShowUpgradeMsg(Base.Properties.Resources.UpgradeFileUpload, Base.Properties.Resources.UpgradeFileUploadError, 0);
                                this.UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                                return false;
                            }
                            if (i == 0 && retryTime > 3)
                            {
                                ShowUpgradeMsg(Base.Properties.Resources.UpgradeFileUpload, Base.Properties.Resources.UpgradeFileUploadFail, 0);
                                this.UpgradeInfo.UpgradeResult = UpgradeResult.Fail;
                                return false;
                            }
                        }
                        if (isRetry)
                            i++;
                        // Progress is the share of chunk indices passed, so a resume can move it
                        // backwards.
                        UpgradeInfo.ProgressValue = (i * 1.0 / allCount) * 100;
                        Thread.Sleep(20);
                    }
                }

                ShowUpgradeMsg(Base.Properties.Resources.UpgradeFile, Base.Properties.Resources.UpgradeFileUploadComplete, 0);
                // The bar goes back to indeterminate for the confirm and start steps that follow.
                UpgradeInfo.ProgressIsIndeterminate = true;
            }
            catch (Exception exception)
            {
                // Any exception, such as an error opening or reading the file, returns false
                // without setting UpgradeResult.
                LogClass.RuningLog(exception.Message);
                return false;
            }
            return true;
        }

        private bool Write(FileStream sr, long offset, int length, string fileName)
        {
            // Reads length bytes at offset into a new buffer, encodes them as Base64 and sends
            // them together with a checksum; the device's reply decides success. The position is
            // set explicitly on every call, so a resume can move back in the stream.
            string str1 = string.Empty;
            byte[] buffer = new byte[length];
            sr.Position = offset;
            sr.Read(buffer, 0, length);
            str1 = Convert.ToBase64String(buffer);
            // The checksum covers the raw bytes, not the Base64 text. It is taken from CRCEntity,
            // cut to a ushort and sent as a decimal string.
            ushort crcSum = (ushort)(new CRCEntity(CRCCoding.加密与非加密模式)).Sum(buffer);
            return DownloadFile(fileName, str1, crcSum.ToString());
        }

        private void ShowUpgradeMsg(string message1, string message2, int type = 0)
        {
            // Each upgrade message goes three places: the log, CurrentPosition as title:text, and
            // the message list in UpgradeInfo.
            LogClass.WriteLog(message1 + ":" + message2);
            CurrentPosition = message1 + ":" + message2;
            UpgradeInfo.AddUpgradeMsgs(new UpgradeMsg(message1, message2));
        }

    }
}
