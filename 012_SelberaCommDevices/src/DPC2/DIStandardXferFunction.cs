/*
 * Transfer function that adds an input and an output DITRange to the base function type, with both
 * ranges serialized by protobuf-net.
 */
namespace Selbera.Comm.Devices.DPC2
{
    [ProtoBuf.ProtoContract]
    public class DIStandardXferFunction : DIXferFunction
    {
        private DITRange _inputInfo;
        private DITRange _outputInfo;

        /// <summary>
        /// Field numbers 1 and 2 identify these ranges inside this subtype's message and do not
        /// clash with the base class's own member 1.
        /// </summary>
        [ProtoBuf.ProtoMember(1, IsRequired = true)]
        public DITRange InputInfo
        {
            get
            {
                return this._inputInfo;
            }
            set
            {
                this._inputInfo = value;
            }
        }

        [ProtoBuf.ProtoMember(2, IsRequired = true)]
        public DITRange OutputInfo
        {
            get
            {
                return this._outputInfo;
            }
            set
            {
                this._outputInfo = value;
            }
        }

        /// <summary>
        /// The parameterless constructor leaves both ranges at their defaults for protobuf-net to
        /// fill during deserialization.
        /// </summary>
        public DIStandardXferFunction()
        {
        }

        public DIStandardXferFunction(
            XferFunType functionType,
            DITRange input,
            DITRange output)
            : base(functionType)
        {
            this.InputInfo = input;
            this.OutputInfo = output;
        }
    }
}
