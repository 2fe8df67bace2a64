using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Support;

namespace App.Launcher
{
    /// <summary>
    /// The update session: opening it lets the update host take the downloader's simultaneous
    /// connections (a .NET Framework client allows two per host); closing it restores the limit.
    /// </summary>
    public class UpdateSession
    {
        private const int SimultaneousDownloads = 4;
        private ServicePoint servicePoint;
        private int previousLimit;

        public Task OpenAsync(string updatesUrl)
        {
            this.servicePoint = ServicePointManager.FindServicePoint(new Uri(updatesUrl));
            this.previousLimit = this.servicePoint.ConnectionLimit;
            this.servicePoint.ConnectionLimit = Math.Max(this.previousLimit, SimultaneousDownloads);
            return Task.FromResult(0);
        }

        public void Close()
        {
            if (this.servicePoint != null)
            {
                this.servicePoint.ConnectionLimit = this.previousLimit;
                this.servicePoint = null;
            }
        }
    }

    /// <summary>
    /// The signed file list.
    /// </summary>
    public class UpdateManifest
    {
        public List<FileEntry> FileList { get; set; }
    }

    /// <summary>
    /// Downloads the file list and its detached signature (the list's URL with ".sig" added: base64
    /// RSA SHA-256 over the list's bytes) and refuses a list whose signature does not verify.
    /// </summary>
    public class ManifestLoader
    {
        public async Task<UpdateManifest> LoadAsync(string manifestUrl, string keyXml)
        {
            byte[] list = await HttpClientProvider.SharedClient.GetByteArrayAsync(manifestUrl);
            string signature = await HttpClientProvider.SharedClient.GetStringAsync(manifestUrl + ".sig");
            bool valid;
            using (var rsa = new RSACryptoServiceProvider())
            {
                rsa.FromXmlString(keyXml);
                try
                {
                    valid = rsa.VerifyData(list, CryptoConfig.MapNameToOID("SHA256"), Convert.FromBase64String(signature.Trim()));
                }
                catch (FormatException)
                {
                    valid = false;
                }
            }
            if (!valid)
            {
                throw new InvalidDataException("La firma de la lista de archivos no es válida: " + manifestUrl);
            }
            var manifest = JsonConvert.DeserializeObject<UpdateManifest>(Encoding.UTF8.GetString(list));
            if (manifest == null || manifest.FileList == null)
            {
                throw new InvalidDataException("La lista de archivos está vacía: " + manifestUrl);
            }
            return manifest;
        }
    }

    /// <summary>
    /// Finds the files that must be downloaded: missing or of another size for Play, and also those
    /// whose hash differs for Repair.
    /// </summary>
    public class FileChecker
    {
        public Task<List<FileEntry>> FindOutdatedAsync(List<FileEntry> fileList, IProgress<DownloadProgress> progress, bool launchGame)
        {
            return Task.Run(() =>
            {
                var outdated = new List<FileEntry>();
                for (int i = 0; i < fileList.Count; i++)
                {
                    FileEntry entry = fileList[i];
                    string path = PathHelper.ResolveAppPath(entry.Path);
                    bool current = launchGame
                        ? File.Exists(path) && new FileInfo(path).Length == entry.Size
                        : HashHelper.IsCurrent(entry, path);
                    if (!current)
                    {
                        outdated.Add(entry);
                    }
                    progress.Report(new DownloadProgress { TotalBytesDownloaded = i + 1, TotalBytes = fileList.Count });
                }
                return outdated;
            });
        }
    }
}
