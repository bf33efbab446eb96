/*
 * Response code entry whose meaning depends on the command it answered. GetMeaningKey returns the
 * key of the first HMultipleRCDefinition whose Commands contain the command byte.
 */
namespace Selbera.Comm.HartProtocal.Common {
    public class HCommandMultipleRC : HCommandRC {
        private HMultipleRCDefinition[] _definitions = null;

        public HMultipleRCDefinition[] Definitions {
            get {
                return _definitions;
            }
        }

        public HCommandMultipleRC(byte code, HCommandRCType type, HMultipleRCDefinition[] definitions)
            : base(code, type) {
                _definitions = definitions;
        }

        /// <summary>
        /// Returns empty, not null, when there are no definitions or no list holds cmd. Null
        /// Commands lists are skipped.
        /// </summary>
        public override string GetMeaningKey(byte cmd) {
            if (_definitions != null) {
                foreach (var item in _definitions) {
                    if (item.Commands != null && System.Array.IndexOf(item.Commands, cmd) != -1) {
                        return item.MeaningKey;
                    }
                }
            }

            return string.Empty;
        }
    }
}
