using System.Collections.Generic;

namespace Support
{
    /// <summary>
    /// One game file of the signed file list: its path under the update folder, size, SHA-256 and
    /// the patches that turn an earlier version into it.
    /// </summary>
    public class FileEntry
    {
        public string Path { get; set; }
        public long Size { get; set; }
        public string Hash { get; set; }
        public List<FileDelta> Deltas { get; set; }
    }

    /// <summary>
    /// A patch from the file whose hash is FromHash; Size and Hash describe the patch itself.
    /// </summary>
    public class FileDelta
    {
        public string FromHash { get; set; }
        public string Path { get; set; }
        public long Size { get; set; }
        public string Hash { get; set; }
    }
}
