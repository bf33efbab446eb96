namespace Selbera.Comm.Devices.DPC2.PB
{
    /// <summary>
    /// Unkown is -1, so a zero default means gauge pressure.
    /// </summary>
    public enum PressureType
    {
        Unkown = -1,
        G = 0, //表压
        A = 1, //绝压
        D = 2, //差压
        S = 3, //静压
    }
}
