/*
 * Runs the update pipeline: it opens a session, loads the manifest, finds outdated files,
 * downloads them and closes the session, and it can then start the game. A progress report with a
 * StatusKey is sent before each stage. An exception from any stage goes to the caller.
 */
using System;
using System.Linq;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using App.Resources;
using Launcher;
using Support;

namespace App.Launcher {
    public class UpdateManager {
        private readonly UpdateSession session = new UpdateSession();
        private readonly ManifestLoader manifestLoader = new ManifestLoader();
        private readonly FileChecker fileChecker = new FileChecker();
        private readonly FileDownloader downloader = new FileDownloader();

        public async Task ApplyUpdatesAsync( IProgress<DownloadProgress> progress, bool launchGame = true ) {
            var info = WindowInfoProvider.Current;
            progress.Report(new DownloadProgress { StatusKey = StringTable.GetString126() });
            await this.session.OpenAsync( info.UpdatesURL );
            progress.Report(new DownloadProgress { StatusKey = StringTable.GetString128() });
            var manifestUrl = new Uri( new Uri( info.UpdatesURL ), info.UpdateFilename ).ToString();
            var manifest = await this.manifestLoader.LoadAsync( manifestUrl, info.CustomerUpdateKeyXml );
            progress.Report(new DownloadProgress { StatusKey = StringTable.GetString130() });
            // The launchGame flag is also passed to the checker.
            var files = await this.fileChecker.FindOutdatedAsync( manifest.FileList, progress, launchGame );
            // The summed size goes to the downloader as the total for the whole batch.
            var totalSize = files.Sum( file => file.Size );
            progress.Report(new DownloadProgress { StatusKey = StringTable.GetString134(), Args=new object[]{files.Count}});
            var downloadUrl = new Uri( new Uri( info.UpdatesURL ), StringTable.GetString336() ).ToString();
            await this.downloader.DownloadFilesAsync( files, downloadUrl, totalSize, progress);
            progress.Report(new DownloadProgress { StatusKey = StringTable.GetString138() });
            this.session.Close();
            if( launchGame ) {
                await Task.Delay( 300 );
                await this.LaunchGameAsync( info );
            }
            else
                progress.Report(new DownloadProgress { StatusKey = StringTable.GetString142() });
        }

        private async Task LaunchGameAsync( WindowInfo info ) {
            // Launching throws if the resolved executable is missing or the process does not
            // start, and otherwise ends the WinForms application.
            var exePath = PathHelper.ResolveAppPath( info.GameExecutable );
            if( !File.Exists( exePath ) )
                throw new FileNotFoundException( info.GameExecutable + StringTable.GetString337() );

            var process = new System.Diagnostics.Process {
                StartInfo = new System.Diagnostics.ProcessStartInfo {
                    FileName = exePath,
                    Arguments = StringTable.GetString338(),
                    WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                    UseShellExecute = true
                }
            };
            // Process.Start returns false when no new process was started, for example when an
            // existing one is reused through the shell.
            if( !process.Start() )
                throw new Exception( StringTable.GetString339() );
            // WaitForInputIdle can throw, for example for a process with no GUI or one that has
            // already exited; that is ignored here, and the wait is capped at 10 seconds.
            try { process.WaitForInputIdle( 10000 ); } catch { }
            await Task.Delay( 3000 );
            // The launcher exits about 3 seconds after the game has gone idle or the wait has
            // ended.
            System.Windows.Forms.Application.Exit();
        }
    }
}
