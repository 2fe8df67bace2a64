// Stand-in for the update server's patch maker: writes the COPY/ADD delta format the launcher applies.
using System.Collections.Generic;
using System.IO;

namespace Stubs
{
    // A patch is a sequence of records until end of stream (little-endian, as BinaryWriter writes):
    //   1 = COPY: Int64 offset in the old file, Int32 length
    //   2 = ADD:  Int32 length, then that many literal bytes
    internal static class Delta
    {
        private const byte Copy = 1;
        private const byte Add = 2;
        private const int BlockSize = 32;

        public static byte[] Create(byte[] oldData, byte[] newData)
        {
            var blocks = new Dictionary<ulong, int>();
            for (int i = 0; i + BlockSize <= oldData.Length; i += BlockSize)
            {
                ulong key = BlockKey(oldData, i);
                if (!blocks.ContainsKey(key))
                {
                    blocks.Add(key, i);
                }
            }

            using (var stream = new MemoryStream())
            using (var writer = new BinaryWriter(stream))
            {
                int addStart = 0;
                int pos = 0;
                while (pos + BlockSize <= newData.Length)
                {
                    int offset, length = 0;
                    if (blocks.TryGetValue(BlockKey(newData, pos), out offset))
                    {
                        while (pos + length < newData.Length && offset + length < oldData.Length
                            && newData[pos + length] == oldData[offset + length])
                        {
                            length++;
                        }
                    }
                    if (length < BlockSize)
                    {
                        pos++;
                        continue;
                    }
                    while (pos > addStart && offset > 0 && newData[pos - 1] == oldData[offset - 1])
                    {
                        pos--;
                        offset--;
                        length++;
                    }

                    WriteAdd(writer, newData, addStart, pos - addStart);
                    writer.Write(Copy);
                    writer.Write((long)offset);
                    writer.Write(length);
                    pos += length;
                    addStart = pos;
                }
                WriteAdd(writer, newData, addStart, newData.Length - addStart);
                writer.Flush();
                return stream.ToArray();
            }
        }

        private static void WriteAdd(BinaryWriter writer, byte[] data, int start, int length)
        {
            if (length > 0)
            {
                writer.Write(Add);
                writer.Write(length);
                writer.Write(data, start, length);
            }
        }

        private static ulong BlockKey(byte[] data, int start)
        {
            ulong hash = 14695981039346656037UL;
            for (int i = start; i < start + BlockSize; i++)
            {
                hash = (hash ^ data[i]) * 1099511628211UL;
            }
            return hash;
        }
    }
}
