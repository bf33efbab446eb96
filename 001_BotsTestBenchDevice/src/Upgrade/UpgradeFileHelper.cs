using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace Bots.TestBench.Device.Upgrade
{
    /// <summary>
    /// The upgrade-file server (its address is each file's RemoteServicePath):
    /// GET  api/upgradeFile/GetFiles?folder=&amp;...  the files that suit a device, as a JSON array
    ///      of {FileGUID, FileName, ...}, the one to use first;
    /// GET  api/upgradeFile/Download/{guid}  the file (HEAD: whether it exists, and its name);
    /// GET  api/upgradeFile/IsLatest/{guid}  "true" while no newer file stands in its folder.
    /// Failures read as no file.
    /// </summary>
    public static class UpgradeFileHelper
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        private static HttpResponseMessage Send(HttpMethod method, string userName, string password, string url)
        {
            HttpRequestMessage request = new HttpRequestMessage(method, url);
            if (!string.IsNullOrEmpty(userName))
                request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(userName + ":" + password)));
            return client.Send(request);
        }

        public static bool FileIsExist(string userName, string password, string remoteFilePath)
        {
            try
            {
                using (HttpResponseMessage response = Send(HttpMethod.Head, userName, password, remoteFilePath))
                    return response.IsSuccessStatusCode;
            }
            catch
            {
                return false;
            }
        }

        public static bool FileIsLatest(string userName, string password, string remoteFilePath)
        {
            try
            {
                using (HttpResponseMessage response = Send(HttpMethod.Get, userName, password, remoteFilePath.Replace("/Download/", "/IsLatest/")))
                    return response.IsSuccessStatusCode && response.Content.ReadAsStringAsync().Result.Trim() == "true";
            }
            catch
            {
                return false;
            }
        }

        /// <summary>The file's name on the server; empty when it has none.</summary>
        public static string GetFileName(string userName, string password, string remoteFilePath)
        {
            try
            {
                using (HttpResponseMessage response = Send(HttpMethod.Head, userName, password, remoteFilePath))
                    return response.IsSuccessStatusCode ? response.Content.Headers.ContentDisposition?.FileName?.Trim('"') ?? string.Empty : string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>The server's files that suit a device (empty arguments do not filter), as JSON; empty on failure.</summary>
        public static string GetFiles(string userName, string password, string servicePath, string fileName, string folder, string fileExtension,
            string deviceType, string model, string hardwareVersion, string protocolVersion, string customer, string version, string remark)
        {
            string[] names = { "fileName", "folder", "fileExtension", "deviceType", "model", "hardwareVersion", "protocolVersion", "customer", "version", "remark" };
            string[] values = { fileName, folder, fileExtension, deviceType, model, hardwareVersion, protocolVersion, customer, version, remark };
            string query = string.Join("&", names.Select((n, i) => n + "=" + Uri.EscapeDataString(values[i] ?? string.Empty)));
            try
            {
                using (HttpResponseMessage response = Send(HttpMethod.Get, userName, password, servicePath + "api/upgradeFile/GetFiles?" + query))
                    return response.IsSuccessStatusCode ? response.Content.ReadAsStringAsync().Result : string.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>Saves the server's file to path; throws when it cannot be had.</summary>
        public static void Download(string userName, string password, string remoteFilePath, string path)
        {
            using (HttpResponseMessage response = Send(HttpMethod.Get, userName, password, remoteFilePath))
            {
                response.EnsureSuccessStatusCode();
                File.WriteAllBytes(path, response.Content.ReadAsByteArrayAsync().Result);
            }
        }
    }
}
