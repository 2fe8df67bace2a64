// Stand-in for the game's web and update server, for local runs and tests.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Stubs
{
    public sealed class StandInServer : IDisposable
    {
        private readonly string root;
        private readonly HttpListener listener = new HttpListener();
        private readonly object listLock = new object();
        private UpdateList list;

        public StandInServer(string root, int port)
        {
            this.root = Path.GetFullPath(root);
            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(BaseUrl);
        }

        public string BaseUrl { get; }

        public void Start()
        {
            listener.Start();
            new Thread(AcceptLoop) { IsBackground = true, Name = "StandInServer" }.Start();
        }

        public void Dispose()
        {
            listener.Close();
        }

        private void AcceptLoop()
        {
            while (listener.IsListening)
            {
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    ThreadPool.QueueUserWorkItem(_ => Handle(context));
                }
                catch (Exception)
                {
                    // Stopped, or a broken connection: keep going while still listening.
                }
            }
        }

        private void Handle(HttpListenerContext context)
        {
            string line = context.Request.HttpMethod + " ";
            Reply reply;
            try
            {
                string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
                string range = context.Request.Headers["Range"];
                line += path + (range != null ? " Range=" + range : "");
                reply = context.Request.HttpMethod == "GET" ? Route(path, range) : Reply.NotFound();
            }
            catch (Exception)
            {
                reply = new Reply(500, null, null);
            }
            line += " -> " + reply.Status;

            try
            {
                HttpListenerResponse response = context.Response;
                response.StatusCode = reply.Status;
                if (reply.ContentType != null)
                {
                    response.ContentType = reply.ContentType;
                }
                if (reply.ContentRange != null)
                {
                    response.AddHeader("Content-Range", reply.ContentRange);
                }
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception e)
            {
                line += " (not sent: " + e.Message + ")";
                try
                {
                    context.Response.Abort();
                }
                catch (Exception)
                {
                    // The connection is gone already.
                }
            }
            Console.WriteLine(line);
        }

        private Reply Route(string path, string range)
        {
            if (path == "/api/status")
            {
                JObject status = ReadStatus();
                status.Remove("Event");
                return Reply.Json(status.ToString(Formatting.None));
            }
            if (path == "/api/event")
            {
                return Event();
            }
            if (path.StartsWith("/news/", StringComparison.Ordinal))
            {
                string name = path == "/news/" ? "index.html" : path.Substring("/news/".Length);
                return Reply.File(SafePath(Path.Combine(root, "news"), name), "text/html; charset=utf-8", null);
            }
            if (path == "/updates/filelist.json")
            {
                return new Reply(200, "application/json", CurrentList().Json);
            }
            if (path == "/updates/filelist.json.sig")
            {
                return new Reply(200, "text/plain", Encoding.ASCII.GetBytes(CurrentList().Signature));
            }
            if (path.StartsWith("/updates/files/", StringComparison.Ordinal))
            {
                string name = path.Substring("/updates/files/".Length);
                string file = SafePath(Path.Combine(root, "updates", "current"), name);
                byte[] patch;
                if ((file == null || !System.IO.File.Exists(file)) && CurrentList().Deltas.TryGetValue(name, out patch))
                {
                    return Reply.Ranged(patch, range, "application/octet-stream");
                }
                return Reply.File(file, "application/octet-stream", range);
            }
            return Reply.NotFound();
        }

        private JObject ReadStatus()
        {
            return JObject.Parse(System.IO.File.ReadAllText(Path.Combine(root, "status.json")));
        }

        // The event's TimeLeft counts down from the moment status.json was last written.
        private Reply Event()
        {
            JObject status = ReadStatus();
            JObject ev = status["Event"] as JObject;
            if (ev == null)
            {
                return Reply.NotFound();
            }
            DateTime written = System.IO.File.GetLastWriteTimeUtc(Path.Combine(root, "status.json"));
            long elapsed = (long)(DateTime.UtcNow - written).TotalSeconds;
            long timeLeft = Math.Max(0, (ev.Value<long?>("TimeLeft") ?? 0) - Math.Max(0, elapsed));
            var result = new JObject { ["Name"] = ev["Name"], ["TimeLeft"] = timeLeft };
            return Reply.Json(result.ToString(Formatting.None));
        }

        private UpdateList CurrentList()
        {
            lock (listLock)
            {
                string state = UpdateList.StateOf(root);
                if (list == null || list.State != state)
                {
                    list = new UpdateList(root, state);
                }
                return list;
            }
        }

        // Maps a '/'-separated request path into folder; null for empty, "." or ".." segments.
        private static string SafePath(string folder, string relative)
        {
            string[] parts = relative.Split('/');
            foreach (string part in parts)
            {
                if (part.Length == 0 || part == "." || part == ".." || part.IndexOfAny(new[] { '\\', ':' }) >= 0)
                {
                    return null;
                }
            }
            return Path.Combine(folder, Path.Combine(parts));
        }

        private sealed class Reply
        {
            public readonly int Status;
            public readonly string ContentType;
            public readonly byte[] Body;
            public string ContentRange;

            public Reply(int status, string contentType, byte[] body)
            {
                Status = status;
                ContentType = contentType;
                Body = body ?? new byte[0];
            }

            public static Reply NotFound()
            {
                return new Reply(404, null, null);
            }

            public static Reply Json(string json)
            {
                return new Reply(200, "application/json", new UTF8Encoding(false).GetBytes(json));
            }

            public static Reply File(string file, string contentType, string range)
            {
                if (file == null || !System.IO.File.Exists(file))
                {
                    return NotFound();
                }
                return Ranged(System.IO.File.ReadAllBytes(file), range, contentType);
            }

            // Whole data (200), or "bytes=N-" / "bytes=N-M" (206); anything else, or N past the end, is 416.
            public static Reply Ranged(byte[] data, string range, string contentType)
            {
                if (range == null)
                {
                    return new Reply(200, contentType, data);
                }
                Match match = Regex.Match(range.Trim(), @"^bytes=(\d+)-(\d*)$");
                long start, last = data.Length - 1;
                if (!match.Success || !long.TryParse(match.Groups[1].Value, out start) || start >= data.Length
                    || (match.Groups[2].Length > 0 && !long.TryParse(match.Groups[2].Value, out last)) || last < start)
                {
                    return new Reply(416, null, null) { ContentRange = "bytes */" + data.Length };
                }
                last = Math.Min(last, data.Length - 1);
                var part = new byte[last - start + 1];
                Array.Copy(data, start, part, 0, part.Length);
                return new Reply(206, contentType, part) { ContentRange = "bytes " + start + "-" + last + "/" + data.Length };
            }
        }
    }
}
