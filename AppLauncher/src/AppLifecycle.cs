using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace App.Launcher
{
    public static class AppLifecycle
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(CreateStartWindow());
        }

        /// <summary>
        /// Reads the config, asks the server which theme to show and creates that theme's window.
        /// </summary>
        public static Form CreateStartWindow()
        {
            WindowInfo info = WindowInfoProvider.Current;
            ServerInfo server = ServerProbe.GetStatusAsync(info.WebsiteURL, 2500).GetAwaiter().GetResult();
            return ThemeHelper.CreateThemeForm(ThemeHelper.ResolveTheme(info, server), server);
        }

        /// <summary>
        /// Starts a new launcher; unless keepRunning, this one then exits.
        /// </summary>
        public static void Restart(bool keepRunning)
        {
            Process.Start(new ProcessStartInfo(Application.ExecutablePath) { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });
            if (!keepRunning)
            {
                Application.Exit();
            }
        }
    }
}
