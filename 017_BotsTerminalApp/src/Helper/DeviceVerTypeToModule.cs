using System.Linq;

namespace Bots.Terminal.App.Helper
{
    /// <summary>
    /// 设备版本类型转模块: the module setting's name for the version text (or model) a device
    /// answers the scan with.
    /// </summary>
    public static class DeviceVerTypeToModule
    {
        /// <summary>
        /// The product names a reply holds and the modules they are; the first that the reply
        /// contains wins, so the longer names stand before the names they contain.
        /// </summary>
        private static readonly string[][] VerTypes =
        {
            new[] { "DPG", "PELVELIN" },
            new[] { "DPS-EX", "DPSEX" },
            new[] { "DPSEX", "DPSEX" },
            new[] { "DPC-EX", "ConST320EX" },
            new[] { "PGC-EX", "ConST320EX" },
            new[] { "PTR-EX", "ConST320EX" },
            new[] { "DDT", "ConST602" },
            new[] { "PGC", "ConST283" },
            new[] { "DPC", "ConST326" },
            new[] { "HFC", "ConST326" },
        };

        /// <summary>The module's name; empty when the reply names none.</summary>
        public static string Parse(string version)
        {
            if (string.IsNullOrEmpty(version)) return string.Empty;
            string upper = version.ToUpper();
            return VerTypes.Where(t => upper.Contains(t[0])).Select(t => t[1]).FirstOrDefault() ?? string.Empty;
        }
    }
}
