// Stand-in for the instruments with binary frames (CPPI, Modbus): the part they share. It cuts the
// bytes it receives into whole requests by each protocol's lengths, records them (as hex) and
// answers each; CorruptReplies spoils replies as a noisy line would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selbera.Stubs.Instruments
{
    public abstract class BinaryInstrument : Instrument
    {
        private readonly List<byte> pending = new List<byte>();

        /// <summary>This many replies go out with the byte at CorruptAt inverted.</summary>
        public int CorruptReplies { get; set; }

        /// <summary>The reply byte to spoil; negative counts from the end (-1: the last).</summary>
        public int CorruptAt { get; set; } = -1;

        protected override char[] Terminators => new char[0];

        protected override string Answer(string request) => null;

        /// <summary>
        /// The length of the request at the start of pending: 0 while too little has arrived to
        /// tell, below 0 when no request starts at the first byte (it is skipped).
        /// </summary>
        protected abstract int FrameLength(List<byte> pending);

        /// <summary>The reply to one whole request, or null for none.</summary>
        protected abstract byte[] AnswerFrame(byte[] request);

        public override List<byte[]> Receive(byte[] data, int count)
        {
            var replies = new List<byte[]>();
            lock (pending)
            {
                pending.AddRange(data.Take(count));
                while (pending.Count > 0)
                {
                    int length = FrameLength(pending);
                    if (length < 0) { pending.RemoveAt(0); continue; }
                    if (length == 0 || length > pending.Count) break;
                    byte[] request = pending.GetRange(0, length).ToArray();
                    pending.RemoveRange(0, length);
                    Requests.Enqueue(BitConverter.ToString(request));
                    if (DropRequests > 0) { DropRequests--; continue; }
                    byte[] reply = AnswerFrame(request);
                    if (reply == null) continue;
                    if (CorruptReplies > 0)
                    {
                        CorruptReplies--;
                        reply[CorruptAt < 0 ? reply.Length + CorruptAt : CorruptAt] ^= 0xFF;
                    }
                    replies.Add(reply);
                }
            }
            return replies;
        }

        protected static byte[] Concat(params IEnumerable<byte>[] parts) => parts.SelectMany(p => p).ToArray();
    }
}
