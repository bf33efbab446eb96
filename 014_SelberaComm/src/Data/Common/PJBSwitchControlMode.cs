/*
 * Switch control mode stored as a byte: High is 0 and Low is 1.
 */
namespace Selbera.Comm.Data.Common
{
    public enum PJBSwitchControlMode : byte
    {
        High,
        Low
    }
}
