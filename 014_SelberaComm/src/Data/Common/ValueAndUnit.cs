using System;

namespace Selbera.Comm.Data.Common
{
    [Serializable]
    public class ValueAndUnit
    {
    }
}
