/*
 * Three mode values, AC, DC and Hz, with the implicit values 0, 1 and 2.
 */
namespace Selbera.Comm.Devices.DPC2
{
    public enum ACMPV
    {
        AC,
        DC,
        Hz,
    }
}
