/*
 * Runs an update from the UI only when the server is not under maintenance, and keeps the parent
 * control disabled while the update runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.Resources;

namespace App.Launcher {
    internal static class MaintenanceChecker {
        public static async System.Threading.Tasks.Task<bool> CheckMaintenanceAsync( Label statusLabel ) {
            // A null probe result counts as no maintenance, so the update goes ahead.
            var server = await ServerProbe.GetStatusAsync( WindowInfoProvider.Current.WebsiteURL );
            if( server == null || !server.Maintenance )
                return false;
            var title = ( String.IsNullOrWhiteSpace( server.MaintenanceTitle ) ? StringTable.GetString340() : server.MaintenanceTitle );
            MessageBox.Show(
                ( String.IsNullOrWhiteSpace( server.MaintenanceMessage ) ? StringTable.GetString341() : server.MaintenanceMessage ),
                title, MessageBoxButtons.OK, MessageBoxIcon.Information
            );
            if( statusLabel != null ) {
                // This is the same red as ServerStatus uses for maintenance.
                statusLabel.ForeColor = Color.FromArgb( 240, 120, 120 );
                statusLabel.Text = title;
            }
            return true;
        }
    }

    internal static class UpdateRunner {
        public static async System.Threading.Tasks.Task RunUpdateAsync( Control parentControl, Label statusLabel, Action<DownloadProgress> progressHandler ) {
            if( parentControl != null )
                parentControl.Enabled = false;
            // During maintenance the control is enabled again and nothing is downloaded.
            if( await MaintenanceChecker.CheckMaintenanceAsync( statusLabel ) ) {
                if( parentControl != null )
                    parentControl.Enabled = true;
                return;
            }
            try {
                // Progress<T> sends progressHandler calls to the synchronization context captured
                // here, which is the UI thread when this is called from a form. On success the
                // control stays disabled, because the default launch path ends by exiting the app.
                await new UpdateManager().ApplyUpdatesAsync( new Progress<DownloadProgress>( progressHandler ) );
            } catch( Exception ex ) {
                // Any failure shows its message, enables the control again and then closes the
                // application.
                MessageBox.Show( ex.Message, StringTable.GetString342(), MessageBoxButtons.OK, MessageBoxIcon.Error );
                if( parentControl != null )
                    parentControl.Enabled = true;
                Application.Exit();
            }
        }
    }
}
