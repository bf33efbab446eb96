/*
 * Identifies a snapshot by its Guid, name and time, all stored as strings.
 */
using System;

namespace Selbera.Comm.Devices.DPC2
{
    [Serializable]
    public struct SnapShotFileInfo
    {
        public String Guid;
        public String Name;
        public String Time;
    }
}
