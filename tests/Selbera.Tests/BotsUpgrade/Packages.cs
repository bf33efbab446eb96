using System.Text;
using ICSharpCode.SharpZipLib.Zip;

namespace Selbera.Tests.BotsUpgrade
{
    /// <summary>Upgrade packages as the devices read them: zips with a password.</summary>
    internal static class Packages
    {
        public static void Zip(string path, string password, params (string Name, byte[] Content)[] entries)
        {
            using var zip = new ZipOutputStream(File.Create(path)) { Password = password };
            foreach (var (name, content) in entries)
            {
                zip.PutNextEntry(new ZipEntry(name));
                zip.Write(content, 0, content.Length);
            }
        }

        public static byte[] Text(string text) => Encoding.ASCII.GetBytes(text);

        /// <summary>A program whose file version the host's version is read from (a managed assembly, which FileVersionInfo reads everywhere).</summary>
        public static (string Version, byte[] Content) Program()
        {
            string path = typeof(Newtonsoft.Json.JsonConvert).Assembly.Location;
            return (System.Diagnostics.FileVersionInfo.GetVersionInfo(path).ProductVersion, File.ReadAllBytes(path));
        }
    }
}
