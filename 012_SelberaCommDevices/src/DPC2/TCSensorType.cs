/*
 * Thermocouple letter types coded 0x02 to 0x10, with Unknown at 0 and MV at 0x01 before them.
 */
namespace Selbera.Comm.Devices.DPC2
{
    public enum TCSensorType
    {
        Unknown = 0x00,
        MV = 0x01,
        S= 0x02,
        R= 0x03,
        B= 0x04,
        K= 0x05,
        N= 0x06,
        E= 0x07,
        J= 0x08,
        T= 0x09,
        C= 0x0A,
        D= 0x0B,
        G= 0x0C,
        L= 0x0D,
        U= 0x0E,
        LR= 0x0F,
        A= 0x10
    }
}
