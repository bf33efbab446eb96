using System;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// the data received event args with the HartError.
    /// </summary>
    public class HartErrorReceivedEventArgs : EventArgs
    {
        /// <summary>
        /// The error between Xmas and HartDevice. 
        /// </summary>
        public HartError Error
        {
            get { return _Error; }
        }
        private readonly HartError _Error = null;

        /// <summary>
        /// The error is stored as given, including null. HartError.IsNullOrNoError treats null as
        /// no error.
        /// </summary>
        public HartErrorReceivedEventArgs(HartError err)
        {
            _Error = err;
        }
    }
}
