using System;
using Selbera.Domain.Electricity;

namespace Selbera.Comm.Data.Common
{
    /// <summary>
    /// A gauge's battery voltage (SYSTem:BATTery:CAPacity?): the total over all its cells.
    /// </summary>
    [Serializable]
    public class BatteryVoltage
    {
        public Voltage TotalVoltage { get; set; }
    }
}
