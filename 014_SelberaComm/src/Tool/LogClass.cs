using System;
using System.IO;

namespace Selbera.Tool
{
    /// <summary>
    /// Appends timestamped lines to the day's log files in a Log folder beside the program:
    /// WriteLog to yyyyMMdd.log, RuningLog (errors met while running) to yyyyMMdd_Runing.log.
    /// </summary>
    public static class LogClass
    {
        private static readonly object locker = new object();

        private static readonly string LogFolder = Path.Combine(AppContext.BaseDirectory, "Log");

        public static void WriteLog(string message)
        {
            Append(DateTime.Now.ToString("yyyyMMdd") + ".log", message);
        }

        public static void RuningLog(string message)
        {
            Append(DateTime.Now.ToString("yyyyMMdd") + "_Runing.log", message);
        }

        private static void Append(string fileName, string message)
        {
            lock (locker)
            {
                Directory.CreateDirectory(LogFolder);
                File.AppendAllText(Path.Combine(LogFolder, fileName), DateTime.Now.ToString("HH:mm:ss.fff ") + message + Environment.NewLine);
            }
        }
    }
}
