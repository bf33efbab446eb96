/*
 * Holds two memory-module flags, whether the module exists and whether it is open, each a property
 * reading and writing a private field.
 */
using System;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.DPG2.Data.Enums;
using Selbera.Domain.Unity;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Data.DPG2.Datas;
using Selbera.Comm.Data;
using Selbera.Comm.Commander;
using Selbera.Comm.Devices.SCPI;
namespace Selbera.Comm.Data.DPG2
{
    /// <summary>
    /// The setters do not tie the flags together, so IsMemoryModuOpen may be true while
    /// IsMemoryModuExist is false.
    /// </summary>
    [Serializable]
    public class MemoryModuInfo
    {
        private bool _IsMemoryModuExist;
        private bool _IsMemoryModuOpen;

        public bool IsMemoryModuExist
        {
            get
            {
                return _IsMemoryModuExist;
            }
            set
            {
                _IsMemoryModuExist = value;
                
            }
        }
        public bool IsMemoryModuOpen
        {
            get
            {
                return  _IsMemoryModuOpen;
            }
            set
            {
                _IsMemoryModuOpen = value;
              
            }
        }
    }
}
