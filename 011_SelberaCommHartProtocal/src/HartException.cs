using System;
using System.Linq;

namespace Selbera.Comm.HartProtocal
{
    /// <summary>
    /// The class HartException indicates an errors during applicaiton using the Xmas Framework.
    /// </summary>
    public class HartException : Exception
    {
        /// <summary>
        /// The error that caused from Xmams, or Hart or hardware.
        /// </summary>
        private HartError _Error;

        /// <summary>
        /// The error that caused from Xmams, or Hart or hardware.
        /// </summary>
        public HartError Error
        {
            get { return _Error; }
            set { _Error = value; }
        }

        /// <summary>
        /// Here is the constructor to init this class.
        /// </summary>
        /// <param name="hartError"></param>
        public HartException(HartError hartError)
        {
            // The base constructor gets no text, so Exception.Message is the framework default.
            // The device detail can only be reached through Error.
            this.Error = hartError;
        }
    }
}
