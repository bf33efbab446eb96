/*
 * Carries memory status values as a serializable object: an interval, an item count, a storage
 * percentage and a log state, each a property over a private field with no checks or conversion.
 */
using System;
using Selbera.Comm.Core;
using Selbera.Comm.Devices.DPG2.Data.Enums;
using Selbera.Domain.Unity;
using Selbera.Comm.Data.DPG2.Datas;
using Selbera.Comm.Data;
using Selbera.Comm.Devices.SCPI;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Commander;

namespace Selbera.Comm.Data.DPG2
{
    [Serializable]
    public class MemoryState
    {
        /// <summary>
        /// None of the setters validates, so a negative interval or count is stored as given.
        /// </summary>
        private int _TimeSpan;
        private int _ItemCount;
        /// <summary>
        /// The percentage and the log state are kept as strings, so callers parse them; nothing
        /// here checks their format.
        /// </summary>
        private string _StorgePercentage;
        private string _LogIsOpen;
        /// <summary>
        /// 存储默认时间
        /// </summary>
        public int TimeSpan
        {
            get
            {
                return _TimeSpan;
            }
            set
            {
                _TimeSpan = value;
            }
        }
        public int ItemCount
        {
            get
            {
                return _ItemCount;
            }
            set
            {
                _ItemCount = value;
            }
        }
        /// <summary>
        /// 存储百分比
        /// </summary>
        public string StorgePercentage
        {
            get
            {
                return _StorgePercentage;
            }
            set
            {
                _StorgePercentage = value;
            }
        }
        public string LogIsOpen
        {
            get
            {
                return _LogIsOpen;
            }
            set
            {
                _LogIsOpen = value;
            }
        }
    }
}
