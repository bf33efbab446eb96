/*
 * Plain data holders for one channel's statistics, for paired A/B readings and for the matching
 * A/B channel configuration. They hold no logic and every field is public and mutable. The
 * measurement and configuration structs are marked Serializable, so their field sets form a
 * serialized shape.
 */
using Selbera.Domain;
using Selbera.Domain.Mechanics;
using Selbera.Domain.Thermology;
using System.Runtime.InteropServices;

namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// Sequential layout keeps the fields in their declared order when the struct is marshalled.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    [System.Serializable]
    public struct ChannelRange
    {
        public double MinValue;
        public double MaxValue;
        public double AvgValue;
        public double PeakValue;
        public double StandardDeviation;
        public string ChannelUnit;
    }

    /// <summary>
    /// Each quantity comes as an A/B pair, and the TC and RTD groups also hold a third result field
    /// next to the two channel values.
    /// </summary>
    [System.Serializable]
    public struct DDTMeasure
    {
        public Pressure PressureValueA;
        public Pressure PressureValueB;
        public Pressure DifferencePressure;
        public Pressure AtmosphereValue;
        public Temperature AtmTemperature;
        public Temperature DifferenceTemperature;

        public Humidity HumidityA;
        public Humidity HumidityB;

        public TCMeasureResult TCMeasureValueA;
        public TCMeasureResult TCMeasureValueB;
        public TCMeasureResult TCMeasureResult;

        public RTDMeasureResult RTDMeasureValueA;
        public RTDMeasureResult RTDMeasureValueB;
        public RTDMeasureResult RTDMeasureResult;
    }

    [System.Serializable]
    public struct DDTMeasureConfig
    {
        //测量通道的配置
        public PressureRange PressureAConfig;    //DTM通道A的压力配置
        public PressureRange PressureBConfig;    //DTM通道B的压力配置

        public ATMConfig ATMConfig;

        public TCConfig TCAConfig;				//TC通道A测量配置
        public TCConfig TCBConfig;				//TC通道B测量配置

        public RTDConfig RTDAConfig;				//RTD通道A测量配置
        public RTDConfig RTDBConfig;				//RTD通道B测量配置

        //EXTERNAL INPUT 的配置的上下线
        public Humidity HumidityAConfig;	//外挂TM_HM通道A测量配置
        public Humidity HumidityBConfig;	//外挂TM_HM通道B测量配置
    }
}
