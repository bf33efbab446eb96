/*
 * Command whose bytes are supplied ready-made; no text encoding is applied before they are stored
 * in the base class.
 */
using System;

namespace Selbera.Comm.Commander
{
    [Serializable]
    public class iBinaryCommand : iCommand
    {
        public iBinaryCommand(byte[] command)
            : base(command)
        {

        }

        public iBinaryCommand()
            : base()
        {

        }
    }
}
