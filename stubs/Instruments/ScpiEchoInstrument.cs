// Stand-in for a SCPI instrument with echo (DPC2, PGC2, DPC-EX, DPG2 families): answers each
// command of a request ("A;:B\n") with "HEADER,OK,value" or "HEADER,ERROR,code,text", joined by
// ';' and ended with '\n'; headers in NoEcho are answered with the bare value.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selbera.Stubs.Instruments
{
    public class ScpiEchoInstrument : Instrument
    {
        /// <summary>
        /// Commands with their own behaviour, by header ("MEASure:PRESsure?"): they get the
        /// arguments and return the value (null for none), or throw InstrumentException. Other
        /// queries read Values[header without '?'], other commands store their arguments there,
        /// unquoted.
        /// </summary>
        public Dictionary<string, Func<string, string>> Handlers { get; } = new Dictionary<string, Func<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Headers answered without echo, e.g. "*IDN?" as the scanners send it.</summary>
        public HashSet<string> NoEcho { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        protected override char[] Terminators => new[] { '\n', '\0' };

        protected override string Answer(string request)
        {
            var answers = request.Trim().Split(";:").Select(AnswerOne);
            return string.Join(";", answers) + "\n";
        }

        private string AnswerOne(string command)
        {
            string header = command.Trim().Split(' ')[0];
            string args = command.Trim().Substring(header.Length).Trim();
            string key = header.TrimStart(':');
            string value;
            try
            {
                if (Handlers.TryGetValue(key, out var handler)) value = handler(args) ?? string.Empty;
                else if (key.EndsWith("?"))
                {
                    if (!Values.TryGetValue(key.TrimEnd('?'), out value)) throw new InstrumentException("-113", "Undefined header");
                }
                else
                {
                    Values[key] = args.Trim('"');
                    value = string.Empty;
                }
            }
            catch (InstrumentException e)
            {
                return header + ",ERROR," + e.Code + "," + e.Message;
            }
            return NoEcho.Contains(key) ? value : header + ",OK," + value;
        }
    }
}
