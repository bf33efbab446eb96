/*
 * Holds what a device shows about one upgrade: identity lines and per-part versions in
 * dictionaries keyed by each entry's Key, progress fields for a bar, a message list and the
 * result. UpgradeDevice clears and fills the messages in UpgradeCheck. Its log line reads the Code
 * identity entry and every version entry.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// 升级结果 (the device files spell the same three results several ways)
    /// </summary>
    public enum UpgradeResult
    {
        Unknown,
        Failed,
        Completed,
        /// <summary>
        /// Each alias shares the value of one of the first three members, so casts give only 0, 1
        /// or 2. SaveUpgradedLog indexes its three words with that cast: Success casts to 2 and
        /// logs Completed.
        /// </summary>
        Nothing = Unknown,
        NotYet = Unknown,
        NONE = Unknown,
        UpgradeFail = Failed,
        Fail = Failed,
        UPGRADE_FAILED = Failed,
        UpgradeComplete = Completed,
        Success = Completed,
        UPGRADE_SUCCESS = Completed,
    }

    /// <summary>主要信息: one line of the device's identity (serial number, model).</summary>
    public class MainInfo
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public string Info { get; set; }
    }

    /// <summary>The current and the offered version of one firmware part.</summary>
    public class VersionInfo
    {
        public string Key { get; set; }
        public string Name { get; set; }
        public string CurrentVersion { get; set; }
        public string UpgradeVersion { get; set; }
    }

    /// <summary>One line of the upgrade's progress messages.</summary>
    public class UpgradeMsg
    {
        public UpgradeMsg(string name) : this(name, string.Empty) { }

        public UpgradeMsg(string name, string content)
        {
            Name = name;
            Content = content;
        }

        public string Name { get; set; }
        public string Content { get; set; }
    }

    /// <summary>
    /// What a device shows of its upgrade: identity, versions by part, progress, messages and
    /// the result.
    /// </summary>
    public class UpgradeInfo
    {
        public Dictionary<string, MainInfo> MainInfoDic { get; } = new Dictionary<string, MainInfo>();

        public Dictionary<string, VersionInfo> VersionInfoDic { get; } = new Dictionary<string, VersionInfo>();

        /// <summary>
        /// Add and Clear lock the collection itself, so other code touching it from other threads
        /// must lock the same object to stay consistent.
        /// </summary>
        public ObservableCollection<UpgradeMsg> UpgradeMsgs { get; } = new ObservableCollection<UpgradeMsg>();

        public bool IsProgress { get; set; }
        public bool ProgressIsIndeterminate { get; set; }
        /// <summary>
        /// The range defaults to 0 through 100, so ProgressValue reads as a percentage unless a
        /// device changes the bounds.
        /// </summary>
        public double ProgressMaximum { get; set; } = 100;
        public double ProgressMinimum { get; set; }
        public double ProgressValue { get; set; }
        public string ProgressBarValueStr { get; set; } = string.Empty;
        public bool CanUpgrade { get; set; }
        public UpgradeResult UpgradeResult { get; set; }

        public bool MainInfoIsContains(string key) => MainInfoDic.ContainsKey(key);
        public bool MainInfoIsContains(MainInfo info) => MainInfoIsContains(info.Key);
        /// <summary>
        /// Adding with a key already present replaces the old entry rather than throwing; a null
        /// Key throws ArgumentNullException, as ContainsKey does.
        /// </summary>
        public void AddMainInfo(MainInfo info) => MainInfoDic[info.Key] = info;

        public bool VersionInfoIsContains(string key) => VersionInfoDic.ContainsKey(key);
        public bool VersionInfoIsContains(VersionInfo info) => VersionInfoIsContains(info.Key);
        public void AddVersionInfo(VersionInfo info) => VersionInfoDic[info.Key] = info;
        public void RemoveVersionInfo(VersionInfo info) => VersionInfoDic.Remove(info.Key);

        public void AddUpgradeMsgs(UpgradeMsg msg)
        {
            lock (UpgradeMsgs) UpgradeMsgs.Add(msg);
        }

        public void ClearUpgradeMsgs()
        {
            lock (UpgradeMsgs) UpgradeMsgs.Clear();
        }
    }
}
