/*
 * Drives the launcher's windows, dialogs and update jobs from xUnit tests and checks what users
 * would see or get on disk. The server side comes from Site.Shared, which writes the status the
 * launcher reads, copies current game files, clears the launcher's folder and collects the
 * server's request log. The test code below it shows, creates and searches WinForms controls, and
 * pumps the message queue between steps. Async jobs and form events report back through the
 * message queue, so a test either awaits the job or pumps until a condition holds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Launcher;
using App.Resources;
using Microsoft.Web.WebView2.WinForms;
using Newtonsoft.Json.Linq;
using Support;
using Xunit;

namespace AppLauncher.Tests
{
    /// <summary>
    /// One test a job of the launcher, through the classes the program joins them with.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// Base folder of the test run; the game start is detected by Game/game-started.txt
        /// appearing under it.
        /// </summary>
        private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a status rewritten
        /// with no edits and a fresh config from Site.Config().
        /// </summary>
        public JobTests()
        {
            Site.Shared.WriteStatus();
            WindowInfoProvider.Current = Site.Config();
        }

        [Fact]
        public void StartOpensTheWindowOfTheServerThemeOrElseOfTheConfigTheme()
        {
            // Indexed by theme - 1, so themes 3 and 4 both give LauncherForm3; for example theme 5
            // reads windows[4], LauncherForm2.
            Type[] windows = { typeof(MainForm), typeof(LauncherForm4), typeof(LauncherForm3), typeof(LauncherForm3), typeof(LauncherForm2), typeof(LauncherForm) };
            for (int theme = 1; theme <= 6; theme++)
            {
                Site.Shared.WriteStatus(s => s["Theme"] = theme);
                using (Form window = AppLifecycle.CreateStartWindow())
                {
                    Assert.IsType(windows[theme - 1], window);
                }
            }
            // After the website address is moved away from the site and the config theme is set to
            // 2, the expected LauncherForm4 is windows[1], the same window the server's theme 2
            // opens.
            WindowInfoProvider.Current.WebsiteURL = "http://127.0.0.1:9/";
            WindowInfoProvider.Current.DefaultTheme = 2;
            using (Form window = AppLifecycle.CreateStartWindow())
            {
                Assert.IsType<LauncherForm4>(window);
            }
        }

        [Theory]
        [InlineData(typeof(OptionsForm2))]
        [InlineData(typeof(OptionsForm3))]
        [InlineData(typeof(OptionsForm4))]
        public void OptionsShowTheStoredSettingsAndOkSavesThemCancelSavesNothing(Type dialogType)
        {
            // Stores known values and a language, then deletes the settings file so the Cancel
            // check at the end of the first dialog can tell that nothing was written.
            UserSettings settings = SettingsStore.Instance.Current;
            settings.Account = "tester";
            settings.Resolution = 3;
            settings.WindowMode = true;
            settings.Sound = false;
            settings.Music = true;
            settings.Volume = 4;
            SettingsStore.Instance.SetLanguage(StringTable.GetString91());
            File.Delete(SettingsStore.FilePath);

            using (Form dialog = Show(dialogType))
            {
                Assert.Equal("tester", Find<TextBox>(dialog, StringTable.GetString236()).Text);
                Assert.Equal(3, Find<ComboBox>(dialog, StringTable.GetString241()).SelectedValue);
                Assert.True(Find<CheckBox>(dialog, StringTable.GetString193()).Checked);
                Assert.False(Find<CheckBox>(dialog, StringTable.GetString247()).Checked);
                Assert.True(Find<CheckBox>(dialog, StringTable.GetString248()).Checked);
                Assert.Equal(4, Find<TrackBar>(dialog, StringTable.GetString196()).Value);
                // After the stored language is set at the start, this radio button is expected to
                // be the one that is checked.
                Assert.True(Find<RadioButton>(dialog, StringTable.GetString283()).Checked);

                Find<TextBox>(dialog, StringTable.GetString236()).Text = "  changed ";
                // Choosing this radio button immediately relabels the OK button in the
                // GetString144 language; the saved Language after OK below confirms that this
                // button selects that language.
                Find<RadioButton>(dialog, StringTable.GetString282()).Checked = true;
                Assert.Equal(OptionCatalog.Languages[StringTable.GetString144()][StringTable.GetString124()], Find<Button>(dialog, StringTable.GetString245()).Text);
                // Cancel after edits must leave the settings file absent.
                Find<Button>(dialog, StringTable.GetString246()).PerformClick();
                Assert.False(File.Exists(SettingsStore.FilePath));
            }

            using (Form dialog = Show(dialogType))
            {
                Find<TextBox>(dialog, StringTable.GetString236()).Text = "  changed ";
                Find<ComboBox>(dialog, StringTable.GetString241()).SelectedValue = 5;
                Find<CheckBox>(dialog, StringTable.GetString193()).Checked = false;
                Find<CheckBox>(dialog, StringTable.GetString247()).Checked = true;
                Find<CheckBox>(dialog, StringTable.GetString248()).Checked = false;
                Find<TrackBar>(dialog, StringTable.GetString196()).Value = 7;
                Find<RadioButton>(dialog, StringTable.GetString282()).Checked = true;
                // OK saves the edits: the account "  changed " is expected back trimmed as
                // "changed", and the three check boxes map in order to WindowMode, Sound and
                // Music.
                Find<Button>(dialog, StringTable.GetString245()).PerformClick();
            }
            JObject saved = JObject.Parse(File.ReadAllText(SettingsStore.FilePath));
            Assert.Equal("changed", (string)saved["Account"]);
            Assert.Equal(5, (int)saved["Resolution"]);
            Assert.False((bool)saved["WindowMode"]);
            Assert.True((bool)saved["Sound"]);
            Assert.False((bool)saved["Music"]);
            Assert.Equal(7, (int)saved["Volume"]);
            Assert.Equal(StringTable.GetString144(), (string)saved["Language"]);

            // A closed dialog is not kept alive by the settings store.
            WeakReference closed = ShowAndDispose(dialogType);
            // Three rounds of message pumping, collection and finalizers let queued messages and
            // finalizers drop their references. IsAlive stays true if anything still reachable,
            // such as the settings store, holds the closed dialog.
            for (int i = 0; i < 3; i++)
            {
                Application.DoEvents();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            Assert.False(closed.IsAlive);
        }

        [Fact]
        public void SavedLanguageRelabelsTheOpenWindowItsRetryItemAndTheRetryButton()
        {
            // The language is switched while the main window and an options dialog are open. Both
            // must relabel at once: the update and options buttons, item 0 of the update button's
            // menu, and the dialog's button that shares that item's label.
            SettingsStore.Instance.SetLanguage(StringTable.GetString88());
            using (var window = (MainForm)Show(typeof(MainForm)))
            using (Form dialog = Show(typeof(OptionsForm4)))
            {
                SettingsStore.Instance.SetLanguage(StringTable.GetString91());
                Dictionary<string, string> english = OptionCatalog.Languages[StringTable.GetString91()];
                Assert.Equal(english[StringTable.GetString92()], window.UpdateButton.Text);
                Assert.Equal(english[StringTable.GetString96()], window.OptionsButton.Text);
                Assert.Equal(english[StringTable.GetString140()], window.UpdateButton.ContextMenuStrip.Items[0].Text);
                Assert.Equal(english[StringTable.GetString140()], Find<Button>(dialog, StringTable.GetString272()).Text);
            }
        }

        [Fact]
        public async Task StatusLineShowsMaintenanceNoticeOnlineOfflineOrUnknown()
        {
            var cases = new (Action<JObject> status, string text, Color color)[]
            {
                (s => s["Maintenance"] = true, "Scheduled maintenance", Color.FromArgb(240, 120, 120)),
                (s => { s["Notice"] = "Patch tonight"; s["NoticeType"] = "Yellow"; }, "Patch tonight", Color.FromArgb(240, 200, 90)),
                (s => s["Event"]["TimeLeft"] = 5430, StringTable.GetString344() + "42" + StringTable.GetString345() + StringTable.GetString347() + "Lantern Festival" + StringTable.GetString348() + StringTable.GetString261() + "1" + StringTable.GetString31() + "30" + StringTable.GetString32(), Color.FromArgb(120, 220, 120)),
                (s => s["ServerUp"] = false, StringTable.GetString349(), Color.FromArgb(240, 120, 120)),
                (s => s["ServerUpKnown"] = false, StringTable.GetString350(), Color.FromArgb(170, 170, 170)),
            };
            foreach (var (status, text, color) in cases)
            {
                Site.Shared.WriteStatus(status);
                var label = new Label();
                await ServerStatus.RefreshStatusAsync(label);
                Assert.Equal(text, label.Text);
                // Colours are compared with ToArgb because Color equality also compares how the
                // colour was made, for example by name, not only its ARGB value.
                Assert.Equal(color.ToArgb(), label.ForeColor.ToArgb());
            }
        }

        [Fact]
        public async Task PlayFromAnEmptyFolderDownloadsEveryFileAndStartsTheGame()
        {
            Site.Shared.ClearLauncherFolder();
            var reports = new List<DownloadProgress>();
            var button = new Button();
            // The progress callback can run on a thread other than the test's, so the report list
            // is locked on write and on read.
            await UpdateRunner.RunUpdateAsync(button, new Label(), p => { lock (reports) reports.Add(p); });

            foreach (string path in Site.Shared.GameFiles())
            {
                Assert.Equal(HashHelper.ComputeSha256(Site.Shared.CurrentFile(path)), HashHelper.ComputeSha256(PathHelper.ResolveAppPath(path)));
            }
            string started = Path.Combine(Folder, "Game", "game-started.txt");
            // Waits up to 100 × 100 ms = 10 s for the started game to write its marker file.
            for (int i = 0; i < 100 && !File.Exists(started); i++)
            {
                await Task.Delay(100);
            }
            Assert.EndsWith(StringTable.GetString338(), File.ReadAllText(started).Trim());
            lock (reports)
            {
                Assert.Contains(reports, p => p.StatusKey == StringTable.GetString138());
                // At least one report must show a non-zero total fully downloaded, which is the
                // final state of a whole run.
                Assert.Contains(reports, p => p.TotalBytes > 0 && p.TotalBytesDownloaded == p.TotalBytes);
            }
        }

        [Fact]
        public async Task RepairFetchesADamagedFileAgainWithoutStartingTheGame()
        {
            Site.Shared.ClearLauncherFolder();
            // Every current file is copied into place first, so the repair has exactly one file to
            // fetch.
            foreach (string path in Site.Shared.GameFiles())
            {
                Directory.CreateDirectory(Path.GetDirectoryName(PathHelper.ResolveAppPath(path)));
                File.Copy(Site.Shared.CurrentFile(path), PathHelper.ResolveAppPath(path));
            }
            string damaged = PathHelper.ResolveAppPath("Data/maps/map1.txt");
            byte[] bytes = File.ReadAllBytes(damaged);
            // Flipping all bits of byte 10 keeps the size but changes the hash, so the file is
            // found only by hashing. It needs map1.txt to be at least 11 bytes long.
            bytes[10] ^= 0xff;
            File.WriteAllBytes(damaged, bytes);
            // Drains the log so that only requests made by the repair are searched below.
            Site.Shared.TakeLog();

            await ContextMenuHelper.RunWithProgressAsync(new Button(), p => { });

            Assert.Equal(HashHelper.ComputeSha256(Site.Shared.CurrentFile("Data/maps/map1.txt")), HashHelper.ComputeSha256(damaged));
            string fetched = "GET /updates/files/Data/maps/map1.txt -> 200";
            Assert.Contains(fetched, Site.Shared.TakeLog(fetched));
            // Gives a wrongly started game 500 ms to write its marker before checking that it is
            // absent.
            await Task.Delay(500);
            Assert.False(File.Exists(Path.Combine(Folder, "Game", "game-started.txt")));
        }

        [Theory]
        [InlineData(typeof(LauncherForm))]
        [InlineData(typeof(LauncherForm3))]
        [InlineData(typeof(LauncherForm4))]
        public void NewsAreaShowsThePanelWithItsRestartButtonWhereNoWebView2RuntimeExists(Type windowType)
        {
            using (Form window = Show(windowType))
            {
                // Single() also checks that each window has exactly one news view and one such
                // message label.
                WebView2 news = Descendants(window).OfType<WebView2>().Single();
                Label message = Descendants(window).OfType<Label>().Single(l => l.Text == StringTable.GetString270());
                Assert.False(news.Visible);
                Assert.True(message.Visible);
                // The message sits in a panel that is a sibling of the hidden news view and covers
                // the same bounds, together with a visible restart button.
                Assert.Same(news.Parent, message.Parent.Parent);
                Assert.Equal(news.Bounds, message.Parent.Bounds);
                Assert.Contains(message.Parent.Controls.OfType<Button>(), b => b.Text == StringTable.GetString271() && b.Visible);
            }
        }

        [Fact]
        public void ProgressShowsTheStatusInTheSavedLanguageAndFullBarsAtTheEndOfARun()
        {
            SettingsStore.Instance.SetLanguage(StringTable.GetString91());
            SynchronizationContext before = SynchronizationContext.Current;
            // Awaited continuations and progress reports from the windows' jobs must run on this
            // thread when Pump handles messages. The previous context is restored in finally so
            // that later tests on this thread are not affected.
            SynchronizationContext.SetSynchronizationContext(new MessageLoopContext());
            try
            {
                using (var window = (LauncherForm)Show(typeof(LauncherForm)))
                using (var main = (MainForm)Show(typeof(MainForm)))
                {
                    Repair(Find<Button>(window, StringTable.GetString224()));
                    Assert.Equal(OptionCatalog.Languages[StringTable.GetString91()][StringTable.GetString142()], Find<Label>(window, StringTable.GetString221()).Text);
                    // Both bars are expected 670 wide and both percentage labels show 100
                    // formatted through GetString208.
                    Assert.Equal(new[] { 670, 670 }, new[] { StringTable.GetString223(), StringTable.GetString220() }.Select(bar => Find<PictureBox>(window, bar).Width));
                    Assert.All(new[] { StringTable.GetString219(), StringTable.GetString217() }, percent => Assert.Equal(string.Format(StringTable.GetString208(), 100), Find<Label>(window, percent).Text));

                    Repair(main.UpdateButton);
                    Assert.Equal(100, Find<SegmentedProgressBar>(main, StringTable.GetString220()).Value);
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(before);
            }
        }

        [Theory]
        [InlineData(typeof(MainForm), "ExitButton")]
        [InlineData(typeof(LauncherForm4), "ExitButton")]
        [InlineData(typeof(LauncherForm3), "ExitButton")]
        [InlineData(typeof(LauncherForm2), "ExitButton")]
        [InlineData(typeof(LauncherForm), "closePictureBox")]
        public void ExitClosesTheWindow(Type windowType, string exitField)
        {
            using (Form window = Show(windowType))
            {
                var exit = (Control)windowType.GetField(exitField, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window);
                // OnClick is protected, and the exit control on LauncherForm may not be a Button
                // with PerformClick. Calling it through reflection raises Click on any control
                // type.
                typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(exit, new object[] { EventArgs.Empty });
                Assert.False(window.Visible);
            }
        }

        /// <summary>
        /// Clears the launcher's folder, runs the repair from the play button's menu item as the
        /// window attached it, and pumps the window's messages until every game file has come.
        /// </summary>
        private static void Repair(Control play)
        {
            Pump(() => play.ContextMenuStrip != null);
            Site.Shared.ClearLauncherFolder();
            play.ContextMenuStrip.Items[0].PerformClick();
            Pump(() => play.Enabled);
            Site.Shared.TakeLog(Site.Shared.GameFiles().Select(path => "GET /updates/files/" + path + " -> 200").ToArray());
        }

        /// <summary>
        /// Tries up to 500 × 20 ms, about 10 s, and returns silently on timeout, so a hang shows up
        /// as a failed assertion afterwards.
        /// </summary>
        private static void Pump(Func<bool> done)
        {
            for (int i = 0; i < 500 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// Hands awaited continuations and progress reports to this thread's message queue, as the
        /// program's message loop does (Mono's own context posts to the thread that first used it).
        /// </summary>
        private sealed class MessageLoopContext : SynchronizationContext
        {
            private readonly Control invoker = new Control();

            public MessageLoopContext()
            {
                this.invoker.CreateControl();
            }

            public override void Post(SendOrPostCallback callback, object state)
            {
                this.invoker.BeginInvoke(callback, state);
            }
        }

        /// <summary>
        /// Depth first, each control before its children, walking the whole tree lazily.
        /// </summary>
        private static IEnumerable<Control> Descendants(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));
        }

        /// <summary>
        /// DoEvents lets Load, Shown and other messages queued by Show run before the test reads
        /// the form.
        /// </summary>
        internal static Form Show(Type type)
        {
            var form = (Form)Activator.CreateInstance(type);
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// Kept out of the caller so the form's only strong reference lives and ends in this frame,
        /// before the caller's collection loop runs.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static WeakReference ShowAndDispose(Type type)
        {
            using (Form form = Show(type))
            {
                return new WeakReference(form);
            }
        }

        /// <summary>
        /// Searches all descendants by control Name; Single throws when the name matches no control
        /// or more than one.
        /// </summary>
        internal static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }
    }
}
