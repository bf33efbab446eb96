using System;

namespace Selbera.Comm.Data.Common
{
    [Serializable]
    public class AllPressureCalData_AD_RS_LC_TC
    {
    }
}
