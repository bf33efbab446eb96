using System;
using System.Collections.Generic;
using System.Drawing;

namespace Selbera.Comm.Devices.PGC2.PSVTest
{
    /// <summary>
    /// Unlike the other file infos, numbers and times here are typed. A default value has zero
    /// counts and DateTime.MinValue times.
    /// </summary>
    public struct PSVTestFileInfo
    {
        /// <summary>
        ///  唯一编号
        /// </summary>
        public string Guid{get;set;}

        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }


        /// <summary>
        /// 操作者
        /// </summary>
        public string Operator{get;set;}

        /// <summary>
        /// 测试时间
        /// </summary>
        public int TestTimeSeconds{get;set;}

        /// <summary>
        /// 单位ID
        /// </summary>
        public int UnitID{get;set;}

        /// <summary>
        /// 类型
        /// </summary>
        public int PType{get;set;}

        /// <summary>
        /// 小数位数
        /// </summary>
        public int Decimals{get;set;}

        /// <summary>
        /// 数据数量
        /// </summary>
        public int ActualCount{get;set;}

        /// <summary>
        /// 开始压力和时间时间
        /// </summary>
        public DateTime StartPTime { get; set; }

        /// <summary>
        /// 最大压力
        /// </summary>
        public double MaxP { get; set; }

        /// <summary>
        /// 最大压力和时间
        /// </summary>
        public DateTime MaxPTime { get; set; }

        /// <summary>
        /// 小数符号
        /// </summary>
        public string DecimalSymbolIndex{get;set;}

        /// <summary>
        /// 日期格式
        /// </summary>
        public string DateFormat{get;set;}

        /// <summary>
        /// 时间格式
        /// </summary>
        public string TimeFormat{get;set;}
    }

    /// <summary>
    /// The header, data lists and image are null or empty in a default value, so set them before
    /// use.
    /// </summary>
    public struct PSVTestStruct
    {
        /// <summary>
        /// 文件信息
        /// </summary>
        public PSVTestFileInfo PSVTestFileInfo;

        /// <summary>
        /// 表头
        /// </summary>
        public PSVTestHeader PSVTestHeader;

        /// <summary>
        /// 数据
        /// </summary>
        public PSVTestData PSVTestData;

        /// <summary>
        /// 图片
        /// </summary>
        public Image PSVTestImage;
    }

    /// <summary>
    /// PSVTestData
    /// </summary>
    [Serializable]
    public struct PSVTestData
    {
        /// <summary>
        /// Null in a default value. Each list must be created before adding readings.
        /// </summary>
        public List<string> DataDate;

        public List<double> PressureValue;
    }

    /// <summary>
    /// Captions that pair by name with the lists in PSVTestData.
    /// </summary>
    [Serializable]
    public struct PSVTestHeader
    {
        /// <summary>
        /// 采集日期
        /// </summary>
        public string DataDate;

        /// <summary>
        ///压力原始值
        /// </summary>
        public string PressureRange;

    }
}
