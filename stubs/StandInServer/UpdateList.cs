// Stand-in for the update server's file list: lists updates/current, makes deltas and signs the list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace Stubs
{
    internal sealed class UpdateList
    {
        public UpdateList(string root, string state)
        {
            string current = Path.Combine(root, "updates", "current");
            string previous = Path.Combine(root, "updates", "previous");
            string[] versions = Directory.Exists(previous) ? Sorted(Directory.GetDirectories(previous)) : new string[0];
            var entries = new List<object>();
            Deltas = new Dictionary<string, byte[]>(StringComparer.Ordinal);

            foreach (string path in RelativeFiles(current))
            {
                byte[] data = File.ReadAllBytes(Path.Combine(current, path));
                string hash = Sha256(data);
                var deltas = new List<object>();
                foreach (string version in versions)
                {
                    string oldFile = Path.Combine(version, path);
                    if (!File.Exists(oldFile))
                    {
                        continue;
                    }
                    byte[] oldData = File.ReadAllBytes(oldFile);
                    string fromHash = Sha256(oldData);
                    string deltaPath = path + "." + fromHash.Substring(0, 16) + ".delta";
                    if (fromHash == hash || Deltas.ContainsKey(deltaPath))
                    {
                        continue;
                    }
                    byte[] patch = Delta.Create(oldData, data);
                    Deltas.Add(deltaPath, patch);
                    deltas.Add(new { FromHash = fromHash, Path = deltaPath, Size = patch.LongLength, Hash = Sha256(patch) });
                }
                entries.Add(new { Path = path, Size = data.LongLength, Hash = hash, Deltas = deltas });
            }

            State = state;
            Json = new UTF8Encoding(false).GetBytes(JsonConvert.SerializeObject(new { FileList = entries }));
            using (RSA rsa = RSA.Create())
            {
                rsa.FromXmlString(File.ReadAllText(Path.Combine(root, "update-key.xml")));
                Signature = Convert.ToBase64String(rsa.SignData(Json, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            }
        }

        public string State { get; }

        public byte[] Json { get; }

        public string Signature { get; }

        public Dictionary<string, byte[]> Deltas { get; }

        // Names, sizes and write times of every file under updates/; a change means the list must be rebuilt.
        public static string StateOf(string root)
        {
            var state = new StringBuilder();
            foreach (string path in RelativeFiles(Path.Combine(root, "updates")))
            {
                var info = new FileInfo(Path.Combine(root, "updates", path));
                state.Append(path).Append('|').Append(info.Length).Append('|').Append(info.LastWriteTimeUtc.Ticks).Append('\n');
            }
            return state.ToString();
        }

        private static string[] RelativeFiles(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return new string[0];
            }
            string full = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar);
            return Sorted(Directory.GetFiles(full, "*", SearchOption.AllDirectories)
                .Select(file => file.Substring(full.Length + 1).Replace('\\', '/')));
        }

        private static string[] Sorted(IEnumerable<string> items)
        {
            return items.OrderBy(item => item, StringComparer.Ordinal).ToArray();
        }

        private static string Sha256(byte[] data)
        {
            using (SHA256 sha = SHA256.Create())
            {
                return string.Concat(sha.ComputeHash(data).Select(b => b.ToString("x2")));
            }
        }
    }
}
