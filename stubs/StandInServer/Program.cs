// Stand-in for the game's web and update server, for local runs and tests: command-line entry point.
using System;
using System.IO;
using System.Threading;

namespace Stubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string root = null;
            int port = 8480;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--root")
                {
                    root = args[i + 1];
                }
                else if (args[i] == "--port")
                {
                    port = int.Parse(args[i + 1]);
                }
            }
            root = root ?? FindSite();
            if (root == null || !Directory.Exists(root))
            {
                Console.Error.WriteLine("site folder not found; use --root DIR");
                return 1;
            }

            var server = new StandInServer(root, port);
            server.Start();
            Console.WriteLine("listening on " + server.BaseUrl);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        private static string FindSite()
        {
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;
            string[] candidates =
            {
                Path.Combine("stubs", "site"),
                "site",
                Path.Combine("..", "site"),
                Path.Combine(exeDir, "..", "..", "..", "..", "site"),
            };
            foreach (string candidate in candidates)
            {
                if (File.Exists(Path.Combine(candidate, "status.json")))
                {
                    return Path.GetFullPath(candidate);
                }
            }
            return null;
        }
    }
}
