using Selbera.Comm.Data.Common;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPC2
{
    public class TCConfig
    {
        public TCSensorType TCSensorType;
        public Unit TCUnit;                        //温度单位
        public int Resolution;                    //分辨率
        public CJCType CJCType;            //冷端补偿类型
        /// <summary>
        /// Only meaningful for the cold junction type that treats the input as a fixed value.
        /// </summary>
        public double CJCValue;            //冷端补偿当作常温输入时值 //二级参数
        /// <summary>
        /// The external cold junction's RTD and its wires (Ext and TCAdapter only).
        /// </summary>
        public RTDSensorType ExaRTDType;
        public OhmWires WireType;
    }
}
