using System.Collections.Generic;
using System.Linq;
using Selbera.Comm.Devices.DPCEX;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// A part of the ConST320EX (DPC-EX, PGC-EX, PTR-EX) that its package upgrades: the host's
    /// internal (.int) and external (.ext) flash images, and the modules behind the host (.bin,
    /// flashed through the host as slave devices). Key names the part's folder in the package and
    /// its files, FirmwareVersionFile the pattern its file name gives the version by; the host's
    /// two are set per device category, on the device's own copies, when a package is read.
    /// </summary>
    public class UpdateModuleStruct326Ex
    {
        private static readonly CategoryEnum[] All = { CategoryEnum.DPCEX_A, CategoryEnum.PGCEX, CategoryEnum.PTREX };

        public static readonly UpdateModuleStruct326Ex Host = new UpdateModuleStruct326Ex("MainFirmware", "Host", "DPC-EX", ".int", 0, All);
        public static readonly UpdateModuleStruct326Ex Host_ext = new UpdateModuleStruct326Ex("MainExtFirmware", "Host", "DPC-EX", ".ext", 0, All);
        public static readonly UpdateModuleStruct326Ex EM = new UpdateModuleStruct326Ex("EMFirmware", "EM", "EM-EX", ".bin", 1, CategoryEnum.DPCEX_A);
        public static readonly UpdateModuleStruct326Ex ES = new UpdateModuleStruct326Ex("ESFirmware", "ES", "ES-EX", ".bin", 2, CategoryEnum.DPCEX_A);
        public static readonly UpdateModuleStruct326Ex TMS = new UpdateModuleStruct326Ex("TMSFirmware", "TMS", "TMS-EX", ".bin", 3, CategoryEnum.DPCEX_A);
        public static readonly UpdateModuleStruct326Ex DRTD = new UpdateModuleStruct326Ex("DRTDFirmware", "DRTD", "DRTD-EX", ".bin", 4, CategoryEnum.DPCEX_A);
        public static readonly UpdateModuleStruct326Ex IPM = new UpdateModuleStruct326Ex("IPMFirmware", "IPM", "IPM-EX", ".bin", 5, All);
        public static readonly UpdateModuleStruct326Ex EPMA = new UpdateModuleStruct326Ex("EPMAFirmware", "EPMA", "EPMA-EX", ".bin", 6, All);

        private UpdateModuleStruct326Ex(string identification, string name, string key, string extension, int slaveDeviceID, params CategoryEnum[] vestInDevice)
        {
            FirmwareVersionIdentification = identification;
            Name = name;
            Key = key;
            FirmwareVersionFile = key + @" V\d+.\d+.\d+.\d+" + extension;
            SlaveDeviceID = slaveDeviceID;
            VestInDevice = vestInDevice.ToList();
        }

        public string FirmwareVersionIdentification { get; }
        public string Name { get; }
        public string Key { get; set; }
        public string FirmwareVersionFile { get; set; }
        /// <summary>The module's id on the host's bus (0: the host).</summary>
        public int SlaveDeviceID { get; }
        /// <summary>The device categories that hold this part.</summary>
        public List<CategoryEnum> VestInDevice { get; }
        public string HardVersion { get; private set; }
        public byte[] FileContent { get; private set; }

        private static UpdateModuleStruct326Ex[] Parts => new[] { Host, Host_ext, EM, ES, TMS, DRTD, IPM, EPMA };

        /// <summary>Copies of the parts as they stand, for a device to keep the package it read.</summary>
        public static List<UpdateModuleStruct326Ex> GetAll()
        {
            return Parts.Select(part => (UpdateModuleStruct326Ex)part.MemberwiseClone()).ToList();
        }

        /// <summary>A copy is the part it was copied from.</summary>
        public static bool operator ==(UpdateModuleStruct326Ex a, UpdateModuleStruct326Ex b) => a?.FirmwareVersionIdentification == b?.FirmwareVersionIdentification;

        public static bool operator !=(UpdateModuleStruct326Ex a, UpdateModuleStruct326Ex b) => !(a == b);

        public override bool Equals(object obj) => obj is UpdateModuleStruct326Ex part && part == this;

        public override int GetHashCode() => FirmwareVersionIdentification.GetHashCode();

        public static void InitHardVersion(string identification, string hardVersion)
        {
            Parts.Where(m => m.FirmwareVersionIdentification == identification).ToList().ForEach(m => m.HardVersion = hardVersion);
        }

        public static void InitFileContent(string identification, byte[] content)
        {
            Parts.Where(m => m.FirmwareVersionIdentification == identification).ToList().ForEach(m => m.FileContent = content);
        }
    }
}
