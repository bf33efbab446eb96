namespace Selbera.Comm.HartProtocal.Common
{
    public static class HUnitMaps
    {
        public static bool GetSystemUnitId(byte unitCode, out int unitId) { unitId = 0; return false; }
    }
}
