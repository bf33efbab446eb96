/*
 * Abstract protobuf-net base for the transfer functions, storing only the function type.
 */
namespace Selbera.Comm.Devices.DPC2
{
    /// <summary>
    /// Tags 100 to 102 pick the concrete subtype when deserializing, and changing them breaks data
    /// that was serialized before.
    /// </summary>
    [ProtoBuf.ProtoContract]
    [ProtoBuf.ProtoInclude(100, typeof(DIStandardXferFunction))]
    [ProtoBuf.ProtoInclude(101, typeof(DISwitchXferFunction))]
    [ProtoBuf.ProtoInclude(102, typeof(DIFormulaXferFunction))]
    public abstract class DIXferFunction
    {
        private XferFunType _funType;

        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public XferFunType FunType
        {
            get
            {
                return this._funType;
            }
            set
            {
                this._funType = value;
            }
        }

        public DIXferFunction()
        {
        }

        /// <summary>
        /// Subtype constructors pass their type here, while the parameterless constructor leaves
        /// FunType at its default.
        /// </summary>
        public DIXferFunction(XferFunType functionType)
        {
            this.FunType = functionType;
        }
    }
}
