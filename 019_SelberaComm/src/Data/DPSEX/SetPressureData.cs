using System;

namespace Selbera.Comm.Data.DPSEX
{
    /// <summary>
    /// A range limit as the module took it (ORANF / ORANZ): the pressure and its AD value.
    /// </summary>
    [Serializable]
    public class SetPressureData
    {
        public double PressureValue { get; set; }
        public double ADValue { get; set; }
    }
}
