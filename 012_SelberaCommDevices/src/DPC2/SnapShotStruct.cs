/*
 * Pairs a snapshot's file information with the image itself, held as a System.Drawing.Image.
 */
using System;
using System.Drawing;

namespace Selbera.Comm.Devices.DPC2
{
    [Serializable]
    public struct SnapShotStruct
    {
        public SnapShotFileInfo  SnapShotFileInfo;
        public Image             SnapShotImage;
    }
}
