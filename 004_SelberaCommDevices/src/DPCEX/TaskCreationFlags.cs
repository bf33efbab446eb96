/*
 * Values are implicit: Local 0, Remote 1, AMS 2, so reordering changes them.
 */
using Selbera.Comm.Devices.DPCEX.Data.Enums;

namespace Selbera.Comm.Devices.DPCEX
{
    public enum TaskCreationFlags
    {
        Local,
        Remote,
        AMS
    }
}
