// Stand-in for the game client, for local runs and tests: records that it was started, then exits.
using System;
using System.IO;

namespace Stubs
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "game-started.txt");
            string line = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss") + "Z " + string.Join(" ", args);
            File.AppendAllText(file, line + Environment.NewLine);
            return 0;
        }
    }
}
