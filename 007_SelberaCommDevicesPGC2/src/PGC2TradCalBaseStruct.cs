using Selbera.Domain;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Devices.Interface;
using System.IO.Ports;
using Selbera.Comm.Commander;
using Selbera.Domain.Electricity;
using Selbera.Domain.Thermology;
using Selbera.IO.USB.HID;
using System.Drawing.Imaging;
using Newtonsoft.Json;

namespace Selbera.Comm.Devices.PGC2
{
    #region 枚举
    /// <summary>
    /// 电接点校准项
    /// </summary>
    public enum ElectricalCalItem
    {
        /// <summary>
        /// R1值
        /// </summary>
        R1,
        /// <summary>
        /// R2值
        /// </summary>
        R2,
        /// <summary>
        ///end 电接点 
        /// </summary>
        SWEnd,
        /// <summary>
        /// 测量模块mA点校准
        /// </summary>
        ImA,
        /// <summary>
        /// 测量模块mA线性校准
        /// </summary>
        ImALINE,
        /// <summary>
        /// 测量模块mV点校准
        /// </summary>
        IMV,
        /// <summary>
        /// 测量模块mV点校准将输出值清零
        /// </summary>
        IMV0,
        /// <summary>
        /// 测量模块mV点线性校准
        /// </summary>
        IMVLINE,
        /// <summary>
        /// 电输出模块mA点校准 暂不需要
        /// </summary>
        OmA,
        /// <summary>
        /// 电输出模块mA线性校准
        /// </summary>
        OmALINE,
        /// <summary>
        /// 电输出模块mV点校准
        /// </summary>
        OMV,
        /// <summary>
        /// 电输出模块mV点校准将输出值清零
        /// </summary>
        OMV0,
        /// <summary>
        /// 电输出模块mV点线性校准
        /// </summary>
        OMVLINE,
        /// <summary>
        /// 输出 电压档线性校准 设置3601或者3643 通道3
        /// </summary>
        O10v,
        /// <summary>
        /// 百分比校准0-25
        /// </summary>
        P25,
        /// <summary>
        /// 百分比校准25-15
        /// </summary>
        P2515,
        /// <summary>
        /// 百分比校准75-50
        /// </summary>
        P7550,
        /// <summary>
        /// 百分比校准50-25
        /// </summary>
        P5025,
        /// <summary>
        /// 百分比校准85-65
        /// </summary>
        P8565,
        /// <summary>
        /// 百分比校准65-55
        /// </summary>
        P6555,
        /// <summary>
        /// 百分比校准55-45
        /// </summary>
        P5545,
        /// <summary>
        /// 百分比校准45-35
        /// </summary>
        P4535,
        /// <summary>
        /// 百分比校准35-15
        /// </summary>
        P3515,
        /// <summary>
        /// 整点测量校准需要传输数字
        /// </summary>
        MEAun,
        /// <summary>
        /// 整点输出线性校准 需要传输数字
        /// </summary>
        OUTun,
        /// <summary>
        /// Members without explicit values continue counting from the one before, so inserting a
        /// member shifts the codes after it up to the next explicit value.
        /// </summary>
        FREQTARGET,
        FREQPOINT,
        FREQLINEARORG,
        FREQLINEARDAC,
        FREQLINEAR,
        //压力模块
        ExZISGBase = 0x51,//零点
        ExZISGSpan1,//校准值
        ExZISGSpan2,
        ExZISGSpan3,
        ExZISGSpan4,
        ExZISGSpan5,
        ExZISGApan1,//增益
        ExZISGApan2,
        ExZISGApan3,
        ExZISGApan4,
        ExZISGApan5,
        IADLO = 0xfa,//无效（飞行模式）
        IADHI,//无效（飞行模式）
        IAD07,
        IAD0A,
        IAD0B,
        IAD0C,
        /// <summary>
        /// UTL is 0xb1 and VTL follows as 0xb2; TADFT restarts at 0xb6 and XJ3 ends at 0xbe.
        /// </summary>
        UTL = 0xb1,//温度偏移
        VTL,
        TADFT = 0xb6,//温度系数
        TADT0,
        TADF0,
        TADFB,
        XJLO,//器件缩放系数
        XJHI,
        XJ1,//出厂压力点系数
        XJ2,
        XJ3
    }

    /// <summary>
    /// 授权音喇叭信号频率
    /// </summary>
    public enum EFrequency
    { LOW = 0, HIGH = 1, PWR = 2 };

    #endregion

}
