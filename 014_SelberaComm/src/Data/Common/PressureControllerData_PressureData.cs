using System;

namespace Selbera.Comm.Data.Common
{
    [Serializable]
    public class PressureControllerData_PressureData
    {
    }
}
