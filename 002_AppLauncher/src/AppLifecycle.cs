using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace App.Launcher
{
    public static class AppLifecycle
    {
        /// <summary>
        /// Reads the config, asks the server which theme to show and runs that theme's window.
        /// </summary>
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            WindowInfo info = WindowInfoProvider.Current;
            ServerInfo server = ServerProbe.lj(info.WebsiteURL, 2500).GetAwaiter().GetResult();
            int theme = ThemeHelper.ResolveTheme(info, server);
            Application.Run(ThemeHelper.CreateThemeForm(theme, server));
        }

        /// <summary>
        /// Starts a new launcher; unless keepRunning, this one then exits.
        /// </summary>
        public static void ek(bool keepRunning)
        {
            Process.Start(new ProcessStartInfo(Application.ExecutablePath) { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });
            if (!keepRunning)
            {
                Application.Exit();
            }
        }
    }
}
