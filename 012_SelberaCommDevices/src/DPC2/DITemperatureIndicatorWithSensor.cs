/*
 * Declares a serializable temperature indicator type that adds no data of its own and inherits
 * every field from DITemperatureInstrument; both constructors pass straight through to the base.
 */
using System;
using ProtoBuf;

namespace Selbera.Comm.Devices.DPC2
{
    [ProtoContract]
    public class DITemperatureIndicatorWithSensor : DITemperatureInstrument
    {
        #region Serialization Members
        #endregion

        #region Constructor/Initializing

        /// <summary>
        /// The parameterless form is for protobuf-net and for callers that set properties
        /// afterwards, so all state starts from the base defaults.
        /// </summary>
        public DITemperatureIndicatorWithSensor()
            : base()
        {
        }

        /// <summary>
        /// Passes every argument to the base constructor unchanged and in the same order, so
        /// sensor, CJC and wire settings are held only in the base.
        /// </summary>
        public DITemperatureIndicatorWithSensor(Guid id, string name, string sn, string note, string owner, string location, string model, CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output, DIXferFunction xferFunction, DITError error, DITTestInfo testInfo, Guid groupID, int resultCount, DITaskFuzzySearchKey searchKey, string manufacturer, DateTime createTime, DateTime updateTime, bool isTC, string sensorName, string sensorSN, CJCType cjcType, float fixedCjc, Wires wire, string cjcSensorName, string cjcSensorSN)
            : base(id, name, sn, note, owner, location, model, creationFlag, category, input, output, xferFunction, error, testInfo, groupID, resultCount, searchKey, manufacturer, createTime, updateTime, isTC, sensorName, sensorSN, cjcType, fixedCjc, wire, cjcSensorName, cjcSensorSN)
        {
        }

        #endregion
    }
}
