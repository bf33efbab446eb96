/*
 * Bundles a task group, its instrument, and lists of task headers, results and result headers. The
 * lists stay null until they are assigned.
 */
using System.Collections.Generic;

namespace Selbera.Comm.Devices.DPC2
{
   using System;

    [Serializable]
   public struct TaskStruct
   {
      public  DITGroup DITGroup;
      public  TaskInstrument       TaskInstrument;
      public  List<DITTaskHeader>  DITTaskHeaders;
      public  List<DITResultInfo>  DITResultInfos;
      public  List<DITRsultInfoHeader> DITRsultInfoHeaders;
   }
}
