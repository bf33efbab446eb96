using System;

namespace Selbera.Comm.Data.DPSEX
{
    /// <summary>
    /// One self-diagnosis entry: its index, fault number and measured value, with their names.
    /// </summary>
    [Serializable]
    public class SelfDiagnosisItem
    {
        public int Sort { get; set; }
        public int FaultNo { get; set; }
        public string FaultName { get; set; }
        public string ItemTypeName { get; set; }
        public string Name { get; set; }
        public string MeasureValue { get; set; }
        public string MeasureValueUnit { get; set; }
    }
}
