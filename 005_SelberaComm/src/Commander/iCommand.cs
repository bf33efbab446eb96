/*
 * Base of all commands. It holds the bytes to send and the encoding used to render them as text.
 * Subclasses set both through the protected constructors or setters, and the encoding defaults to
 * Encoding.Default.
 */
using System;
using System.Text;

namespace Selbera.Comm.Commander
{
    [Serializable]
    public abstract class iCommand
    {
        private Encoding _encoding = Encoding.Default;
        public Encoding Encoding
        {
            get
            {
                return _encoding;
            }
            protected set
            {
                _encoding = value;
            }
        }

        private byte[] _data = new byte[0];
        public byte[] Data
        {
            get
            {
                return _data;
            }
            protected set
            {
                _data = value;
            }
        }

        protected iCommand(byte[] command)
        {
            this.Data = command;
        }

        protected iCommand(byte[] command, Encoding encoding)
        {
            this.Data = command;
            this.Encoding = encoding;
        }

        protected iCommand()
        {

        }

        public string GetCommandString()
        {
            // Decodes Data with this command's Encoding, so for binary frames the text is only a
            // byte-by-byte rendering.
            return Encoding.GetString(Data);
        }

        public byte[] GetCommandBytes()
        {
            // Returns the stored array itself, so changes by the caller affect the command.
            return Data;
        }
    }
}
