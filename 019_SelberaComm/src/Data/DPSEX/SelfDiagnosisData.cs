using System;
using System.Collections.Generic;

namespace Selbera.Comm.Data.DPSEX
{
    /// <summary>
    /// The hardware self-diagnosis (SELACK): one item per checked part.
    /// </summary>
    [Serializable]
    public class SelfDiagnosisData
    {
        public List<SelfDiagnosisItem> ItemData { get; set; }
    }
}
