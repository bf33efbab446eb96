using System;
using System.IO;
using System.Linq;
using Bots.TestBench.Device.Upgrade;
using Selbera.Tool;
using Resources = Bots.TestBench.Device.Base.Properties.Resources;

namespace Bots.TestBench.Device.Base
{
    /// <summary>
    /// A device whose firmware the terminal upgrades. The devices override the upgrade steps;
    /// the base gives the checks a device that needs nothing special uses.
    /// </summary>
    public abstract class UpgradeDevice : BaseDevice
    {
        public UpgradeSetting UpgradeSetting { get; set; }

        public UpgradeInfo UpgradeInfo { get; set; } = new UpgradeInfo();

        public bool IsUpgrading { get; set; }

        public bool RequestStopUpgrade { get; set; }

        /// <summary>
        /// Whether the package suits the device: the terminal lists a device only when it does. True
        /// unless LoadUpgradeFile reads otherwise from a package's Update.ini (the ConST320EX and the
        /// PelveLin have none).
        /// </summary>
        public bool IsMatchVersion { get; set; } = true;

        /// <summary>The last upgrade message, "name:content".</summary>
        public string CurrentPosition { get; set; }

        public void SetUpgradeInfo(UpgradeInfo upgradeInfo) => UpgradeInfo = upgradeInfo;

        /// <summary>
        /// Takes the setting and lets the device's own lookup choose and cache its files, so that
        /// LoadUpgradeFile loads the files that the upgrade flashes.
        /// </summary>
        public void SetUpgradeSetting(UpgradeSetting upgradeSetting)
        {
            UpgradeSetting = upgradeSetting;
            CheckUpgradeFile();
        }

        public bool IsVersionMatching() => IsMatchVersion;

        public void StopUpgrade() => RequestStopUpgrade = true;

        public void LoadUpgradeSetting(string path)
        {
            if (File.Exists(path)) UpgradeSetting = UpgradeSetting.Load<UpgradeSetting>(path);
        }

        /// <summary>保存升级中日志</summary>
        public void SaveInUpgradingLog(DateTime beginTime) => LogClass.WriteLog(UpgradeLog(beginTime, "upgrading"));

        /// <summary>保存升级后日志</summary>
        // UpgradeResult has several names per value, so the log word is taken by value.
        public void SaveUpgradedLog(DateTime beginTime) => LogClass.WriteLog(UpgradeLog(beginTime, new[] { "Unknown", "Failed", "Completed" }[(int)UpgradeInfo.UpgradeResult]));

        private string UpgradeLog(DateTime beginTime, string state)
        {
            string code = UpgradeInfo.MainInfoDic.TryGetValue("Code", out MainInfo info) ? info.Info : string.Empty;
            string versions = string.Join(";", UpgradeInfo.VersionInfoDic.Values.Select(v => v.Key + "=" + v.CurrentVersion + "->" + v.UpgradeVersion));
            return string.Format("{0} {1} {2} SN={3} begin={4} {5}", GetType().Name, CommConfig?.ToCommConfigKey(), state, code, beginTime, versions);
        }

        public virtual bool IsUpgradable()
        {
            if (UpgradeInfo == null) UpgradeInfo = new UpgradeInfo();
            return UpgradeSetting != null;
        }

        /// <returns>0：可以升级；1：连接方式不正确；2：升级模块连接失败</returns>
        public virtual int UpgradeCheck()
        {
            UpgradeInfo.ClearUpgradeMsgs();
            if (CommConfig == null)
            {
                UpgradeInfo.AddUpgradeMsgs(new UpgradeMsg(Resources.UpgradeModule, Resources.UpgradeModuleConnectFail_Msg3));
                return 1;
            }
            if (IsOpen) return 0;
            UpgradeInfo.AddUpgradeMsgs(new UpgradeMsg(Resources.UpgradeModule, Resources.UpgradeModuleConnectFail));
            return 2;
        }

        /// <returns>0：可以升级；1：连接方式不正确；2：升级模块连接失败；3：升级文件检查失败；4：升级文件未就绪</returns>
        public virtual int UpgradeFileCheck()
        {
            int ret = UpgradeCheck();
            if (ret != 0) return ret;
            if (!CheckUpgradeFile()) return 3;
            UpgradeFile main = UpgradeSetting.GetMainUpgradeFile();
            if (main == null || !main.IsCached || !main.IsAnalyzed) return 4;
            RefreshUpdateVersion();
            return 0;
        }

        /// <summary>Checks (and caches) every file of the setting.</summary>
        public virtual bool CheckUpgradeFile()
        {
            return UpgradeSetting?.UpgradeFiles != null && UpgradeSetting.UpgradeFiles.Count > 0 && UpgradeSetting.UpgradeFiles.All(f => f.CheckFile());
        }

        public virtual void LoadUpgradeFile() { }

        public virtual UpgradeInfo GetUpgradeInfo() => UpgradeInfo;

        public virtual UpgradeInfo RefreshMainInformation() => UpgradeInfo;

        public virtual UpgradeInfo RefreshCurrentVersion() => UpgradeInfo;

        public virtual UpgradeInfo RefreshUpdateVersion() => UpgradeInfo;

        public virtual UpgradeInfo InitializationMainInformation() => UpgradeInfo;

        public virtual UpgradeInfo Upgrade() => UpgradeInfo;
    }
}
