/*
 * Bundles data manager and file kinds, file count and read range fields, file identity, and
 * logger, leak-test and snapshot payloads in one serializable value type.
 */
using System;
using SnapShotStruct = Selbera.Comm.Devices.DPC2.SnapShotStruct;



namespace Selbera.Comm.Devices.PGC2
{
    [Serializable]
    public struct DataManagerStruct
    {
        public DataManagerType DataManagerType;
        public FileType FileType;
        public int FileCounts;
        public int ReadFileStart;
		public int ReadFileCount;
		public int ReadDataStart;
		public int ReadDataLength;
		public int FileDataLength;
		
		public string FileGuid;
		public string FileName;



		public DataLoggerStruct DataLoggerStruct;
        public LeakTestStruct LeakTestStruct;
        /// <summary>
        /// This field's type is the DPC2 snapshot struct, brought in through the using alias.
        /// </summary>
        public SnapShotStruct SnapShotStruct;
    }
}
