using System;

namespace Selbera.Comm.HartProtocal.Common {
    /// <summary>
    /// An entry in a fixed table that maps a 16-bit HART device type to a name, in the form of
    /// HManufacturer. The tree ships no device-type names, so the table is empty and every lookup
    /// gives null, which HartIdentifier.DeviceTypeName shows as an empty string.
    /// </summary>
    public class HDeviceType {
        public UInt16 Id { get; }

        public string Name { get; }

        private HDeviceType(UInt16 id, string name) {
            Id = id;
            Name = name;
        }

        private static readonly HDeviceType[] DeviceTypeCollection = new HDeviceType[0];

        public static HDeviceType GetHDeviceTypeById(UInt16 id) {
            return Array.Find(DeviceTypeCollection, t => t.Id == id);
        }
    }
}
