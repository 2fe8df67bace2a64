using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using App.Launcher;
using Newtonsoft.Json.Linq;
using Stubs;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppLauncher.Tests
{
    /// <summary>
    /// The stand-in server on 127.0.0.1 over a copy of stubs/site (with the game client among the
    /// game files), the launcher's config pointed at it, and the launcher's folder (the tests' own).
    /// </summary>
    public sealed class Site
    {
        public const int Port = 8481;

        public static readonly Site Shared = new Site();

        public readonly string Root = Path.Combine(Path.GetTempPath(), "launcher-site-" + Guid.NewGuid().ToString("N"));
        private readonly StringWriter log = new StringWriter();
        private readonly TextWriter logWriter;
        private readonly JObject status;

        private Site()
        {
            WindowsFormsSynchronizationContext.AutoInstall = false;
            string repo = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(repo, "stubs", "site")))
            {
                repo = Path.GetDirectoryName(repo.TrimEnd(Path.DirectorySeparatorChar));
            }
            CopyFolder(Path.Combine(repo, "stubs", "site"), this.Root);
            Directory.CreateDirectory(this.CurrentFile("Game"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameClient.exe"), this.CurrentFile("Game/GameClient.exe"), true);
            this.status = JObject.Parse(File.ReadAllText(Path.Combine(this.Root, "status.json")));
            File.Delete(SettingsStore.FilePath);
            this.logWriter = TextWriter.Synchronized(this.log);
            Console.SetOut(this.logWriter);
            new StandInServer(this.Root, Port).Start();
        }

        public string CurrentFile(string path)
        {
            return Path.Combine(this.Root, "updates", "current", path);
        }

        public string[] GameFiles()
        {
            string current = this.CurrentFile("");
            return Directory.GetFiles(current, "*", SearchOption.AllDirectories).Select(f => f.Substring(current.Length).Replace('\\', '/').TrimStart('/')).ToArray();
        }

        /// <summary>
        /// The shipped config with its addresses moved to the tests' port.
        /// </summary>
        public static WindowInfo Config()
        {
            WindowInfo info = ConfigLoader.Load();
            info.WebsiteURL = info.WebsiteURL.Replace(":8480", ":" + Port);
            info.UpdatesURL = info.UpdatesURL.Replace(":8480", ":" + Port);
            return info;
        }

        /// <summary>
        /// Writes status.json: the sample's values with the given changes.
        /// </summary>
        public void WriteStatus(Action<JObject> change = null)
        {
            JObject copy = (JObject)this.status.DeepClone();
            change?.Invoke(copy);
            File.WriteAllText(Path.Combine(this.Root, "status.json"), copy.ToString());
        }

        /// <summary>
        /// Empties the launcher's folder of game files, partial downloads and the game's start record.
        /// </summary>
        public void ClearLauncherFolder()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            foreach (string path in this.GameFiles())
            {
                string local = Path.Combine(folder, path);
                foreach (string file in new[] { local, local + ".part", local + ".delta.tmp" })
                {
                    File.Delete(file);
                }
            }
            File.Delete(Path.Combine(folder, "Game", "game-started.txt"));
        }

        /// <summary>
        /// The server's request lines since the last call, once they hold each awaited text as often
        /// as it is listed (the server writes a line after its answer) or ten seconds have passed.
        /// </summary>
        public string TakeLog(params string[] awaited)
        {
            for (int i = 0; i < 100 && !this.Holds(awaited); i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            lock (this.logWriter)
            {
                string text = this.log.ToString();
                this.log.GetStringBuilder().Clear();
                return text;
            }
        }

        public static int Count(string text, string line)
        {
            return text.Split(new[] { line }, StringSplitOptions.None).Length - 1;
        }

        private bool Holds(string[] awaited)
        {
            lock (this.logWriter)
            {
                string text = this.log.ToString();
                return awaited.GroupBy(a => a).All(g => Count(text, g.Key) >= g.Count());
            }
        }

        private static void CopyFolder(string from, string to)
        {
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                string target = Path.Combine(to, file.Substring(from.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
            }
        }
    }
}
