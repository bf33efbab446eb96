/*
 * Values step by 10 (0, 10, 20, 30), leaving gaps, and each member carries a description string.
 */
namespace Selbera.Comm.Devices.DPCEX
{
    public enum TransmitterProcessTypes
    {
        [EnumDescription("DPCEX_HART_PV")]
        PV = 0,
        [EnumDescription("DPCEX_HART_Percent_Of_Range")]
        PERCENT = 10,
        [EnumDescription("DPCEX_HART_PVAO")]
        AO = 20,
        [EnumDescription("DPCEX_HART_Loop_Current")]
        CA = 30
    }
}
