using System.Collections.Generic;
using System.Linq;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>ConST326 (DPC2 host) or ConST602 (DDT host): told apart by the host version's prefix.</summary>
    public enum ConST326Category
    {
        ConST326,
        ConST602,
    }

    /// <summary>
    /// A module of the ConST326/602 that the host package upgrades: Key names its folder in the
    /// package and its binaries, FirmwareVersionFile the text its version follows in the binary,
    /// FirmwareVersionIdentification its entry in the upgrade info (and its ToString).
    /// </summary>
    public class ElectricityModuleStruct326
    {
        public static readonly ElectricityModuleStruct326 ES = new ElectricityModuleStruct326("ES", ConST326Category.ConST326);
        public static readonly ElectricityModuleStruct326 EM = new ElectricityModuleStruct326("EM", ConST326Category.ConST326);
        public static readonly ElectricityModuleStruct326 TMS = new ElectricityModuleStruct326("TMS", ConST326Category.ConST326);
        public static readonly ElectricityModuleStruct326 ACM = new ElectricityModuleStruct326("ACM", ConST326Category.ConST326);
        public static readonly ElectricityModuleStruct326 DTM = new ElectricityModuleStruct326("DTM", ConST326Category.ConST602);
        public static readonly ElectricityModuleStruct326 SYS326 = new ElectricityModuleStruct326("SYS", ConST326Category.ConST326);
        public static readonly ElectricityModuleStruct326 SYS602 = new ElectricityModuleStruct326("SYS", ConST326Category.ConST602);

        private ElectricityModuleStruct326(string key, ConST326Category category)
        {
            Key = key;
            Name = key;
            FirmwareVersionFile = key;
            FirmwareVersionIdentification = key + "Firmware";
            VestInDevice = new List<ConST326Category> { category };
        }

        public string Key { get; }
        public string Name { get; }
        public string FirmwareVersionFile { get; }
        public string FirmwareVersionIdentification { get; }
        /// <summary>The devices that hold this module.</summary>
        public List<ConST326Category> VestInDevice { get; }
        public string HardVersion { get; private set; }

        public static List<ElectricityModuleStruct326> GetAll() => new List<ElectricityModuleStruct326> { ES, EM, TMS, ACM, DTM, SYS326, SYS602 };

        public static void InitHardVersion(string key, string hardVersion, ConST326Category category)
        {
            foreach (ElectricityModuleStruct326 module in GetAll().Where(m => m.Key == key && m.VestInDevice.Contains(category)))
                module.HardVersion = hardVersion;
        }

        public override string ToString() => FirmwareVersionIdentification;
    }
}
