using System.Diagnostics;
using Xunit;

namespace Selbera.Tests.RecoveryMonitor
{
    /// <summary>
    /// A handheld in a temp folder: RecoveryMonitor and the Windows CE stand-in copied from the
    /// build, its profile, its registry (Mono's, in reg/) and the stand-in's record (cestub.log).
    /// </summary>
    sealed class Handheld : IDisposable
    {
        public readonly string Dir = Directory.CreateTempSubdirectory("handheld").FullName;
        private readonly List<Process> apps = new List<Process>();

        public Handheld()
        {
            // The tests run from tests/Selbera.Tests/bin/<configuration>/net10.0/.
            var output = new DirectoryInfo(AppContext.BaseDirectory.TrimEnd('/'));
            string build = Path.Combine(output.Parent.Parent.Parent.Parent.Parent.FullName, "projects/RecoveryMonitor/bin", output.Parent.Name, "net48");
            foreach (string file in Directory.GetFiles(build))
                File.Copy(file, Path.Combine(Dir, Path.GetFileName(file)));
            File.WriteAllText(Path.Combine(Dir, "RecoveryMonitor.ini"),
                $"[Monitor]\nAppName={AppPath}\nBootName={Dir}/Boot.exe\nRecoveryPath={Program("recovery")}\nCheckWaitTime=300\n");
        }

        /// <summary>Adds a stored update state to the profile.</summary>
        public void Store(string update) => File.AppendAllText(Path.Combine(Dir, "RecoveryMonitor.ini"), "[Update]\n" + update);

        /// <summary>The watched app: a copy of sleep, so that its module path is its own.</summary>
        public string AppPath => Path.Combine(Dir, "App");

        public string Record => File.Exists(Path.Combine(Dir, "cestub.log")) ? File.ReadAllText(Path.Combine(Dir, "cestub.log")) : "";

        /// <summary>The programs started so far, one name a line.</summary>
        public string Started => File.Exists(Path.Combine(Dir, "started")) ? File.ReadAllText(Path.Combine(Dir, "started")) : "";

        /// <summary>A program that writes its name into Started.</summary>
        public string Program(string name)
        {
            string path = Path.Combine(Dir, name);
            File.WriteAllText(path, $"#!/bin/sh\necho {name} >> '{Dir}/started'\n");
            File.SetUnixFileMode(path, (UnixFileMode)0b111_101_101);
            return path;
        }

        public Process StartApp()
        {
            if (!File.Exists(AppPath))
                File.Copy("/bin/sleep", AppPath);
            apps.Add(Process.Start(AppPath, "60"));
            return apps[^1];
        }

        /// <summary>Writes a registry key as Mono keeps it: a folder with values.xml.</summary>
        public void SetRegistry(string key, string values)
        {
            string folder = Path.Combine(Dir, "reg/LocalMachine", key.Replace('\\', '/').ToLowerInvariant());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "values.xml"), $"<values>{values}</values>");
        }

        public string Registry(string key)
        {
            string file = Path.Combine(Dir, "reg/LocalMachine", key.Replace('\\', '/').ToLowerInvariant(), "values.xml");
            return File.Exists(file) ? File.ReadAllText(file) : null;
        }

        /// <summary>A boot of the handheld: the OS lays down its kernel version, then RecoveryMonitor runs.</summary>
        public void Boot(string kernelVersion, params string[] args)
        {
            SetRegistry("ident", $"<value name=\"KernelVersion\" type=\"string\">{kernelVersion}</value>");
            var start = new ProcessStartInfo("mono") { WorkingDirectory = Dir };
            start.ArgumentList.Add(Path.Combine(Dir, "RecoveryMonitor.exe"));
            foreach (string arg in args)
                start.ArgumentList.Add(arg);
            start.Environment["MONO_REGISTRY_PATH"] = Path.Combine(Dir, "reg");
            start.Environment["MONO_IOMAP"] = "all";
            using Process monitor = Process.Start(start);
            Assert.True(monitor.WaitForExit(30000));
        }

        /// <summary>A value of the profile, by key.</summary>
        public string this[string key] =>
            File.ReadLines(Path.Combine(Dir, "RecoveryMonitor.ini")).Select(l => l.Split('=', 2)).FirstOrDefault(p => p[0] == key)?[1];

        /// <summary>Waits for the programs that the monitor started on its way out to say so.</summary>
        public string WaitStarted(int lines)
        {
            for (int i = 0; i < 100 && Started.Split('\n', StringSplitOptions.RemoveEmptyEntries).Length < lines; i++)
                Thread.Sleep(100);
            return Started;
        }

        public void Dispose()
        {
            foreach (Process app in apps.Where(a => !a.HasExited))
                app.Kill();
            Directory.Delete(Dir, true);
        }
    }
}
