using ICSharpCode.SharpZipLib.Zip;

namespace Bots.TestBench.Util.IO.Zip
{
    /// <summary>
    /// Opens the upgrade packages and the driver archive: password-protected zips.
    /// </summary>
    public class ZipHelper
    {
        /// <summary>Extracts every entry into folder; false when the zip cannot be opened with password.</summary>
        public bool Extract(string zipFile, string password, string folder)
        {
            try
            {
                FastZip zip = new FastZip();
                if (!string.IsNullOrEmpty(password)) zip.Password = password;
                zip.ExtractZip(zipFile, folder, null);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
