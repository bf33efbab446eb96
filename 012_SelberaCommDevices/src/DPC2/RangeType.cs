/*
 * Tells whether a range is the original one or the displayed one; OriginalRange is the default.
 */
using System;

namespace Selbera.Comm.Devices.DPC2
{
   [Serializable]
   public enum RangeType
   {
      OriginalRange  = 0,
      DisplayedRange = 1,
   }
}
