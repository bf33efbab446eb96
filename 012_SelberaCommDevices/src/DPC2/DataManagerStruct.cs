using System;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// Being a struct, every assignment copies all fields including the nested log, leak test and
    /// snapshot structs, so edit the stored copy, not a local one.
    /// </summary>
    [Serializable]
    public struct DataManagerStruct
    {
        //GD设置参数------------------1 变量保存格式为 0x0001 - 0x0010
        public DataManagerType DataManagerType; //设置设备获取数据类型 0x0001 索引
        public FileType FileType; //设置获取的数据项类型 0x0002
        public int FileCounts; //文件的总个数 0x0003

        //GD设置参数------------------1 变量保存格式为 0x0001 - 0x0010
        public int ReadFileStart;  //读文件信息起始文件序号 0x0004
        /// <summary>
        /// ReadFileStart and ReadFileCount page through file info, while ReadDataStart and
        /// ReadDataLength page through one file's data up to FileDataLength.
        /// </summary>
        public int ReadFileCount; //读文件信息文件数量 0x0005
        public int ReadDataStart; //读文件数据起始地址 0x0006
        public int ReadDataLength; //读文件数据数据长度 0x0007
        public int FileDataLength; //文件数据总长度 0x0008
        /// <summary>
        /// FileGuid and FileName are strings, so they are null in a default instance.
        /// </summary>
        public string FileGuid; //设备正在搬炉的文件GUID 0x0009
        public string FileName; //设备文件数据名称 0x000A
        //data logger
        public DataLoggerStruct DataLoggerStruct;
        //leak test
        public LeakTestStruct LeakTestStruct;
        //【snap shot】【flash 文件】
        public SnapShotStruct SnapShotStruct;
        //methane detector
        public MethaneDetectorStruct MethaneDetectorStruct;
        //【sphygmomanometer】
        public SphygmomanoterStruct SphygmomanoterStruct;
    }
}
