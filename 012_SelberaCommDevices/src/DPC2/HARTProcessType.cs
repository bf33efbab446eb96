/*
 * Gives each process-value name a fixed integer, stepping by ten from PV at 0 to FF_FIELDVAL at
 * 160, including names prefixed PA_ and FF_.
 */
namespace Selbera.Comm.Devices.DPC2
{
    public enum HARTProcessType
    {
        PV = 0x00,

        PERCENT = 10,

        AO = 20,

        CA = 30,

        SV = 40,
        TV = 50,
        FV = 60,
        PA_PRIMARYVALUE = 70,
        PA_TRIMMEDVALUE = 80,
        PA_SENSORVALUE = 90,
        PA_SECONDARYVALUE1 = 100,
        PA_SECONDARYVALUE2 = 110,
        PA_OUT = 120,
        FF_PRIMARYVALUE = 130,
        FF_PV = 140,
        FF_OUT = 150,
        FF_FIELDVAL = 160,
    }
}
