using System;
using Selbera.Domain;
using Selbera.Comm.Core;
using Selbera.Comm.Data.Common;
using Selbera.Domain.Mechanics;
using Selbera.Domain.DataProcessing;
using Selbera.Comm.Devices.Interface;
using System.Drawing;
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
    /// Cast from the device's integer gear code; the order of members is the protocol value.
    /// </summary>
    public enum SwitchGear { mA, V };

    /// <summary>
    /// 基准源类型
    /// </summary>
    public enum ERefBoardType
    {
        /// <summary>
        /// 5点基准源
        /// </summary>
        FIVE,
        /// <summary>
        /// 2点基准源
        /// </summary>
        TWO
    }

    /// <summary>
    /// 电接点校验点类型
    /// </summary>
    public enum ECheckType { Point, Curve };

    /// <summary>
    /// The numeric values are part of the device protocol; NULL (-1) is local and marks an empty
    /// reply.
    /// </summary>
    public enum ExternalModuleType
    {
        NULL = -1,
        Telveria_Reserved = 1,
        Unuse = 0,
        Stab = 2,
        Default = 3,
        Gauge = 4,
        Pump = 5
    }
    #endregion

    #region 结构体
    /// <summary>
    /// Field filled by each query: Measure? fills everything except AtmPressure in
    /// GetPressureStruct, and PRESsure? All fills pressure, type and barometric pressure.
    /// </summary>
    public struct PressureStruct
    {
        /// <summary>
        /// Measure?
        /// </summary>
        public Pressure Pressure;
        /// <summary>
        /// PRESsure? All
        /// </summary>
        public Pressure AtmPressure;
        /// <summary>
        /// Measure?
        /// </summary>
        public PressureType PressureType;
        /// <summary>
        /// Measure?
        /// </summary>
        public Domain.Thermology.Temperature Temperature;
        /// <summary>
        /// Measure?
        /// </summary>
        public PhysicalQuantity Electricity;
    }

    /// <summary>
    /// Sent as integer codes 0, 1 and 2; the order must stay fixed.
    /// </summary>
    public enum MeasureItem
    {
        /// <summary>
        /// Measure item mA
        /// </summary>
        I,
        /// <summary>
        /// Measure item V
        /// </summary>
        V,
        /// <summary>
        /// Measure item Switch
        /// </summary>
        T
    }
    public struct MeasureStruct
    {
        public bool IsCal;
        /// <summary>
        /// 当前测量项
        /// </summary>
        public MeasureItem MeasureItem;

        /// <summary>
        /// 开关的档位
        /// </summary>
        public SwitchGear SwitchGear;
        /// <summary>
        /// 读取出来的值讯
        /// </summary>
        public double MeasureValue;
        /// <summary>
        /// 读取出来的单位
        /// </summary>
        public Unit MeasureUnit;
        #region cal
        /// <summary>
        /// 单点校准值
        /// </summary>
        public double SingleCorrect;
        /// <summary>
        /// 多点校准值
        /// </summary>
        public double MultipleCorrect;
        /// <summary>
        /// 校准之前的值
        /// </summary>
        public double LinearCorrect;
        /// <summary>
        /// 校准之后的值（校准值）
        /// </summary>
        public double OriginalValue;
        #endregion
    }

    /// <summary>
    /// 滤波器开关
    /// </summary>
    public enum FilterMode
    {
        /// <summary>
        /// 一阶
        /// </summary>
        FIRST_ORDER = 1,
        /// <summary>
        /// 窗口
        /// </summary>
        MULTIPLE_WINDOW = 2
    }

    /// <summary>
    /// Coefficient is used only in FIRST_ORDER mode; the extremum count and window size only in
    /// window mode.
    /// </summary>
    public struct FilterStruct
    {
        public FilterMode FilterMode;
        /// <summary>
        /// &lt;=1
        /// </summary>
        public double FilterCoefficient;
        /// <summary>
        /// &lt;0 &lt;=0.5
        /// </summary>
        public double RemoveExtremumLogarithm;
        /// <summary>
        /// &gt;2
        /// </summary>
        public double FilterWindowSize;
    }

    /// <summary>
    /// 电接点测校缩放
    /// </summary>
    public enum ScaleFunction
    {
        /// <summary>
        /// 自动设置
        /// </summary>
        AUTO = 0,
        /// <summary>
        /// 线性
        /// </summary>
        LINEAR = 1,
        /// <summary>
        /// 平方根
        /// </summary>
        SQRT = 2,
        /// <summary>
        /// 对数
        /// </summary>
        LOG = 3
    }

    public struct ScaleStruct
    {
        /// <summary>
        /// 缩放值开50 关49
        /// </summary>
        public ScaleFunction ScaleFunction;

        /// <summary>
        /// 输入值下限
        /// </summary>
        public double InputLower;
        /// <summary>
        /// 输入值上限
        /// 输入值上下限必须不大于（-10000,10000）且必须不小与0.0001,且输入值下限必须小于输入值上限
        /// </summary>
        public double InputUpper;

        /// <summary>
        /// 输出值下限
        /// </summary>
        public double OutputLower;
        /// <summary>
        /// 输出值上限
        /// 输出值上下限必须不大于（-10000,10000）且必须不小与0.0001,且输出值下限必须小于输出值上限
        /// </summary>
        public double OutputUpper;
        /// <summary>
        /// 输出值的单位
        /// </summary>
        public Unit OutputUnit;
        /// <summary>
        /// 输出值小数位
        /// 0-6的整数
        /// </summary>
        public int OutputDigits;
    }
    /// <summary>
    /// 压力分辨率
    /// </summary>
    public enum PressureResolution
    {
        /// <summary>
        /// 3位
        /// </summary>
        Three = 3,
        /// <summary>
        /// 4位
        /// </summary>
        Four = 4,
        /// <summary>
        /// 5位
        /// </summary>
        Five = 5,
    }

    public enum NetworkMode
    {
        wan = 0,
        ethernet = 1
    }

    public enum ActionMode
    {
        auto = 0,
        manual = 1,
    }

    public enum Mode
    {
        IP = 0,
        PND = 1,
    }

    /// <summary>
    /// Marked as flags, but the values are a plain list; the name is sent as text, not combined as
    /// bits.
    /// </summary>
    [Flags]
    public enum VersionType
    {
        APPLication = 0,
        REGistry = 1,
        BOOTloader = 2,
        FIRMware = 3,
    }

    public struct BatteryInformation
    {
        public double CurrentEnergy;
        public double TotalEnergy;
        public Voltage Voltage;
        public double Current;
    }

    public struct LeakTestStruct
    {
        public LeakTestHeader LeakTestHeader;
        public LeakTestData LeakTestData;
    }
    #endregion
}
