namespace Selbera.Comm.HartProtocal.Common
{
    /// <summary>
    /// Universal command numbers that HartParser sends.
    /// </summary>
    public enum HCommandID : byte
    {
        HC1_0_ReadPV = 1,
        HC2_1_ReadLoopCurrentPercentOfRange = 2,
        HC3_2_ReadDynamicVariablesAndLoopCurrent = 3,
        HC15_1_ReadOutputInformation = 15
    }
}
