using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Bots.TestBench.Device.Base;
using Bots.TestBench.Device.Upgrade;

namespace Bots.Terminal.App.Models
{
    /// <summary>
    /// 模块升级设置: one FirmwareProgram/UpgradeSetting*.xml, the upgrade setting of one kind of
    /// module with the device class that upgrades it.
    /// </summary>
    public class ModuleUpgradeSetting : UpgradeSetting
    {
        /// <summary>Settings are listed, and tried by the scan, in this order.</summary>
        public int Priority { get; set; }

        /// <summary>true: the files come from the folders under FirmwareProgram; false: from the upgrade-file server.</summary>
        public bool IsLocal { get; set; } = true;

        /// <summary>The assembly that holds the device class.</summary>
        public string DeviceAssembly { get; set; }

        /// <summary>The device class (its name) that upgrades this module.</summary>
        public string DeviceName { get; set; }

        /// <summary>The module's picture, from its device class.</summary>
        [XmlIgnore]
        public ImageSource ModuleImage { get; private set; }

        /// <summary>The setting's files, as the settings list shows them.</summary>
        [XmlIgnore]
        public ObservableCollection<UpgradeFile> ItemsSource { get; } = new ObservableCollection<UpgradeFile>();

        /// <summary>
        /// Takes the module's picture from a device of its class.
        /// </summary>
        public void GetModuleImage()
        {
            Type type = Assembly.Load(DeviceAssembly).GetTypes().FirstOrDefault(t => t.Name == DeviceName);
            Bitmap bitmap = type == null ? null : (Activator.CreateInstance(type) as BaseDevice)?.GetDeviceMainImage();
            if (bitmap == null) return;
            using (MemoryStream stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Png);
                stream.Position = 0;
                BitmapImage image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
                image.Freeze();
                ModuleImage = image;
            }
        }

        /// <summary>
        /// With the server enabled the files are fetched from it, otherwise taken from the local folders.
        /// </summary>
        public void SetRemoteServiceEnable(bool enable)
        {
            UpgradeFiles.ForEach(f => f.IsLocal = !enable);
        }

        /// <summary>
        /// Lists the setting's files for the settings list.
        /// </summary>
        public void InitUpgradeFile()
        {
            ItemsSource.Clear();
            UpgradeFiles.ForEach(f => ItemsSource.Add(f));
        }
    }
}
