/*
 * Switch types stored as bytes: Mechanical and NPN share 0, and PNP is 1.
 */
namespace Selbera.Comm.Data.Common
{
    public enum PJBSwitchType : byte
    {
        Mechanical = 0,
        NPN = 0,
        PNP = 1
    }
}
