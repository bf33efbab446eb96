/*
 * Defines the temperature indicator as a concrete temperature instrument that adds no settings of
 * its own. Its constructor passes every argument, including the thermocouple, sensor,
 * cold-junction and wiring values, unchanged to the base. protobuf-net tells it apart from the
 * other temperature instruments only by ProtoInclude tag 200.
 */
using System;

namespace Selbera.Comm.Devices.DPC2 {
    [global::ProtoBuf.ProtoContract]
    public class DITemperatureIndicator : DITemperatureInstrument {
        public DITemperatureIndicator() { }
        public DITemperatureIndicator(Guid Id,
            string name, string sn, string note, string owner, string location, string model,
            CreationFlag creationFlag, InstrumentCategory category, DITRange input, DITRange output,
            DIXferFunction xferFunction, DITError error, DITTestInfo testInfo,
            Guid groupId, int resultCount, DITaskFuzzySearchKey searchKey, String manufacturer,
            DateTime createTime, DateTime updateTime,
            bool isTC, string sensorName, string sensorSN, CJCType cjcType, float fixedCjc, Wires wire,
            String cjcSensorName, String cjcSensorSN)
            : base(Id,
            name, sn, note, owner, location, model,
            creationFlag, category, input, output,
            xferFunction, error, testInfo,
            groupId, resultCount, searchKey, manufacturer,
            createTime, updateTime,
            isTC, sensorName, sensorSN, cjcType, fixedCjc, wire,
            cjcSensorName, cjcSensorSN) {
        }
    }
}
