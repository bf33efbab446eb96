/*
 * Pairs a set of command numbers with one meaning key. HCommandMultipleRC scans Commands with
 * Array.IndexOf and returns MeaningKey when it finds a match.
 */
namespace Selbera.Comm.HartProtocal.Common {
    public class HMultipleRCDefinition {
        private byte[] _commands = null;
        private string _meaningKey = string.Empty;

        public byte[] Commands {
            get { return _commands; }
        }

        public string MeaningKey {
            get { return _meaningKey; }
        }

        public HMultipleRCDefinition(byte[] commands, string meaningKey) {
            _commands = commands;
            _meaningKey = meaningKey;
        }
    }
}
