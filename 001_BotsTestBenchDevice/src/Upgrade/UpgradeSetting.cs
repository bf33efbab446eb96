using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Bots.TestBench.Util;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// 升级设置: the files one kind of device is upgraded with, kept as XML
    /// (FirmwareProgram/UpgradeSetting*.xml, or LocalCacheRoot/&lt;device&gt;/OS/UpgradeSetting.xml).
    /// </summary>
    public class UpgradeSetting : ICloneable
    {
        public string Name { get; set; }

        /// <summary>The variant of the device the setting was chosen for (e.g. DPCEX, PTREX).</summary>
        public string SelectedItem { get; set; }

        public List<UpgradeFile> UpgradeFiles { get; set; } = new List<UpgradeFile>();

        /// <summary>The file the setting was loaded from and is saved to.</summary>
        [XmlIgnore]
        public string FileSettingPath { get; set; }

        /// <summary>主机文件 (a setting has one).</summary>
        public UpgradeFile GetMainUpgradeFile() => UpgradeFiles?.FirstOrDefault(f => f.IsMain);

        /// <summary>The file with this key; with isUpdateEnable, only when it is to be upgraded.</summary>
        public UpgradeFile GetUpgradeFile(string fileKey, bool isUpdateEnable = false)
        {
            return UpgradeFiles?.FirstOrDefault(f => f.FileKey == fileKey && (!isUpdateEnable || f.IsUpdateEnable));
        }

        public static T Load<T>(string path) where T : UpgradeSetting
        {
            T setting = XmlSerializeUtil.XmlDeserializeFromFile<T>(path, Encoding.UTF8);
            setting.FileSettingPath = path;
            return setting;
        }

        public void Save() => XmlSerializeUtil.XmlSerializeToFile(this, FileSettingPath, Encoding.UTF8);

        /// <summary>A deep copy (through the setting's XML), so a device's files are its own.</summary>
        public object Clone()
        {
            XmlSerializer serializer = new XmlSerializer(GetType());
            StringWriter writer = new StringWriter();
            serializer.Serialize(writer, this);
            UpgradeSetting copy = (UpgradeSetting)serializer.Deserialize(new StringReader(writer.ToString()));
            copy.FileSettingPath = FileSettingPath;
            return copy;
        }
    }
}
