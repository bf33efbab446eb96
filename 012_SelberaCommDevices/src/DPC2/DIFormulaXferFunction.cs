/*
 * Holds a transfer function defined by text formulas: an input range with its formula and an
 * output range with its formula, kept alongside the function type stored by the base class.
 * protobuf-net creates instances through the empty constructor, while code builds them fully
 * through the five-argument one.
 */
namespace Selbera.Comm.Devices.DPC2 {
    [global::ProtoBuf.ProtoContractAttribute()]
    public class DIFormulaXferFunction : DIXferFunction {
        private DITRange _inputInfo;

        private string _InputFormula = string.Empty;

        private DITRange _outputInfo;

        private string _OutputFormula = string.Empty;

        /// <summary>
        /// IsRequired makes protobuf-net write all four members even when they hold their default
        /// values.
        /// </summary>
        [global::ProtoBuf.ProtoMemberAttribute(1, IsRequired=true)]
		public DITRange InputInfo
		{
			get { return _inputInfo; }
			set { _inputInfo = value; }
		}

        [global::ProtoBuf.ProtoMemberAttribute(2, IsRequired=true)]
		public string InputFormula
		{
			get { return _InputFormula; }
			set { _InputFormula = value; }
		}

        [global::ProtoBuf.ProtoMemberAttribute(3, IsRequired=true)]
		public DITRange OutputInfo
		{
			get { return _outputInfo; }
			set { _outputInfo = value; }
		}

        [global::ProtoBuf.ProtoMemberAttribute(4, IsRequired=true)]
		public string OutputFormula
		{
			get { return _OutputFormula; }
			set { _OutputFormula = value; }
		}


        public DIFormulaXferFunction() { }
        public DIFormulaXferFunction(  XferFunType functionType, DITRange input,DITRange output, string inputFormula, string outputFormula)
            : base(functionType) {
            this.InputInfo = input;
            this.OutputInfo = output;
            this.InputFormula = inputFormula;
            this.OutputFormula = outputFormula;
        }


    }
}
