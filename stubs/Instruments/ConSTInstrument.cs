// Stand-in for a ConST instrument (DPS, DPS-EX, CDP, DPG2 CTPI families): takes
// "aaa:R|W:CMD[:value...]" ended with NUL and answers "aaa:F:CMD:value" (a write: "OK"), or
// "aaa:E:CMD:code" for an error, ended with NUL CR LF. It answers its Address and 255.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Selbera.Stubs.Instruments
{
    public class ConSTInstrument : Instrument
    {
        public int Address { get; set; } = 1;

        /// <summary>
        /// Commands with their own behaviour, by name: they get the mark ("R"/"W") and the
        /// values and return the answer's value, or throw InstrumentException. Other reads give
        /// Values[name] (code 1007 when unset), other writes store the values joined by ':'.
        /// </summary>
        public Dictionary<string, Func<string, string[], string>> Handlers { get; } = new Dictionary<string, Func<string, string[], string>>(StringComparer.OrdinalIgnoreCase);

        protected override char[] Terminators => new[] { '\0' };

        protected override string Answer(string request)
        {
            string[] fields = request.Trim('\r', '\n').Split(':');
            if (fields.Length < 3 || !int.TryParse(fields[0], out int address) || (address != 255 && address != Address)) return null;
            string mark = fields[1], command = fields[2];
            string[] values = fields.Skip(3).ToArray();
            string value;
            try
            {
                if (Handlers.TryGetValue(command, out var handler)) value = handler(mark, values);
                else if (mark == "W")
                {
                    Values[command] = string.Join(":", values);
                    value = "OK";
                }
                else if (!Values.TryGetValue(command, out value)) throw new InstrumentException("1007");
            }
            catch (InstrumentException e)
            {
                return fields[0] + ":E:" + command + ":" + e.Code + "\0\r\n";
            }
            return fields[0] + ":F:" + command + ":" + value + "\0\r\n";
        }
    }
}
