using System;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A pressure controller's reading, as its interface names it; no device fills one yet.
    /// </summary>
    [Serializable]
    public class PressureControllerData_PressureData
    {
    }
}
