using Bots.TestBench.Device.Base;
using Bots.TestBench.MVVM.Windows.Mvvm;

namespace Bots.Terminal.App.Models
{
    /// <summary>
    /// 升级模块: a device the scan found upgradable, as the module list shows it.
    /// </summary>
    public class UpgradeModule : SimpleViewModel
    {
        public UpgradeDevice UpgradeDevice { get; set; }

        /// <summary>端口: the key of the device's port.</summary>
        public string Port => UpgradeDevice.CommConfig.ToCommConfigKey();

        private bool _ISelected;

        /// <summary>
        /// 是否选中 (the upgrade and stop buttons act on the selected modules)
        /// </summary>
        public bool ISelected
        {
            get { return _ISelected; }
            set { this.SetPropertyValue(ref _ISelected, value, () => this.ISelected); }
        }

        private int _Index;

        /// <summary>
        /// 序号
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set { this.SetPropertyValue(ref _Index, value, () => this.Index); }
        }
    }
}
