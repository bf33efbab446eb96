/*
 * Lists feature, pressure-card feature, loader-version and application identifiers as serializable
 * enums. None sets explicit values, so each member's number is its position counting from zero.
 * Inserting or reordering members changes which name a stored or exchanged number maps to.
 */
using System;

namespace Selbera.Comm.Devices.DPC2
{
    [Serializable]
    public enum FeatureEnum
    {
        ALL,
        HART,
        TASK,
        DataLogger,
        BLE,
        Aging,
        AirTightness,
        FieldBus,
        Fluke,
        Ext_CC,
        Ext_CO,
        ATM,
        Pressure,
        ACM
    }

    /// <summary>
    /// 压力卡的特性功能枚举
    /// </summary>
    [Serializable]
    public enum FeatureDDTEnum
    {
        ALL,
        HUMIdity,
        ATM,
        Pressure,
        BLE,
        Aging,
    }

    [Serializable]
    public enum LoaderVersionType
    {
        EM,
        ES,
        TMS,
        CC,
        CO,
        /// <summary>
        /// AC/DC Voltage Mesurement module
        /// </summary>
        ACM,
        /// <summary>
        /// DTM follows ACM, so its value is 6.
        /// </summary>
        DTM
    }

    [Serializable]
    public enum APPlicationEnum
    {
        PSVTest,
        LeakTest,
        AnologTransmitter,
        DifferentialPressureModule,
        MultiChannelController,
        ThermalCalculator,
        SensorLibrary,
        PressureUnitConverter,
        HARTCommunicator
    }

}
