using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Bots.TestBench.Util
{
    public static class FileHelper
    {
        /// <summary>The files of folder that match pattern; empty when the folder is missing.</summary>
        public static List<string> GetFiles(string folder, string pattern)
        {
            return Directory.Exists(folder) ? Directory.GetFiles(folder, pattern).ToList() : new List<string>();
        }
    }
}
