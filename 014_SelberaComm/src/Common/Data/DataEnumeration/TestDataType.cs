/*
 * Test phases: as found, as left, both, or unknown (-1).
 */
namespace Selbera.Comm.Common.Data.DataEnumeration
{
    public enum TestDataType
    {
        Unknown = -1,
        AsFound = 0,
        AsLeft = 1,
        AsFoundAndAsLeft = 2,
    }
}
