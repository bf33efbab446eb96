// Stand-in for the instruments the comm layer talks to (no instrument exists on these machines):
// the shared part of every simulated instrument. It keeps the instrument's state (Values, which
// tests set and drivers write), cuts the bytes it receives into requests at its terminators,
// records them and answers each from its state. Hosts (InstrumentHosts.cs) put it on 127.0.0.1
// TCP or UDP, or on a pseudo-terminal.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace Selbera.Stubs.Instruments
{
    /// <summary>
    /// Thrown by a command handler to answer with the instrument's error form.
    /// </summary>
    public class InstrumentException : Exception
    {
        public InstrumentException(string code, string text = "") : base(text) { Code = code; }

        public string Code { get; }
    }

    public abstract class Instrument
    {
        private readonly List<byte> pending = new List<byte>();

        /// <summary>The instrument's state by command name (case-insensitive).</summary>
        public ConcurrentDictionary<string, string> Values { get; } = new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Every request received, without its terminator.</summary>
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        /// <summary>This many requests are received and left unanswered (a lost reply).</summary>
        public int DropRequests { get; set; }

        /// <summary>When above 0, a reply goes out in two writes this many ms apart.</summary>
        public int ReplyGapMs { get; set; }

        public Encoding Encoding { get; set; } = Encoding.ASCII;

        /// <summary>Bytes that end a request.</summary>
        protected abstract char[] Terminators { get; }

        /// <summary>The byte that ended the request being answered.</summary>
        protected char Terminator { get; private set; }

        /// <summary>The reply to one request, terminator included, or null for none.</summary>
        protected abstract string Answer(string request);

        /// <summary>
        /// Takes what the link received; returns the replies to send, each as one or two writes.
        /// </summary>
        public virtual List<byte[]> Receive(byte[] data, int count)
        {
            var replies = new List<byte[]>();
            lock (pending)
            {
                for (int i = 0; i < count; i++)
                {
                    if (Array.IndexOf(Terminators, (char)data[i]) < 0) { pending.Add(data[i]); continue; }
                    Terminator = (char)data[i];
                    if (pending.Count == 0) continue;
                    string request = Encoding.GetString(pending.ToArray());
                    pending.Clear();
                    Requests.Enqueue(request);
                    if (DropRequests > 0) { DropRequests--; continue; }
                    string reply = Answer(request);
                    if (reply != null) replies.Add(Encoding.GetBytes(reply));
                }
            }
            return replies;
        }

        /// <summary>Sends one reply through write, split in two when ReplyGapMs is set.</summary>
        public void Send(byte[] reply, Action<byte[]> write)
        {
            if (ReplyGapMs <= 0 || reply.Length < 2) { write(reply); return; }
            int half = reply.Length / 2;
            write(reply[..half]);
            Thread.Sleep(ReplyGapMs);
            write(reply[half..]);
        }
    }
}
