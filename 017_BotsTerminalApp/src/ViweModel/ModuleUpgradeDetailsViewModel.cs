using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Bots.Terminal.App.Models;
using Bots.Terminal.App.Properties;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.MVVM.Windows.Mvvm;
using Selbera.Resources.Base;

namespace Bots.Terminal.App.ViweModel
{
    /// <summary>
    /// 模块升级详情: one module's identity, versions, progress and messages while it upgrades.
    /// The device's upgrade info raises no change events, so its window calls Refresh on a timer.
    /// </summary>
    public class ModuleUpgradeDetailsViewModel : SimpleViewModel
    {
        /// <summary>The key the details window is registered under with the UI visualizer.</summary>
        public const string WindowKey = "ModuleUpgradeDetails";

        public ModuleUpgradeDetailsViewModel(UpgradeModule upgradeModule)
        {
            UpgradeModule = upgradeModule;
            // The device adds its messages off the UI thread, under a lock on the collection.
            BindingOperations.EnableCollectionSynchronization(UpgradeMsgs, UpgradeMsgs);
            StopUpgradeCommand = new RelayCommands(o => AppManager.Instance.StopUpgrade(UpgradeModule));
        }

        public UpgradeModule UpgradeModule { get; private set; }

        /// <summary>The window that shows this view model.</summary>
        public Window BindingWin { get; set; }

        public ICommand StopUpgradeCommand { get; private set; }

        private UpgradeInfo UpgradeInfo => UpgradeModule.UpgradeDevice.UpgradeInfo;

        public string Title => UpgradeModule.UpgradeDevice.UpgradeSetting.Name + " " + UpgradeModule.UpgradeDevice.CommConfig.ToCommConfigKey();

        public List<MainInfo> MainInfos => UpgradeInfo.MainInfoDic.Values.ToList();

        public List<VersionInfo> VersionInfos => UpgradeInfo.VersionInfoDic.Values.ToList();

        public ObservableCollection<UpgradeMsg> UpgradeMsgs => UpgradeInfo.UpgradeMsgs;

        public bool IsUpgrading => UpgradeModule.UpgradeDevice.IsUpgrading;

        public string CurrentPosition => UpgradeModule.UpgradeDevice.CurrentPosition;

        public bool ProgressIsIndeterminate => UpgradeInfo.IsProgress && UpgradeInfo.ProgressIsIndeterminate;

        public double ProgressMinimum => UpgradeInfo.ProgressMinimum;

        public double ProgressMaximum => UpgradeInfo.ProgressMaximum;

        public double ProgressValue => UpgradeInfo.ProgressValue;

        public string ProgressBarValueStr => UpgradeInfo.ProgressBarValueStr;

        /// <summary>The result by value (UpgradeResult has several names for each value).</summary>
        public string UpgradeResult => Resources.UpgradeResults[(int)UpgradeInfo.UpgradeResult];

        /// <summary>Reads the device's upgrade info again into every binding.</summary>
        public void Refresh()
        {
            RaisePropertyChanged(string.Empty);
        }
    }
}
