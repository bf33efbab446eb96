using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Bots.TestBench.Device.Base;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.Util;
using EvdaLin.Tool;
using Selbera.Comm.Commander;
using Selbera.Comm.Commander.ConST;
using Selbera.Comm.Core;
using Selbera.Comm.Devices;
using Resources = Bots.TestBench.Device.Base.Properties.Resources;

namespace Bots.TestBench.Device.DPSEX
{
    /// <summary>
    /// The DPS-EX pressure module, flashed through the CST loader V2: a PelveLin's, reached through
    /// its controller's link (the same comm config), where ConST frames to its address send it to
    /// its loader and, once the controller passes the link through, the loader's frames; or one on
    /// its own port, which the terminal lists and upgrades by itself (its setting's DPSEXUPDATE).
    /// </summary>
    public class DPSEX : UpgradeDevice
    {
        /// <summary>Upgrade messages (name, content), for the device that drives the module.</summary>
        public Action<string, string> messageAction;

        /// <summary>The ConST command that starts the module's loader (no file of the tree names it).</summary>
        private const string BootloaderCommand = "OBOOT";

        /// <summary>Times a download is sent again while the module reports another CRC.</summary>
        private const int DownloadTries = 3;

        private const byte Head = 0xC0;
        private const byte LoaderAddress = 0x01;

        public DPSEX()
        {
            DeviceType = DeviceType.PRESSURE_CONSTOR;
        }

        private Selbera.Comm.Devices.DPSEX Module => CommInstance as Selbera.Comm.Devices.DPSEX;

        public override bool Open()
        {
            Close();
            CommInstance = new Selbera.Comm.Devices.DPSEX(CommConfig.GetCommSettings());
            try
            {
                return CommInstance.Open();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>编号: the module's serial number.</summary>
        public override bool GetCode(out string code)
        {
            iResponse<string> response = Module.GetCode();
            code = response.Result;
            return response.IsCorrect;
        }

        /// <summary>Reads the module's image and the version it names (its last "DPS-EX Va.b.c.d" or "DS-n Va.b.c.d").</summary>
        public override void LoadUpgradeFile()
        {
            UpgradeFile file = UpgradeSetting.GetUpgradeFile("DPSEXUPDATE")?.GetFile();
            if (file == null) return;
            file.FileContent = File.ReadAllBytes(file.CachePath);
            MatchCollection found = Regex.Matches(File.ReadAllText(file.CachePath), @"(DS\-\d+ V\d+\.\d+\.\d+\.\d+)|(DPS-EX V\d+\.\d+\.\d+\.\d+)");
            file.AddVersion("DPSEX", found.Count > 0 ? found[found.Count - 1].Value : string.Empty);
        }

        public override UpgradeInfo GetUpgradeInfo()
        {
            if (IsOpen)
            {
                RefreshCurrentVersion();
                Close();
            }
            return UpgradeInfo;
        }

        /// <summary>The module's version, as its firmware version (MainFirmware).</summary>
        public override UpgradeInfo RefreshCurrentVersion()
        {
            bool close = !IsConnected;
            if (!IsOpen) return UpgradeInfo;
            iResponse<string> version = Module.GetVersion();
            if (version.IsCorrect)
            {
                if (!UpgradeInfo.VersionInfoIsContains("MainFirmware"))
                    UpgradeInfo.AddVersionInfo(new VersionInfo { Key = "MainFirmware", Name = Resources.FirmwareVersion });
                UpgradeInfo.VersionInfoDic["MainFirmware"].CurrentVersion = version.Result;
            }
            if (close) Close();
            return UpgradeInfo;
        }

        /// <summary>The image's version where it differs from the module's; otherwise no upgrade is needed.</summary>
        public override UpgradeInfo RefreshUpdateVersion()
        {
            UpgradeFile file = UpgradeSetting.GetUpgradeFile("DPSEXUPDATE");
            if (UpgradeInfo.VersionInfoIsContains("MainFirmware") && file != null && file.Versions.TryGetValue("DPSEX", out string version) && version != string.Empty)
            {
                VersionInfo info = UpgradeInfo.VersionInfoDic["MainFirmware"];
                info.UpgradeVersion = file.IsUpdateEnable && version != info.CurrentVersion ? version : Resources.NotNeedUpgrade;
            }
            return UpgradeInfo;
        }

        /// <summary>
        /// Upgrades a module on its own port: its loader entered (OBOOT at the address it is talked
        /// to at), the loader's version, the flash parameters, erase, vector table, program, confirm
        /// and run; then the module must report the image's version.
        /// </summary>
        public override UpgradeInfo Upgrade()
        {
            IsUpgrading = true;
            UpgradeInfo.IsProgress = true;
            UpgradeInfo.ProgressIsIndeterminate = true;
            UpgradeInfo.UpgradeResult = UpgradeResult.NONE;
            UpgradeInfo.ClearUpgradeMsgs();
            DateTime beginTime = DateTime.Now;
            SaveInUpgradingLog(beginTime);
            try
            {
                VersionInfo info = UpgradeInfo.VersionInfoDic["MainFirmware"];
                if (info.UpgradeVersion != Resources.NotNeedUpgrade)
                {
                    ShowUpgradeMsg(Resources.BeginUpgrade, beginTime.ToString());
                    if (!IsOpen || !EnterBootloder(Module.Address))
                    {
                        ShowUpgradeMsg(Resources.Bootloader, Resources.GetFailed);
                        UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;
                        return UpgradeInfo;
                    }
                    if (!Flash(out string failure))
                    {
                        RunApplication();
                        ShowUpgradeMsg(Resources.Bootloader, failure);
                        UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;
                        return UpgradeInfo;
                    }
                    RunApplication();
                    Thread.Sleep(1000);
                    string updateVersion = info.UpgradeVersion;
                    if (RefreshCurrentVersion().VersionInfoDic["MainFirmware"].CurrentVersion != updateVersion)
                    {
                        UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;
                        return UpgradeInfo;
                    }
                }
                ShowUpgradeMsg(Resources.UpgradeComplete, DateTime.Now.ToString());
                UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_SUCCESS;
                return UpgradeInfo;
            }
            catch
            {
                UpgradeInfo.UpgradeResult = UpgradeResult.UPGRADE_FAILED;
                return UpgradeInfo;
            }
            finally
            {
                UpgradeInfo.ProgressIsIndeterminate = false;
                UpgradeInfo.IsProgress = false;
                SaveUpgradedLog(beginTime);
                Close();
                IsUpgrading = false;
                RequestStopUpgrade = false;
            }
        }

        /// <summary>The loader's steps once it was entered; false with the step's failure message.</summary>
        private bool Flash(out string failure)
        {
            DateTime startTime = DateTime.Now;
            string version = string.Empty;
            while (!GetLoaderVersion(out version))
            {
                failure = Resources.GetFailed;
                if ((DateTime.Now - startTime).TotalSeconds > 15) return false;
                Thread.Sleep(2000);
            }
            ShowUpgradeMsg(Resources.Bootloader + " " + Resources.Version, version);
            failure = Resources.UpgradeGetDownloadParametersFail1;
            if (!GetInternalFlashParameters(out CSTLoaderV2InternalFlash flash)) return false;
            failure = Resources.UpgradeFileReadFailed;
            if (!ReadUpgradeFile(UpgradeSetting.GetUpgradeFile("DPSEXUPDATE"), flash, Resources.UpgradePackage, out byte[] vectorTable, out ushort vectorTableCRC, out byte[] code, out ushort codeCRC)) return false;
            failure = Resources.EraseInternalFlashFailed;
            if (!ErasureInternalFlash(flash.ErasureFlashTimeout)) return false;
            ShowUpgradeMsg(Resources.Bootloader, Resources.EraseInternalFlashOk);
            failure = Resources.UpgradeDownloadError;
            return DownloadVectorTableData(vectorTable, vectorTableCRC, flash, Resources.Bootloader, Resources.DownloadInternalFlash1)
                && DownloadCodeData(code, codeCRC, flash, Resources.Bootloader, Resources.DownloadInternalFlash2)
                && DownloadConfirm();
        }

        /// <summary>
        /// The baud rate the module is reached at: the serial port's, or over the network the port
        /// of the serial-device server in front of the controller (its web form, port 1).
        /// </summary>
        public void ChangeBaudRate(int baudrate)
        {
            if (CommConfig is SerialPortConfig serial) serial.Bauds = baudrate;
            else if (CommConfig is EthernetConfig ethernet)
            {
                SerialConfig config = new SerialConfig();
                config.Execute(IPAddress.Parse(ethernet.IP), config.ConfigBaudrate(1, baudrate));
            }
        }

        /// <summary>Sends the module at this ConST address to its loader.</summary>
        public bool EnterBootloder(int address)
        {
            if (!IsOpen) return false;
            Module.Address = address;
            iResult result = Module.Execute(RWMark.W, BootloaderCommand);
            return Module.AnalyseResult(out string reply, out iErrorCode error, result, BootloaderCommand, 4, 3);
        }

        public bool GetLoaderVersion(out string version)
        {
            version = string.Empty;
            if (!Execute(0x02, new byte[0], 1000, out byte[] data) || data.Length < 1) return false;
            version = Encoding.ASCII.GetString(data);
            return true;
        }

        public bool GetInternalFlashParameters(out CSTLoaderV2InternalFlash flash)
        {
            flash = new CSTLoaderV2InternalFlash();
            if (!Execute(0x01, new byte[] { 0x00 }, 1000, out byte[] data) || data.Length < 30) return false;
            flash.PackageMaxLength = IBitConverter.ToInt16(data, 0, false);
            flash.PackageMaxTimeout = IBitConverter.ToInt16(data, 2, false);
            flash.ErasureFlashTimeout = IBitConverter.ToInt16(data, 4, false);
            flash.VectorTableAddress = IBitConverter.ToInt32(data, 6, false);
            flash.VectorTableUsableLength = IBitConverter.ToInt32(data, 10, false);
            flash.VectorTableOffset = IBitConverter.ToInt32(data, 14, false);
            flash.CodeAddress = IBitConverter.ToInt32(data, 18, false);
            flash.CodeUsableLength = IBitConverter.ToInt32(data, 22, false);
            flash.CodeOffset = IBitConverter.ToInt32(data, 26, false);
            return true;
        }

        /// <summary>
        /// Cuts the module's upgrade file into its vector table and its program, with their CRCs.
        /// </summary>
        public bool ReadUpgradeFile(UpgradeFile file, CSTLoaderV2InternalFlash flash, string msgName,
            out byte[] vectorTable, out ushort vectorTableCRC, out byte[] code, out ushort codeCRC)
        {
            vectorTable = code = null;
            vectorTableCRC = codeCRC = 0;
            byte[] content = file?.FileContent;
            if (content == null || content.Length < flash.VectorTableOffset + flash.VectorTableUsableLength || content.Length <= flash.CodeOffset)
            {
                ShowUpgradeMsg(msgName, Resources.UpgradeFileError1);
                return false;
            }
            if (content.Length - flash.CodeOffset > flash.CodeUsableLength)
            {
                ShowUpgradeMsg(msgName, Resources.UpgradeFileError2);
                return false;
            }
            vectorTable = new ArraySegment<byte>(content, flash.VectorTableOffset, flash.VectorTableUsableLength).ToArray();
            code = new ArraySegment<byte>(content, flash.CodeOffset, content.Length - flash.CodeOffset).ToArray();
            vectorTableCRC = CSTLoaderV2Frame.Crc(vectorTable, vectorTable.Length);
            codeCRC = CSTLoaderV2Frame.Crc(code, code.Length);
            return true;
        }

        public bool ErasureInternalFlash(int erasureFlashTimeout) => Execute(0x0A, new byte[0], erasureFlashTimeout, out _);

        public bool DownloadVectorTableData(byte[] data, ushort crc, CSTLoaderV2InternalFlash flash, string msgName, string msgContent)
        {
            return DownloadData(data, crc, flash.VectorTableAddress, flash, msgName, msgContent);
        }

        public bool DownloadCodeData(byte[] data, ushort crc, CSTLoaderV2InternalFlash flash, string msgName, string msgContent)
        {
            return DownloadData(data, crc, flash.CodeAddress, flash, msgName, msgContent);
        }

        public bool DownloadConfirm() => Execute(0x0C, new byte[0], 1000, out _);

        public bool RunApplication() => Execute(0x0F, new byte[0], 1000, out _);

        /// <summary>
        /// Writes data at address in packages, then has the module compute the CRC of what it
        /// holds; sent again while that CRC differs, up to DownloadTries times.
        /// </summary>
        private bool DownloadData(byte[] data, ushort crc, int address, CSTLoaderV2InternalFlash flash, string msgName, string msgContent)
        {
            ShowUpgradeMsg(msgName, msgContent);
            UpgradeInfo.ProgressIsIndeterminate = false;
            for (int tries = 0; tries < DownloadTries; tries++)
            {
                bool written = true;
                for (int index = 0; index < data.Length && written; index += flash.PackageMaxLength)
                {
                    byte[] package = new ArraySegment<byte>(data, index, Math.Min(flash.PackageMaxLength, data.Length - index)).ToArray();
                    List<byte> bytes = new List<byte>(IBitConverter.GetBytes(address + index, false));
                    bytes.AddRange(package);
                    written = Execute(0x0B, bytes.ToArray(), flash.PackageMaxTimeout, out _);
                    UpgradeInfo.ProgressValue = 100.0 * (index + package.Length) / data.Length;
                }
                List<byte> range = new List<byte>(IBitConverter.GetBytes(address, false));
                range.AddRange(IBitConverter.GetBytes(data.Length, false));
                if (written && Execute(0x04, range.ToArray(), (data.Length / (1024 * 1024) + 1) * 2000, out byte[] reply)
                    && reply.Length >= 2 && IBitConverter.ToUInt16(reply, 0, false) == crc)
                {
                    ShowUpgradeMsg(msgName, msgContent + Resources.Finish + Resources.ConfirmOk);
                    return true;
                }
            }
            ShowUpgradeMsg(msgName, Resources.UpgradeUpdateCRCFail);
            return false;
        }

        /// <summary>One loader request; true with the reply's data when the module answers it done in time.</summary>
        private bool Execute(byte functionCode, byte[] data, int timeoutMilliseconds, out byte[] replyData)
        {
            replyData = new byte[0];
            if (!IsConnected) return false;
            CSTLoaderV2Request request = new CSTLoaderV2Request(Head, LoaderAddress, functionCode, data);
            ICommClient client = CommInstance.CommInstance;
            lock (CommInstance.ExecuteLock)
            {
                client.ClearAllBuffer();
                client.Write(request.ToBytes().ToArray());
                List<byte> received = new List<byte>();
                DateTime begin = DateTime.Now;
                while ((DateTime.Now - begin).TotalMilliseconds < timeoutMilliseconds)
                {
                    if (client.Available > 0 && client.Read(out byte[] read) > 0) received.AddRange(read);
                    CSTLoaderV2Response response = CSTLoaderV2Response.Parse(received);
                    if (response != null)
                    {
                        replyData = response.GetData();
                        return response.IsSuccessful() && response.GetFunctionCode() == functionCode;
                    }
                    Thread.Sleep(10);
                }
            }
            return false;
        }

        /// <summary>To the device that drives the module, or else to the module's own upgrade messages.</summary>
        private void ShowUpgradeMsg(string name, string content)
        {
            CurrentPosition = name + ":" + content;
            if (messageAction != null) messageAction(name, content);
            else UpgradeInfo.AddUpgradeMsgs(new UpgradeMsg(name, content));
        }
    }
}
