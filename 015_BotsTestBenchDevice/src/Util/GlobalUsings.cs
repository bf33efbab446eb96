// CRCEntity and CRCCoding, which the device files look for in Bots.TestBench.Util.CRC, are the
// comm core's.
global using CRCEntity = Selbera.Comm.Commander.CRCEntity;
global using CRCCoding = Selbera.Comm.Commander.CRCCoding;
// DPCEX.CategoryEnum, as ConST320EX names it, is the DPC-EX driver's.
global using DPCEX = Selbera.Comm.Devices.DPCEX;

namespace Bots.TestBench.Util.CRC
{
}
