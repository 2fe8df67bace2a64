using System;
using System.Threading;
using System.Threading.Tasks;
using App.Resources;
using Newtonsoft.Json;
using Support;

namespace App.Launcher
{
    /// <summary>
    /// The game server's state as the web site reports it.
    /// </summary>
    public class ServerInfo
    {
        public bool Maintenance { get; set; }
        public string MaintenanceTitle { get; set; }
        public string MaintenanceMessage { get; set; }
        public string Notice { get; set; }
        public string NoticeType { get; set; }
        public bool ServerUpKnown { get; set; }
        public bool ServerUp { get; set; }
        public int Online { get; set; }
        public int Theme { get; set; }
    }

    /// <summary>
    /// The running event; TimeLeft in seconds.
    /// </summary>
    public class ServerEvent
    {
        public string Name { get; set; }
        public long TimeLeft { get; set; }
    }

    /// <summary>
    /// Asks the web site for the server status and the running event; any failure or timeout
    /// gives null.
    /// </summary>
    public static class ServerProbe
    {
        public static Task<ServerInfo> GetStatusAsync(string siteUrl, int timeoutMs = 5000)
        {
            return GetAsync<ServerInfo>(siteUrl, "api/status", timeoutMs);
        }

        public static Task<ServerEvent> GetEventAsync(string siteUrl, int timeoutMs)
        {
            return GetAsync<ServerEvent>(siteUrl, "api/event", timeoutMs);
        }

        private static async Task<T> GetAsync<T>(string siteUrl, string relative, int timeoutMs) where T : class
        {
            try
            {
                var site = new Uri(siteUrl.EndsWith(StringTable.GetString4()) ? siteUrl : siteUrl + StringTable.GetString4());
                using (var cancel = new CancellationTokenSource(timeoutMs))
                using (var response = await HttpClientProvider.SharedClient.GetAsync(new Uri(site, relative), cancel.Token))
                {
                    response.EnsureSuccessStatusCode();
                    return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
                }
            }
            catch
            {
                return null;
            }
        }
    }
}
