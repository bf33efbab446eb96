/*
 * Pairs a response code byte with its type and a meaning key, using the undefined key when none is
 * given.
 */
namespace Selbera.Comm.HartProtocal.Common {
    public class HCommandRC {
        private byte _code;
        private HCommandRCType _type;
        private string _meaningKey;

        public byte Code {get {return _code;}}
        public HCommandRCType Type {get {return _type;}}
        public string MeaningKey {get {return _meaningKey;}}

        public HCommandRC(byte code, HCommandRCType type) {
            _code = code;
            _type = type;
            _meaningKey = HCommandResponseCodes.RC_Undefined_KEY;
        }
        public HCommandRC(byte code, HCommandRCType type, string meaningKey) {
            _code = code;
            _type = type;
            _meaningKey = meaningKey;
        }

        /// <summary>
        /// The base version ignores cmd and returns the stored key for every command; a subclass
        /// can override it to choose a key per command.
        /// </summary>
        public virtual string GetMeaningKey(byte cmd) {
            return _meaningKey;
        }
    }
}
