/*
 * Wiring options coded 0 to 3; Two_Wire is the default.
 */
namespace Selbera.Comm.Devices.DPC2
{
    public enum TransmitterWireType
    {
        Two_Wire      = 0,
        Two_Wire_Loop = 1,
        Three_Wire    = 2,
        Four_Wire     = 3
    }
}
