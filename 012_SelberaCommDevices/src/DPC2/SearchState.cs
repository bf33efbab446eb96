/*
 * Serializable search commands, numbered Start 0, Stop 1 and Zero 2.
 */
using System;

namespace Selbera.Comm.Devices.DPC2
{
   [Serializable]
   public enum SearchState
   {
      Start,
      Stop,
      Zero,
   }
}
