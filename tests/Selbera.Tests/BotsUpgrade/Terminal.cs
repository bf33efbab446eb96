using System.Xml.Serialization;
using Bots.Terminal.App.Helper;
using Bots.TestBench.Device.Base;
using Bots.TestBench.Device.Base.Comm;
using Bots.TestBench.Device.Upgrade;
using Bots.TestBench.Util;
using Xunit;

namespace Selbera.Tests.BotsUpgrade
{
    /// <summary>The terminal's steps (017 AppManager) on one port, with the settings it ships.</summary>
    internal static class Terminal
    {
        /// <summary>
        /// FirmwareProgram/UpgradeSetting_&lt;name&gt;.xml as AppManager loads it: a local setting's
        /// files are local (SetRemoteServiceEnable(!IsLocal)).
        /// </summary>
        public static UpgradeSetting Setting(string name)
        {
            using var file = File.OpenRead(Path.Combine(AppContext.BaseDirectory, "FirmwareProgram", "UpgradeSetting_" + name + ".xml"));
            var setting = (UpgradeSetting)new XmlSerializer(typeof(UpgradeSetting), new XmlRootAttribute("ModuleUpgradeSetting")).Deserialize(file);
            setting.UpgradeFiles.ForEach(f => f.IsLocal = true);
            return setting;
        }

        /// <summary>
        /// AppManager.ScanModule on one port: the module its scan reply names (a reply that starts
        /// with replyStart, as AppManager gives "DDT-HOST" the ConST602 setting); then the device
        /// opened, its code read, a clone of its setting given and loaded, and, as it is listed, its
        /// info and update versions read before it is closed.
        /// </summary>
        public static T Scan<T>(CommConfig config, string module, UpgradeSetting setting, string replyStart = "") where T : UpgradeDevice, new()
        {
            string reply = config.GetScanResult();
            Assert.Equal(module, DeviceVerTypeToModule.Parse(reply));
            Assert.StartsWith(replyStart, reply);
            var device = new T { CommConfigs = { config }, CommConfig = config };
            if (config is SerialPortConfig serial)
                device.DeviceLocation = USBHelper.GatherUsbInformation()?.Where(key => key.Value == serial.SPName).FirstOrDefault().Key;
            Assert.True(device.Open());
            Assert.True(device.GetCode(out _));
            device.SetUpgradeInfo(new UpgradeInfo());
            device.SetUpgradeSetting((UpgradeSetting)setting.Clone());
            device.LoadUpgradeFile();
            Assert.True(device.IsVersionMatching() && device.IsUpgradable());
            device.GetUpgradeInfo();
            device.RefreshUpdateVersion();
            device.Close();
            return device;
        }
    }
}
