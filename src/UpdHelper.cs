using System;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Threading.Tasks;

namespace TempUpd
{
    /// <summary>
    /// Asks the update folder at the configured URL for version.txt and, when it names a newer
    /// version, downloads update.zip and unpacks it into the Temp folder beside the program.
    /// The work runs off the UI thread; the dialog marshals each report to it.
    /// </summary>
    public class UpdHelper
    {
        private readonly string currentVer;
        private readonly string updateUrl;

        public UpdHelper(string currentVer, string updateUrl)
        {
            this.currentVer = currentVer;
            this.updateUrl = updateUrl;
        }

        /// <summary>
        /// True when a newer version now sits unpacked in Temp; every failure is logged and
        /// answers false, since the caller is an async void handler.
        /// </summary>
        public async Task<bool> CheckForUpdatesAsync(UpdateDialog dialog)
        {
            try
            {
                dialog.AppendMessage($"Current version: {currentVer}");
                string baseUrl = updateUrl.TrimEnd('/') + "/";
                using (var client = new HttpClient())
                {
                    string latestVer = (await client.GetStringAsync(baseUrl + "version.txt").ConfigureAwait(false)).Trim();
                    dialog.AppendMessage($"Latest version: {latestVer}");

                    // Compared as versions, so 1.10.0 is newer than 1.9.0.
                    if (Version.Parse(latestVer) <= Version.Parse(currentVer))
                    {
                        dialog.AppendMessage("The program is up to date");
                        return false;
                    }

                    dialog.SetStatus($"Downloading version {latestVer}...");
                    dialog.SetProgressVisible(true);
                    string tempPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Temp");
                    string zipPath = Path.Combine(tempPath, "update.zip");
                    Directory.CreateDirectory(tempPath);
                    dialog.AppendMessage("Downloading update.zip...");

                    using (var response = await client.GetAsync(baseUrl + "update.zip", HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                    {
                        response.EnsureSuccessStatusCode();
                        long totalBytes = response.Content.Headers.ContentLength ?? 0;
                        using (var input = await response.Content.ReadAsStreamAsync().ConfigureAwait(false))
                        using (var output = File.Create(zipPath))
                        {
                            var buffer = new byte[81920];
                            long downloadedBytes = 0;
                            int read;
                            while ((read = await input.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                            {
                                output.Write(buffer, 0, read);
                                downloadedBytes += read;
                                int percentage = totalBytes > 0 ? (int)(downloadedBytes * 100 / totalBytes) : 0;
                                dialog.UpdateProgress(percentage, downloadedBytes, totalBytes);
                            }
                        }
                    }
                    dialog.AppendMessage("Download complete");

                    dialog.SetStatus("Unpacking update...");
                    ZipFile.ExtractToDirectory(zipPath, tempPath);
                    File.Delete(zipPath);
                    dialog.AppendMessage("Update unpacked into Temp folder");
                    return true;
                }
            }
            catch (Exception ex)
            {
                dialog.AppendMessage($"ERROR: Update check failed - {ex.Message}");
                return false;
            }
        }
    }
}
