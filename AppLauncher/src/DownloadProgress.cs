namespace App.Launcher
{
    /// <summary>
    /// One progress report of an update run: a status key with its format arguments, or byte counts
    /// for the current file and the whole run, or both.
    /// </summary>
    public class DownloadProgress
    {
        public string StatusKey { get; set; }
        public object[] Args { get; set; }
        public long CurrentFileDownloaded { get; set; }
        public long CurrentFileSize { get; set; }
        public long TotalBytesDownloaded { get; set; }
        public long TotalBytes { get; set; }
    }
}
