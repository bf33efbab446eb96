// CRCEntity and CRCCoding, which the device files look for in Bots.TestBench.Util.CRC, are the
// comm core's.
global using CRCEntity = Selbera.Comm.Commander.CRCEntity;
global using CRCCoding = Selbera.Comm.Commander.CRCCoding;

namespace Bots.TestBench.Util.CRC
{
}
