namespace Selbera.IO.USB
{
    using System;
    using System.Windows.Forms;

    /// <summary>
    /// KeyPressEvent Arg
    /// </summary>
    public class RawInputEventArg : EventArgs
    {
        /// <summary>
        /// KeyPressEvent Arg ctor
        /// </summary>
        public RawInputEventArg(KeyPressEvent arg)
        {
            // Carries one keyboard message from ProcessRawInput to KeyPressed handlers.
            KeyPressEvent = arg;
        }
        /// <summary>
        /// KeyPressEvent 
        /// </summary>
        public KeyPressEvent KeyPressEvent { get; private set; }
    }
}
