/*
 * Downloads a list of files from a base URL into the application directory, at most four at a
 * time, and reports combined progress, speed and remaining time through an IProgress callback.
 * DownloadFilesAsync starts one task per file. Each task first tries a binary patch when the local
 * file's SHA-256 matches a delta's source hash. Otherwise it falls back to a full download, which
 * can resume a partial temp file with an HTTP Range request. Each result goes to a temp path and
 * must pass HashHelper.IsCurrent before it replaces the real file, while two byte counters shared
 * by all tasks are reset per call and updated with Interlocked.
 */
namespace Launcher
{
    using App.Launcher;
    using Support;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Threading;
    using System.Threading.Tasks;

    public class FileDownloader
    {
        /// <summary>
        /// Upper bound on files transferred at once; it sizes the semaphore in DownloadFilesAsync.
        /// </summary>
        private const int DesiredSimultaneousDownloads = 4;

        /// <summary>
        /// Restarted by each DownloadFilesAsync call; its elapsed time divides the network byte
        /// count to give the speed in progress reports.
        /// </summary>
        private readonly Stopwatch _stopwatch = new Stopwatch();
        /// <summary>
        /// Bytes actually received over the network during this call, from full downloads and
        /// patches alike; it feeds only the speed figure.
        /// </summary>
        private long _currentTotalBytesDownloaded = 0;
        /// <summary>
        /// Bytes credited toward totalSize: network bytes of full downloads, bytes already present
        /// in a resumed temp file, and the full size of each file updated by a patch. It feeds
        /// TotalBytesDownloaded and the ETA.
        /// </summary>
        private long _totalBytesDownloaded = 0;

        public async Task DownloadFilesAsync(List<FileEntry> files, string baseUrl, long totalSize, IProgress<DownloadProgress> progress)
        {
            SemaphoreSlim semaphore = new SemaphoreSlim(DesiredSimultaneousDownloads);
            var tasks = new List<Task>();

            _currentTotalBytesDownloaded = 0;
            _totalBytesDownloaded = 0;
            _stopwatch.Restart();

            foreach (var file in files)
            {
                // The loop waits here for a free slot before starting the next task, so files
                // start in list order with no more than four running. A failed task doesn't stop
                // the loop; its exception surfaces only at Task.WhenAll.
                await semaphore.WaitAsync();

                var capturedFile = file;
                tasks.Add(Task.Run(async () =>
                {
                    try
                    {
                        await DownloadFileAsync(capturedFile, baseUrl, totalSize, progress);
                    }
                    finally
                    {
                        // Released in finally so a failed download still frees its slot; without
                        // it the loop would block for good once four downloads had thrown.
                        semaphore.Release();
                    }
                }));
            }

            // Waits for every task; if any failed, the returned task faults with their exceptions
            // once the rest have finished.
            await Task.WhenAll(tasks);
        }

        private async Task DownloadFileAsync(FileEntry file, string baseUrl, long totalSize, IProgress<DownloadProgress> progress)
        {
            string downloadUrl = CombineRemoteUrl(baseUrl, file.Path);
            string localPath = PathHelper.ResolveAppPath(file.Path);
            string tempPath = localPath + Messages.yp();

            // Patching is tried only when the entry lists deltas and a local copy exists to patch.
            if (file.Deltas != null && file.Deltas.Count > 0 && File.Exists(localPath))
            {
                try
                {
                    // The first delta whose FromHash equals this hash, ignoring case, is used;
                    // entries that are null or have an empty FromHash are skipped.
                    string localHash = HashHelper.ComputeSha256(localPath);
                    FileDelta matchingDelta = null;

                    foreach (var delta in file.Deltas)
                    {
                        if (delta != null && !string.IsNullOrEmpty(delta.FromHash) && delta.FromHash.Equals(localHash, StringComparison.OrdinalIgnoreCase))
                        {
                            matchingDelta = delta;
                            break;
                        }
                    }

                    // An exception here or a false result from TryProcessDeltaAsync both lead on
                    // to the full download below.
                    if (matchingDelta != null && await TryProcessDeltaAsync(file, matchingDelta, baseUrl, localPath, totalSize, progress))
                    {
                        return;
                    }
                }
                catch
                {
                }
            }

            const int maxRetries = 3;
            // Bytes of this file that this run has added to the overall total; a retry that starts
            // the file again from byte zero takes them back out.
            long countedBytes = 0;
            for (int attempt = 0; attempt < maxRetries; attempt++)
            {
                try
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(localPath));

                    long existingBytes = 0;
                    // Example with Size 1000: a 400-byte temp file is resumed with Range
                    // bytes=400-, while one of 1000 bytes or more is deleted and fetched again. An
                    // empty one is simply overwritten.
                    if (File.Exists(tempPath))
                    {
                        long existingLength = new FileInfo(tempPath).Length;
                        if (existingLength > 0 && existingLength < file.Size)
                        {
                            existingBytes = existingLength;
                        }
                        else if (existingLength >= file.Size)
                        {
                            SafeDeleteFile(tempPath);
                        }
                    }

                    HttpRequestMessage req = new HttpRequestMessage(HttpMethod.Get, downloadUrl);
                    if (existingBytes > 0)
                    {
                        req.Headers.Range = new RangeHeaderValue(existingBytes, null);
                    }

                    // ResponseHeadersRead returns once the headers arrive, so the body is streamed
                    // to disk in 64 KB chunks rather than buffered in memory.
                    using (HttpResponseMessage response = await HttpClientProvider.SharedClient.SendAsync(req, HttpCompletionOption.ResponseHeadersRead))
                    {
                        // A 200 reply to a ranged request means the server sent the whole file, so
                        // the partial file is dropped, its bytes come off the overall total and
                        // writing starts again from byte zero.
                        bool isResuming = existingBytes > 0 && response.StatusCode == HttpStatusCode.PartialContent;
                        if (!isResuming)
                        {
                            // A non-success status throws here and goes to the retry handler.
                            // Bytes an earlier attempt added to the total are taken back out,
                            // since this attempt rewrites the file from zero.
                            response.EnsureSuccessStatusCode();
                            existingBytes = 0;
                            SafeDeleteFile(tempPath);
                            Interlocked.Add(ref _totalBytesDownloaded, -countedBytes);
                            countedBytes = 0;
                        }
                        else if (attempt == 0)
                        {
                            // On later attempts, the bytes an earlier attempt wrote into the temp
                            // file are already in countedBytes, so crediting them again would
                            // count them twice.
                            Interlocked.Add(ref _totalBytesDownloaded, existingBytes);
                            countedBytes = existingBytes;
                        }

                        using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                        using (FileStream fileStream = new FileStream(tempPath, isResuming ? FileMode.Append : FileMode.Create, FileAccess.Write, FileShare.None, 8192, true))
                        {
                            byte[] buffer = new byte[65536];
                            int bytesRead;
                            // Starts at the resume offset so per-file progress covers the whole
                            // file, not just this response.
                            long currentFileDownloaded = isResuming ? existingBytes : 0;

                            while ((bytesRead = await responseStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                await fileStream.WriteAsync(buffer, 0, bytesRead);
                                currentFileDownloaded += bytesRead;
                                countedBytes += bytesRead;
                                long currentCumulativeBytes = Interlocked.Add(ref _currentTotalBytesDownloaded, bytesRead);
                                long currentTotalBytes = Interlocked.Add(ref _totalBytesDownloaded, bytesRead);

                                double elapsedSec = _stopwatch.Elapsed.TotalSeconds;
                                // Example: 20 MB received in 4 s gives 5 MB/s; with totalSize 100
                                // MB and 40 MB credited, the ETA is 60 MB / 5 MB/s = 12 s. Speed
                                // stays 0 for the first quarter second, and the ETA stays -1 until
                                // speed exceeds 1 byte/s.
                                double currentSpeed = elapsedSec > 0.25 ? currentCumulativeBytes / elapsedSec : 0;
                                double etaSec = currentSpeed > 1 ? (totalSize - currentTotalBytes) / currentSpeed : -1;

                                progress.Report(new DownloadProgress
                                {
                                    StatusKey = Messages.uq(),
                                    Args = new object[] { Path.GetFileName(file.Path), FormatBytes(currentSpeed), FormatTime(etaSec) },
                                    CurrentFileDownloaded = currentFileDownloaded,
                                    CurrentFileSize = file.Size,
                                    TotalBytesDownloaded = currentTotalBytes,
                                    TotalBytes = totalSize
                                });
                            }
                        }
                    }

                    // A failed check deletes the temp file so the retry starts from byte zero
                    // instead of resuming bad data.
                    if (!HashHelper.IsCurrent(file, tempPath))
                    {
                        SafeDeleteFile(tempPath);
                        throw new IOException(Messages.yq() + file.Path);
                    }

                    // File.Replace needs an existing destination, so a first install uses
                    // File.Move instead; the null argument keeps no backup copy.
                    if (File.Exists(localPath))
                    {
                        File.Replace(tempPath, localPath, null);
                    }
                    else
                    {
                        File.Move(tempPath, localPath);
                    }
                    break;
                }
                catch (Exception)
                {
                    // After the third failure the temp file is removed and the exception reaches
                    // DownloadFilesAsync. Earlier failures wait 2 seconds and retry, keeping the
                    // temp file so the next attempt can resume it.
                    if (attempt == maxRetries - 1)
                    {
                        SafeDeleteFile(tempPath);
                        throw;
                    }

                    await Task.Delay(2000);
                }
            }
        }

        private async Task<bool> TryProcessDeltaAsync(FileEntry fileToUpdate, FileDelta delta, string baseUrl, string localPath, long totalSize, IProgress<DownloadProgress> progress)
        {
            string tempPath = localPath + Messages.yr();
            // outPath is the same temp path the full download uses, so removing it on a failed
            // patch leaves no stale file for the fallback to resume.
            string outPath = localPath + Messages.yp();

            try
            {
                string downloadUrl = CombineRemoteUrl(baseUrl, delta.Path);
                using (HttpResponseMessage response = await HttpClientProvider.SharedClient.GetAsync(downloadUrl, HttpCompletionOption.ResponseHeadersRead))
                {
                    response.EnsureSuccessStatusCode();
                    using (Stream responseStream = await response.Content.ReadAsStreamAsync())
                    using (FileStream fileStream = new FileStream(tempPath, FileMode.Create, FileAccess.Write, FileShare.None, 8192, true))
                    {
                        byte[] buffer = new byte[65536];
                        int bytesRead;
                        long downloaded = 0;
                        while ((bytesRead = await responseStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                        {
                            await fileStream.WriteAsync(buffer, 0, bytesRead);
                            downloaded += bytesRead;
                            // Patch bytes count toward speed only. TotalBytesDownloaded is read
                            // unchanged and the ETA is passed as -1, because the file is credited
                            // in one step after patching.
                            long overallBytes = Interlocked.Add(ref _currentTotalBytesDownloaded, bytesRead);
                            double elapsedSec = _stopwatch.Elapsed.TotalSeconds;
                            double currentSpeed = elapsedSec > 0.25 ? overallBytes / elapsedSec : 0;
                            progress.Report(new DownloadProgress
                            {
                                StatusKey = Messages.uq(),
                                Args = new object[] { Path.GetFileName(fileToUpdate.Path), FormatBytes(currentSpeed), FormatTime(-1) },
                                CurrentFileDownloaded = downloaded,
                                CurrentFileSize = delta.Size > 0 ? delta.Size : downloaded,
                                TotalBytesDownloaded = Interlocked.Read(ref _totalBytesDownloaded),
                                TotalBytes = totalSize
                            });
                        }
                    }
                }

                // The size check and the hash check are each skipped when the delta gives no
                // positive size or an empty hash.
                if (delta.Size > 0 && new FileInfo(tempPath).Length != delta.Size)
                {
                    throw new IOException(Messages.ys() + delta.Path);
                }

                if (!string.IsNullOrEmpty(delta.Hash) && !HashHelper.ComputeSha256(tempPath).Equals(delta.Hash, StringComparison.OrdinalIgnoreCase))
                {
                    throw new IOException(Messages.yt() + delta.Path);
                }

                // The patched output must pass the same HashHelper.IsCurrent check as a full
                // download before it replaces the local file.
                DeltaCodec.ApplyPatchFile(localPath, tempPath, outPath);

                if (!HashHelper.IsCurrent(fileToUpdate, outPath))
                {
                    throw new IOException(Messages.yu() + fileToUpdate.Path);
                }

                if (File.Exists(localPath))
                {
                    File.Replace(outPath, localPath, null);
                }
                else
                {
                    File.Move(outPath, localPath);
                }

                // The total advances by the file's full size, not the patch size.
                long overall = Interlocked.Add(ref _totalBytesDownloaded, fileToUpdate.Size);
                progress.Report(new DownloadProgress
                {
                    StatusKey = Messages.uq(),
                    Args = new object[] { Path.GetFileName(fileToUpdate.Path), Messages.qj(), Messages.qj() },
                    CurrentFileDownloaded = fileToUpdate.Size,
                    CurrentFileSize = fileToUpdate.Size,
                    TotalBytesDownloaded = overall,
                    TotalBytes = totalSize
                });

                SafeDeleteFile(tempPath);
                return true;
            }
            catch
            {
                // Any failure removes both temp files and returns false, so the caller falls back
                // to a full download. Bytes already added to _currentTotalBytesDownloaded stay, so
                // the speed figure still includes them.
                SafeDeleteFile(tempPath);
                SafeDeleteFile(outPath);
                return false;
            }
        }

        private static string CombineRemoteUrl(string baseUrl, string relativePath)
        {
            Uri baseUri = new Uri(baseUrl);
            string normalized = (relativePath ?? string.Empty).Replace('\\', '/').TrimStart('/');
            Uri combined;
            if (!Uri.TryCreate(baseUri, normalized, out combined))
            {
                throw new IOException(Messages.qg() + relativePath);
            }

            // The combined URL must keep the base's scheme, host and port, so an absolute URL
            // given as the relative path is rejected.
            if (combined.Scheme != baseUri.Scheme
                || !combined.Host.Equals(baseUri.Host, StringComparison.OrdinalIgnoreCase)
                || combined.Port != baseUri.Port)
            {
                throw new IOException(Messages.qh() + relativePath);
            }

            // Dot segments are resolved by Uri first, so ../x under /files/ becomes /x and fails
            // here. A base URL without a trailing slash loses its last segment in resolution and
            // fails the same way.
            if (!combined.AbsolutePath.StartsWith(baseUri.AbsolutePath, StringComparison.Ordinal))
            {
                throw new IOException(Messages.qi() + relativePath);
            }

            return combined.ToString();
        }

        private static string FormatBytes(double bytes)
        {
            // Example: 1536 bytes is divided by 1024 to give 1.5 and formatted with the kilobyte
            // pattern and suffix; zero or negative speeds get the Messages.qj placeholder.
            if (bytes <= 0) return Messages.qj();
            if (bytes >= 1048576) return (bytes / 1048576).ToString(Messages.qk()) + Messages.ql();
            if (bytes >= 1024) return (bytes / 1024).ToString(Messages.qm()) + Messages.qn();
            return ((long)bytes).ToString() + Messages.qo();
        }

        private static string FormatTime(double seconds)
        {
            if (seconds < 0) return Messages.qj();
            // Rounded up so a fraction is never shown as zero. Example: 3725.2 s becomes 3726,
            // shown as 1 hour and 2 minutes with seconds dropped, while 125 s shows as 2 minutes 5
            // seconds.
            int secs = (int)Math.Ceiling(seconds);
            if (secs >= 3600) return (secs / 3600).ToString() + Messages.qp() + ((secs % 3600) / 60).ToString() + Messages.qq();
            if (secs >= 60) return (secs / 60).ToString() + Messages.qr() + (secs % 60).ToString() + Messages.qs();
            return secs.ToString() + Messages.qs();
        }

        /// <summary>
        /// Errors are swallowed so that cleanup inside catch blocks can't replace the exception
        /// being handled.
        /// </summary>
        private static void SafeDeleteFile(string path)
        {
            try
            {
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch
            {
            }
        }
    }
}
