using System;

namespace Selbera.Comm.Data.CDP
{
    /// <summary>
    /// The two frequencies a CDP module reports (MFREQ / ORFEQ), in Hz.
    /// </summary>
    [Serializable]
    public class FrequencyData
    {
        public double FrequencyData1 { get; set; } = double.NaN;

        public double FrequencyData2 { get; set; } = double.NaN;
    }
}
