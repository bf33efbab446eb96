using System;

namespace Selbera.Comm.Devices.DPCEX
{
    /// <summary>
    /// DataManagerStruct 文件管理模块信息结构体
    /// </summary>
    [Serializable]
    public struct DataManagerStruct
    {
        /// <summary>
        /// 文件管理模块功能类型
        /// </summary>
        public DataManagerType DataManagerType;

        /// <summary>
        /// 文件类型
        /// </summary>
        public FileType FileType;

        /// <summary>
        /// 文件总条数(数据记录模块)
        /// </summary>
        public int FileCounts;

        /// <summary>
        /// 读取文件起始索引
        /// </summary>
        public int ReadFileStart;

        /// <summary>
        /// 读取文件条数
        /// </summary>
        public int ReadFileCount;

        /// <summary>
        /// 读取点数据的起始点位置
        /// </summary>
        public int ReadDataStart;

        /// <summary>
        /// 读取点数据的长度
        /// </summary>
        public int ReadDataLength;

        /// <summary>
        /// 单个文件的记录点数(数据记录模块)
        /// </summary>
        public int FileDataLength;

        /// <summary>
        /// 文件Guid
        /// </summary>
        public string FileGuid;

        /// <summary>
        /// 文件名
        /// </summary>
        public string FileName;
        /// <summary>
        /// 数据记录仪文件头信息
        /// </summary>
        public DataLoggerStruct DataLoggerStruct;

        /// <summary>
        /// 密封性结果文件信息
        /// </summary>
        public LeakTestStruct LeakTestStruct;

        /// <summary>
        /// 安全阀测试结果文件信息
        /// </summary>
        public PSVTestStruct SafetyValveTestStruct;

        /// <summary>
        /// 过程测试文件
        /// </summary>
        public SnapShotStruct SnapShotStruct;

    }


}
