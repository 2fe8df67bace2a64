using System;
using System.IO;
using Newtonsoft.Json;

namespace App.Launcher
{
    /// <summary>
    /// The launcher's configuration, read from launcher.json beside the program.
    /// </summary>
    public class WindowInfo
    {
        public string WindowTitle { get; set; }
        public string WebsiteURL { get; set; }
        public string UpdatesURL { get; set; }
        public string UpdateFilename { get; set; }
        public string CustomerUpdateKeyXml { get; set; }
        public string GameExecutable { get; set; }
        public string LicensedDomain { get; set; }
        public int DefaultTheme { get; set; }
    }

    public static class WindowInfoProvider
    {
        private static WindowInfo current;

        /// <summary>
        /// Loaded from the config file on first use.
        /// </summary>
        public static WindowInfo Current
        {
            get { return current ?? (current = ConfigLoader.Load()); }
            set { current = value; }
        }
    }

    public static class ConfigLoader
    {
        public const string FileName = "launcher.json";

        public static WindowInfo Load()
        {
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName);
            return JsonConvert.DeserializeObject<WindowInfo>(File.ReadAllText(path)) ?? new WindowInfo();
        }

        /// <summary>
        /// True when host is the licensed domain itself or one of its subdomains.
        /// </summary>
        public static bool ny(string host, string domain)
        {
            if (string.IsNullOrEmpty(host) || string.IsNullOrEmpty(domain))
            {
                return false;
            }
            return host.Equals(domain, StringComparison.OrdinalIgnoreCase)
                || host.EndsWith("." + domain, StringComparison.OrdinalIgnoreCase);
        }
    }
}
