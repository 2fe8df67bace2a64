/*
 * Chooses a launcher theme number from 1 to 6 and creates the form for it.
 */
using System.Windows.Forms;

namespace App.Launcher {
    internal static class ThemeHelper {
        public static int ResolveTheme( WindowInfo info, ServerInfo server ) {
            // A server theme inside 1 to 6 overrides the window default, and out-of-range values
            // are ignored. For example, a default of 9 with no server gives 6.
            int theme = ( ( info != null && info.DefaultTheme >= 1 && info.DefaultTheme <= 6 ) ? info.DefaultTheme : 6 );
            if( server != null && server.Theme >= 1 && server.Theme <= 6 )
                theme = server.Theme;
            return theme;
        }
        public static Form CreateThemeForm( int theme, ServerInfo server ) {
            switch( theme ) {
            case 1: return new MainForm();
            case 2: return new LauncherForm4();
            // Themes 3 and 4 both create LauncherForm3, and any value outside 1 to 5 creates
            // LauncherForm.
            case 3: return new LauncherForm3();
            case 4: return new LauncherForm3();
            case 5: return new LauncherForm2();
            default: return new LauncherForm();
            }
        }
    }
}
