// Stand-in for NI-VISA's NationalInstruments.VisaNS, which no package registry serves: only the
// members that 005's GPIBClient calls. These machines have no GPIB board and no instrument, so
// opening any resource fails with a VisaException, as VISA does for a resource it cannot find.
using System;

namespace NationalInstruments.VisaNS
{
    [Flags]
    public enum StatusByteFlags : short
    {
        MessageAvailable = 0x10,
    }

    public class VisaException : Exception
    {
        public VisaException(string message) : base(message) { }
    }

    public abstract class Session : IDisposable
    {
        public int Timeout { get; set; }
        public abstract void Dispose();
    }

    public abstract class MessageBasedSession : Session
    {
        public int DefaultBufferSize { get; set; }
        public abstract StatusByteFlags ReadStatusByte();
        public abstract void Clear();
        public abstract byte[] ReadByteArray();
        public abstract byte[] ReadByteArray(int countToRead);
        public abstract void Write(byte[] buffer);
    }

    public class ResourceManager
    {
        public static ResourceManager GetLocalManager() { return new ResourceManager(); }

        public Session Open(string resourceName)
        {
            throw new VisaException("No VISA resource here: " + resourceName + " not found.");
        }
    }
}
