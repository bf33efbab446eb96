/*
 * Groups RTD measurement settings as mutable public fields: sensor type, temperature unit,
 * resolution and wire connection.
 */
using Selbera.Comm.Data.Common;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPC2
{
    public class RTDConfig           //【读写分布】
    {
        public RTDSensorType RTDSensorType; 
        public Unit RTDUnit;                  //温度单位
        public int Resolution;
        public OhmWires WireType;
    }
}
