using System.IO;

namespace Support
{
    /// <summary>
    /// Applies a binary patch: records until the end of the patch, each an op byte then
    /// little-endian numbers. COPY (1): Int64 offset and Int32 length in the old file.
    /// ADD (2): Int32 length and that many bytes.
    /// </summary>
    public static class DeltaCodec
    {
        public const byte Copy = 1;
        public const byte Add = 2;

        /// <summary>
        /// The output is created, or truncated, before the first record is read, so an invalid
        /// patch leaves a partial output for the caller to delete.
        /// </summary>
        public static void ApplyPatchFile(string oldPath, string patchPath, string outputPath)
        {
            using (var old = File.OpenRead(oldPath))
            using (var patch = new BinaryReader(File.OpenRead(patchPath)))
            using (var output = File.Create(outputPath))
            {
                int op;
                // A record cut off inside its numbers throws EndOfStreamException from
                // BinaryReader rather than InvalidDataException.
                while ((op = patch.BaseStream.ReadByte()) != -1)
                {
                    if (op == Copy)
                    {
                        long offset = patch.ReadInt64();
                        int length = patch.ReadInt32();
                        if (offset < 0 || length < 0 || offset + length > old.Length)
                        {
                            throw new InvalidDataException(patchPath);
                        }
                        // COPY records may point anywhere in the old file and in any order, so the
                        // old stream is positioned for each one.
                        old.Position = offset;
                        CopyBytes(old, output, length, patchPath);
                    }
                    else if (op == Add)
                    {
                        CopyBytes(patch.BaseStream, output, patch.ReadInt32(), patchPath);
                    }
                    else
                    {
                        throw new InvalidDataException(patchPath);
                    }
                }
            }
        }

        private static void CopyBytes(Stream from, Stream to, int length, string patchPath)
        {
            byte[] buffer = new byte[65536];
            while (length > 0)
            {
                int read = from.Read(buffer, 0, System.Math.Min(buffer.Length, length));
                if (read <= 0)
                {
                    throw new InvalidDataException(patchPath);
                }
                to.Write(buffer, 0, read);
                length -= read;
            }
        }
    }
}
