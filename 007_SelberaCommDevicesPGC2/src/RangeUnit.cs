/*
 * Range unit codes; NC is 0 and the twelve pressure units take 1 to 12.
 */
namespace Selbera.Comm.Devices.PGC2
{
    /// <summary>
    /// 量程单位
    /// </summary>
    public enum RangeUnit : int
    {
        NC = 0,

        PA = 1,

        KPA = 2,

        MPA = 3,

        MBAR = 4,

        BAR = 5,

        PSI = 6,

        H2O = 7,

        HG = 8,

        HPA = 9,

        KGF = 10,

        INH2O = 11,

        INHG = 12
    }
}
