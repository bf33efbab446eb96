/*
 * Declares the value types that DPC2 code passes around for measurements and device checks.
 * MeasureStruct bundles a reading of every kind with a measure channel type and a source channel
 * type. Enums cover PA blocks and process items, passwords, pressure mode, process direction,
 * self-test functions and their results. ProfileStruct names one profile entry.
 */
using System;
using Selbera.Comm.Data.Common;
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;

namespace Selbera.Comm.Devices.DPC2
{
    [Serializable]
    public struct MeasureStruct
    {
        /// <summary>
        /// Every reading kind has its own field side by side, and a struct has no constructor here,
        /// so any field nobody sets keeps its type's default value.
        /// </summary>
        public MeasureChannelType  MeasureChannelType;
        public SourceChannelType   SourceChannelType;
        //温度
        public TCFullInfo          TCFullInfo;
        //电阻
        public RTDFullInfo         RTDFullInfo;
        //电气
        public ACMFullInfo         ACMFullInfo;
        //压力
        public Pressure            PressureValueA;
        public Pressure            PressureValueB;
        public Pressure            DifferencePressure;
        public Pressure            AtmosphereValue;
        public Temperature         AtmTemperature;
        //差温
        public Temperature         DifferenceTemperature;
        //物理量
        public PhysicalQuantity    Electricity;
        //工厂自定义单位
        public ValueAndUnit        ValueAndUnit;
        public ValueAndUnit        OriginalValue;
    }

    /// <summary>
    /// The numbers do not follow the name order: TB1 is 3 and TB2 is 4, while FB1 and FB2 come
    /// after them at 5 and 6.
    /// </summary>
    public enum PABlockType
    {
        PB  = 0,
        FB  = 1,  //功能块相关
        TB  = 2,  //转换块相关
        TB1 = 3,  //转换块相关
        TB2 = 4,  //转换块相关
        FB1 = 5,  //功能块相关
        FB2 = 6,  //功能块相关
    }

    /// <summary>
    /// UnKnown is 0, so a zero-initialised PAProcessItem reads as UnKnown.
    /// </summary>
    [Serializable]
    public enum PAProcessItem
    {
        UnKnown          = 0,
        PRIMARY_VALUE    = 1,
        SENSOR_VALUE     = 2,
        SECONDARY_VALUE_1 = 3,
        TRIMMED_VALUE    = 4,
        SECONDARY_VALUE_2 = 5,
        OUT              = 6,
    }
    //密码
    [Serializable]
    public enum PasswordType
    {
        /// <summary>
        /// Both members carry fixed, large numeric values, so default(PasswordType), which is 0,
        /// equals neither member.
        /// </summary>
        FACTORY = 0xE91,
        USER    = 0x1E240,
    }
    //压力模式
    public enum PressureModelType
    {
        /// <summary>
        /// Ext_A is 0, so it is the default pressure mode.
        /// </summary>
        Ext_A = 0,
        Ext_B = 1,
    }

    //升降方向
    public enum ProcessDirection
    {
        /// <summary>
        /// Unkown is -1, so the zero default is UP, not Unkown.
        /// </summary>
        Unkown = -1,
        UP     = 0,
        DOWN   = 1,
    }
    //配置
    [Serializable]
    public struct ProfileStruct
    {
        /// <summary>
        /// Addresses one entry by file, section and key, with its value as text; all four strings
        /// are null until set.
        /// </summary>
        public String FilePath;
        public String Section;
        public String Key;
        public String Value;
    }
    //功能
    public enum ProgramFunction
    {
        /// <summary>
        /// The Description attributes carry display text that can be read through reflection; the
        /// codes run in order from 0x00 to 0x09.
        /// </summary>
        [System.ComponentModel.Description("测试主界面")]
        Main       = 0x00,
        [System.ComponentModel.Description("屏幕坏点")]
        BadPixel   = 0x01,
        [System.ComponentModel.Description("屏幕触摸")]
        Touch      = 0x02,
        [System.ComponentModel.Description("扬声器")]
        Speaker    = 0x03,
        [System.ComponentModel.Description("屏幕亮度")]
        Brightness = 0x04,
        [System.ComponentModel.Description("WIFY")]
        WIFI       = 0x05,
        [System.ComponentModel.Description("LAN")]
        LAN        = 0x06,
        [System.ComponentModel.Description("蓝牙低功耗")]
        BLE        = 0x07,
        [System.ComponentModel.Description("USB存储")]
        USBFlashDisk   = 0x08,
        [System.ComponentModel.Description("按键")]
        KeyBoard   = 0x09,
    }
    //功能测试结果
    public enum ProgramFunctionCheckResult
    {
        [System.ComponentModel.Description("未测试")]     NoTest   = 0,
        [System.ComponentModel.Description("测试通过")]   TestPass = 1,
        [System.ComponentModel.Description("测试未通过")] TestFail = 2,
        [System.ComponentModel.Description("测试异常")]   Unknow   = 3,
        /// <summary>
        /// NotTest is an alias with the same value 0 as NoTest, so Enum.GetName or ToString on 0
        /// may return either name, and Description lookup by value may not find NoTest's attribute.
        /// </summary>
        NotTest = NoTest,
    }
}
