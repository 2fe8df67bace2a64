using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Launcher;
using App.Resources;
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
        private static readonly string Folder = AppDomain.CurrentDomain.BaseDirectory;

        public JobTests()
        {
            Site.Shared.WriteStatus();
            WindowInfoProvider.Current = Site.Config();
        }

        [Fact]
        public void StartOpensTheWindowOfTheServerThemeOrElseOfTheConfigTheme()
        {
            Type[] windows = { typeof(MainForm), typeof(LauncherForm4), typeof(LauncherForm3), typeof(LauncherForm3), typeof(LauncherForm2), typeof(LauncherForm) };
            for (int theme = 1; theme <= 6; theme++)
            {
                Site.Shared.WriteStatus(s => s["Theme"] = theme);
                using (Form window = AppLifecycle.CreateStartWindow())
                {
                    Assert.IsType(windows[theme - 1], window);
                }
            }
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
                Assert.True(Find<RadioButton>(dialog, StringTable.GetString283()).Checked);

                Find<TextBox>(dialog, StringTable.GetString236()).Text = "  changed ";
                Find<RadioButton>(dialog, StringTable.GetString282()).Checked = true;
                Assert.Equal(OptionCatalog.Languages[StringTable.GetString144()][StringTable.GetString124()], Find<Button>(dialog, StringTable.GetString245()).Text);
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
        }

        [Fact]
        public void SavedLanguageRelabelsTheOpenWindowItsRetryItemAndTheRetryButton()
        {
            SettingsStore.Instance.SetLanguage(StringTable.GetString88());
            using (var window = (MainForm)Show(typeof(MainForm)))
            using (Form dialog = Show(typeof(OptionsForm4)))
            {
                SettingsStore.Instance.SetLanguage(StringTable.GetString91());
                Dictionary<string, string> english = OptionCatalog.Languages[StringTable.GetString91()];
                Assert.Equal(english[StringTable.GetString92()], window.Button1.Text);
                Assert.Equal(english[StringTable.GetString96()], window.Button2.Text);
                Assert.Equal(english[StringTable.GetString140()], window.Button1.ContextMenuStrip.Items[0].Text);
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
                Assert.Equal(color.ToArgb(), label.ForeColor.ToArgb());
            }
        }

        [Fact]
        public async Task PlayFromAnEmptyFolderDownloadsEveryFileAndStartsTheGame()
        {
            Site.Shared.ClearLauncherFolder();
            var reports = new List<DownloadProgress>();
            var button = new Button();
            await UpdateRunner.RunUpdateAsync(button, new Label(), p => { lock (reports) reports.Add(p); });

            foreach (string path in Site.Shared.GameFiles())
            {
                Assert.Equal(HashHelper.gq(Site.Shared.CurrentFile(path)), HashHelper.gq(PathHelper.ResolveAppPath(path)));
            }
            string started = Path.Combine(Folder, "Game", "game-started.txt");
            for (int i = 0; i < 100 && !File.Exists(started); i++)
            {
                await Task.Delay(100);
            }
            Assert.EndsWith(StringTable.GetString338(), File.ReadAllText(started).Trim());
            lock (reports)
            {
                Assert.Contains(reports, p => p.StatusKey == StringTable.GetString138());
                Assert.Contains(reports, p => p.TotalBytes > 0 && p.TotalBytesDownloaded == p.TotalBytes);
            }
        }

        [Fact]
        public async Task RepairFetchesADamagedFileAgainWithoutStartingTheGame()
        {
            Site.Shared.ClearLauncherFolder();
            foreach (string path in Site.Shared.GameFiles())
            {
                Directory.CreateDirectory(Path.GetDirectoryName(PathHelper.ResolveAppPath(path)));
                File.Copy(Site.Shared.CurrentFile(path), PathHelper.ResolveAppPath(path));
            }
            string damaged = PathHelper.ResolveAppPath("Data/maps/map1.txt");
            byte[] bytes = File.ReadAllBytes(damaged);
            bytes[10] ^= 0xff;
            File.WriteAllBytes(damaged, bytes);
            Site.Shared.TakeLog();

            await ContextMenuHelper.RunWithProgressAsync(new Button(), p => { });

            Assert.Equal(HashHelper.gq(Site.Shared.CurrentFile("Data/maps/map1.txt")), HashHelper.gq(damaged));
            Assert.Contains("GET /updates/files/Data/maps/map1.txt -> 200", Site.Shared.TakeLog("map1.txt"));
            await Task.Delay(500);
            Assert.False(File.Exists(Path.Combine(Folder, "Game", "game-started.txt")));
        }

        internal static Form Show(Type type)
        {
            var form = (Form)Activator.CreateInstance(type);
            form.Show();
            Application.DoEvents();
            return form;
        }

        internal static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }
    }
}
