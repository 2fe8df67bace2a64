using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;

namespace Support
{
    public static class PathHelper
    {
        /// <summary>
        /// Maps a file list path ('/' separated) to its place under the launcher's folder.
        /// </summary>
        public static string ResolveAppPath(string relativePath)
        {
            string normalized = (relativePath ?? string.Empty).Replace('\\', '/').TrimStart('/').Replace('/', Path.DirectorySeparatorChar);
            return Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, normalized));
        }
    }

    public static class HashHelper
    {
        /// <summary>
        /// The file's SHA-256 as lower-case hex.
        /// </summary>
        public static string ComputeSha256(string path)
        {
            using (var sha = SHA256.Create())
            using (var stream = File.OpenRead(path))
            {
                return BitConverter.ToString(sha.ComputeHash(stream)).Replace("-", string.Empty).ToLowerInvariant();
            }
        }

        /// <summary>
        /// True when the file exists with the entry's size and hash.
        /// </summary>
        public static bool IsCurrent(FileEntry entry, string path)
        {
            return File.Exists(path)
                && new FileInfo(path).Length == entry.Size
                && string.Equals(ComputeSha256(path), entry.Hash, StringComparison.OrdinalIgnoreCase);
        }
    }

    public static class HttpClientProvider
    {
        /// <summary>
        /// One client for every request, so connections are reused.
        /// </summary>
        public static readonly HttpClient SharedClient = new HttpClient();
    }
}
