using System;

namespace Selbera.Comm.Devices
{
    /// <summary>
    /// When a command's answer is complete: at the first received data, or only when the end
    /// marker arrives after several parts.
    /// </summary>
    public enum ValueReturnMode
    {
        AtReceiveData = 0,
        ReceiveContinue = 1,
    }

    /// <summary>
    /// Marks a reply parser with the command it reads: the command, a description or the wait in
    /// ms with the end marker, and how the answer returns.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class ConnectionInvokeAttribute : Attribute
    {
        public ConnectionInvokeAttribute(string command, string description, ValueReturnMode mode)
        {
            Command = command;
            Description = description;
            Mode = mode;
        }

        public ConnectionInvokeAttribute(string command, int timeout, string endMark, ValueReturnMode mode)
            : this(command, null, mode)
        {
            Timeout = timeout;
            EndMark = endMark;
        }

        public string Command { get; private set; }
        public string Description { get; private set; }
        public int Timeout { get; private set; }
        public string EndMark { get; private set; }
        public ValueReturnMode Mode { get; private set; }
    }
}
