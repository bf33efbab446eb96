// Stand-in for a SCPI-with-echo instrument that also sends unsolicited lines (event headers such
// as "ALARm HIGH", or a late reply to another command) on its open connection: the lines queued in
// Unsolicited go out ahead of its next reply.
using System.Collections.Concurrent;

namespace Selbera.Stubs.Instruments
{
    public class AsyncScpiEchoInstrument : ScpiEchoInstrument
    {
        public ConcurrentQueue<string> Unsolicited { get; } = new ConcurrentQueue<string>();

        protected override string Answer(string request)
        {
            string ahead = string.Empty;
            while (Unsolicited.TryDequeue(out string line)) ahead += line + "\n";
            return ahead + base.Answer(request);
        }
    }
}
