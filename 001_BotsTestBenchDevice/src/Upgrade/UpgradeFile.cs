using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Bots.TestBench.Util;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// One file of an upgrade setting: where it comes from (a local file, or the upgrade-file
    /// server), where it is cached, and, once loaded, its content and the versions read from it.
    /// </summary>
    public class UpgradeFile
    {
        /// <summary>The folder files are cached under (RemoteURL below it).</summary>
        public static string LocalCacheRoot { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FirmwareProgram");

        public string FileKey { get; set; }
        public string FileName { get; set; } = string.Empty;
        public string FileExtension { get; set; }
        public bool IsMain { get; set; }
        public bool IsLocal { get; set; }
        public bool IsManualSelected { get; set; }
        public bool IsUpdateEnable { get; set; } = true;
        public string LocalFilePath { get; set; }
        /// <summary>The file's folder, relative to the cache root and to the server's files.</summary>
        public string RemoteURL { get; set; }
        /// <summary>The server's address, ending with '/'.</summary>
        public string RemoteServicePath { get; set; }
        public string RemoteFilePath { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string CachePath { get; set; }
        public string TempPath { get; set; }

        [XmlIgnore]
        public byte[] FileContent { get; set; }

        [XmlIgnore]
        public Dictionary<string, string> Versions { get; } = new Dictionary<string, string>();

        [XmlIgnore]
        public object FileLock { get; } = new object();

        /// <summary>Set once versions were read from the cached file.</summary>
        [XmlIgnore]
        public bool IsAnalyzed { get; set; }

        public bool IsCached => !string.IsNullOrEmpty(CachePath) && File.Exists(CachePath);

        public void AddVersion(string key, string version)
        {
            lock (Versions) Versions[key] = version;
            IsAnalyzed = true;
        }

        /// <summary>The file to load; null while no cache path was chosen for it.</summary>
        public UpgradeFile GetFile() => string.IsNullOrEmpty(CachePath) ? null : this;

        /// <summary>Copies the local file, or downloads the server's, to CachePath.</summary>
        public void CacheFile()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(CachePath));
            if (IsLocal)
            {
                if (Path.GetFullPath(LocalFilePath) != Path.GetFullPath(CachePath)) File.Copy(LocalFilePath, CachePath, true);
            }
            else if (!File.Exists(CachePath))
            {
                UpgradeFileHelper.Download(UserName, Password, RemoteFilePath, CachePath);
            }
        }

        /// <summary>
        /// Checks a file and caches it: a file not to be upgraded passes. A local file that is not
        /// there is the newest of its extension in LocalCacheRoot/RemoteURL, as the devices look up
        /// theirs.
        /// </summary>
        public bool CheckFile()
        {
            if (!IsUpdateEnable) return true;
            try
            {
                if (IsLocal && !File.Exists(LocalFilePath))
                    LocalFilePath = FileHelper.GetFiles(Path.Combine(LocalCacheRoot, RemoteURL ?? string.Empty), "*" + FileExtension).OrderByDescending(File.GetLastWriteTime).FirstOrDefault();
                if (IsLocal && !File.Exists(LocalFilePath)) return false;
                if (!IsLocal && !UpgradeFileHelper.FileIsExist(UserName, Password, RemoteFilePath)) return false;
                FileName = IsLocal ? Path.GetFileName(LocalFilePath) : UpgradeFileHelper.GetFileName(UserName, Password, RemoteFilePath);
                CachePath = Path.Combine(LocalCacheRoot, RemoteURL ?? string.Empty, FileName);
                CacheFile();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
