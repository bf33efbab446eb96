/*
 * Transfer function subtype that adds no data, so only the inherited function type is serialized.
 */
namespace Selbera.Comm.Devices.DPC2
{
    [ProtoBuf.ProtoContract]
    public class DISwitchXferFunction : DIXferFunction
    {
        public DISwitchXferFunction()
        {
        }

        public DISwitchXferFunction(XferFunType functionType)
            : base(functionType)
        {
        }
    }
}
