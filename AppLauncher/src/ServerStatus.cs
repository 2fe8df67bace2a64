/*
 * Shows the server's state in a launcher label by setting its text and color from one status
 * probe. The cases are checked in order: maintenance first, then any notice, then a known up or
 * down state, and otherwise unknown. When the server is up, a second probe looks for an event and
 * adds its name and time left. If the label or the probe result is null, the label keeps its
 * previous text and color.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using App.Resources;

namespace App.Launcher {
    internal static class ServerStatus {
        private static readonly Color GreenColor = Color.FromArgb( 120, 220, 120 );
        private static readonly Color YellowColor = Color.FromArgb( 240, 200, 90 );
        private static readonly Color RedColor = Color.FromArgb( 240, 120, 120 );
        private static readonly Color GrayColor = Color.FromArgb( 170, 170, 170 );

        public static async System.Threading.Tasks.Task RefreshStatusAsync( Label statusLabel ) {
            if( statusLabel == null )
                return;
            var server = await ServerProbe.GetStatusAsync( WindowInfoProvider.Current.WebsiteURL, 2500 );
            if( server == null )
                return;
            // This is saved before any change so that a notice whose type is not recognised keeps
            // the label's current color.
            var defaultColor = statusLabel.ForeColor;
            Color color;
            string text;
            if( server.Maintenance ) {
                color = RedColor;
                // A blank maintenance title falls back to a StringTable string, the same fallback
                // MaintenanceChecker uses.
                text = ( String.IsNullOrWhiteSpace( server.MaintenanceTitle ) ? StringTable.GetString340() : server.MaintenanceTitle );
            }
            else if( !String.IsNullOrWhiteSpace( server.Notice ) ) {
                color = ColorForNoticeType( server.NoticeType, defaultColor );
                text = server.Notice;
            }
            else if( server.ServerUpKnown ) {
                if( server.ServerUp ) {
                    color = GreenColor;
                    // A count of 1 takes the singular suffix string and a count of 5 the plural
                    // one; a count of 0 or less shows a separate string with no number.
                    var online = ( server.Online > 0 ? StringTable.GetString344() + server.Online.ToString() + ( server.Online == 1 ? StringTable.GetString346() : StringTable.GetString345() ) : StringTable.GetString343() );
                    // The event probe runs only while the server is up; a null event or a blank
                    // name adds nothing to the text.
                    var serverEvent = await ServerProbe.GetEventAsync( WindowInfoProvider.Current.WebsiteURL, 2000 );
                    if( serverEvent != null && !String.IsNullOrWhiteSpace( serverEvent.Name ) )
                        online += StringTable.GetString347() + serverEvent.Name + StringTable.GetString348() + FormatTimeLeft( serverEvent.TimeLeft );
                    text = online;
                }
                else {
                    color = RedColor;
                    text = StringTable.GetString349();
                }
            }
            else {
                color = GrayColor;
                text = StringTable.GetString350();
            }
            statusLabel.ForeColor = color;
            statusLabel.Text = text;
        }

        /// <summary>
        /// Shows at most the two largest units. For example, 90061 seconds gives days=1 with 3661
        /// left, then hours=1 with 61 left, then minutes=1, so the days-and-hours form is returned.
        /// Input from 1 to 59 seconds gives its own string, and zero or less gives another.
        /// </summary>
        private static string FormatTimeLeft( long seconds ) {
            if( seconds <= 0 )
                return StringTable.GetString260();
            var days = seconds / 86400;
            seconds %= 86400;
            var hours = seconds / 3600;
            seconds %= 3600;
            var minutes = seconds / 60;
            if( days > 0 )
                return StringTable.GetString261() + days.ToString() + StringTable.GetString262() + hours.ToString() + StringTable.GetString263();
            if( hours > 0 )
                return StringTable.GetString261() + hours.ToString() + StringTable.GetString31() + minutes.ToString() + StringTable.GetString32();
            if( minutes > 0 )
                return StringTable.GetString261() + minutes.ToString() + StringTable.GetString32();
            return StringTable.GetString264();
        }
        private static Color ColorForNoticeType( string noticeType, Color defaultColor ) {
            // A null type is replaced by a StringTable string before lowercasing, and only the
            // input is lowercased, not the table values. Any type that matches none of the three
            // gives the caller's default color.
            var type = ( noticeType ?? StringTable.GetString265() ).ToLowerInvariant();
            if( type == StringTable.GetString266() )
                return GreenColor;
            if( type == StringTable.GetString267() )
                return YellowColor;
            if( type == StringTable.GetString268() )
                return RedColor;
            return defaultColor;
        }
    }
}
