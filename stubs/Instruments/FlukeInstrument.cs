// Stand-in for a Fluke calibrator on its text remote interface (no such instrument exists here).
// A request ends with CR LF. A query "X?" is answered from Values["X"] as "value\r\n", or, with
// Echo on, as "X?\r\nvalue\r\n>"; an unknown query gets no answer. Other commands ("du=h",
// "SYSTem:PASS:CEN 1234", "*CLS") store their argument, after '=' or the first space, and get no
// answer.
namespace Selbera.Stubs.Instruments
{
    public class FlukeInstrument : Instrument
    {
        public bool Echo { get; set; }

        protected override char[] Terminators => new[] { '\r', '\n' };

        protected override string Answer(string request)
        {
            string command = request.Trim();
            if (!command.EndsWith("?"))
            {
                int split = command.IndexOfAny(new[] { '=', ' ' });
                Values[split < 0 ? command : command.Substring(0, split)] = split < 0 ? string.Empty : command.Substring(split + 1).Trim();
                return null;
            }
            if (!Values.TryGetValue(command.TrimEnd('?'), out string value)) return null;
            return Echo ? command + "\r\n" + value + "\r\n>" : value + "\r\n";
        }
    }
}
