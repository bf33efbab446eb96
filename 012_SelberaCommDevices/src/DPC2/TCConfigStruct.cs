using Selbera.Comm.Data.Common;
using Selbera.Domain;

namespace Selbera.Comm.Devices.DPC2
{
    public struct TCConfigStruct
    {
        public TCSensorType TCSensorType;
        public Unit TCUint;                        //温度单位
        public int Resolution;                    //分辨率
        public CJCType CJCType;            //冷端补偿类型
        /// <summary>
        /// Only meaningful for the cold junction type that treats the input as a fixed value.
        /// </summary>
        public double CJCValue;            //冷端补偿当作常温输入时值 //二级参数
    }
}
