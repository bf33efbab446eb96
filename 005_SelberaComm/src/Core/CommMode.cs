using System.IO.Ports;

namespace Selbera.Comm.Core
{
    /// <summary>
    /// Selects which kind of link a client uses.
    /// </summary>
    public enum CommMode
    {
        SerialPort = 0,
        TCP = 1,
        UDP = 2,
        HID = 3,
        HDXSerialPort = 4,
        USB = 5,
        BLE = 6,
        BLED = 7,
        GPIB = 8,
        // Names the Modbus device uses for the modes above.
        ClientTcp = TCP,
        ClientUdp = UDP,
        ClientHID = HID,
        ClientUsb = USB,
    }
}
