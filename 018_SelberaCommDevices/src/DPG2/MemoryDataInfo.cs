/*
 * Carries three independent counts for stored memory data, bytes, packages and items, as plain
 * settable properties with no checks.
 */
using Selbera.Comm.Core;
using Selbera.Comm.Devices.DPG2.Data.Enums;
using Selbera.Domain.Unity;
using Selbera.Comm.Data.DPG2.Datas;
using Selbera.Comm.Data;
using Selbera.Comm.Devices.SCPI;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Commander;


namespace Selbera.Comm.Data.DPG2
{
    public class MemoryDataInfo
    {
        public int ByteCount { get; set; }
        public int PackageCount { get; set; }
        public int ItemCount { get; set; }
    }
}
