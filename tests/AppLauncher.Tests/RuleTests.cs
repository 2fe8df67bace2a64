using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows.Forms;
using App.Launcher;
using App.Resources;
using Launcher;
using Support;
using Xunit;

namespace AppLauncher.Tests
{
    /// <summary>
    /// The rules, branches and error paths the jobs rest on, grouped by the part that holds them.
    /// </summary>
    public class RuleTests
    {
        /// <summary>
        /// Discards every report; used where the launcher's methods require a progress sink.
        /// </summary>
        private static readonly Progress<DownloadProgress> NoProgress = new Progress<DownloadProgress>(p => { });

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. Earlier tests
        /// change the status file and WindowInfoProvider.Current (key, file name, website URL), and
        /// this undoes both. TakeLog with no awaited lines returns at once and drops whatever
        /// earlier tests logged.
        /// </summary>
        public RuleTests()
        {
            Site.Shared.WriteStatus();
            WindowInfoProvider.Current = Site.Config();
            Site.Shared.ClearLauncherFolder();
            Site.Shared.TakeLog();
        }

        private static string FilesUrl
        {
            // Base address the downloader combines entry paths with; the request lines the tests
            // await show which paths the server saw.
            get { return WindowInfoProvider.Current.UpdatesURL + StringTable.GetString336(); }
        }

        [Fact]
        public void DownloaderRefusesPathsThatLeaveTheBaseAddressOrHost()
        {
            // A leading backslash is dropped and backslashes become slashes, so "\Data\a.txt" maps
            // to baseUrl + "Data/a.txt".
            string baseUrl = "http://127.0.0.1:8481/updates/files/";
            Assert.Equal(baseUrl + "Data/a.txt", Call<string>(typeof(FileDownloader), "CombineRemoteUrl", baseUrl, "\\Data\\a.txt"));
            // A parent-relative path, another host and the same host on another port (9) must each
            // throw IOException.
            foreach (string path in new[] { "../filelist.json", "http://other.example/updates/files/a.txt", "http://127.0.0.1:9/updates/files/a.txt" })
            {
                Assert.Throws<IOException>(() => Call<string>(typeof(FileDownloader), "CombineRemoteUrl", baseUrl, path));
            }
        }

        [Fact]
        public void DownloaderWritesSpeedAndTimeInTheirUnitsOrThePlaceholder()
        {
            // FormatBytes: zero gives the placeholder, 512 stays in bytes, 1536 = 1.5 × 1024 uses
            // the next unit and 1572864 = 1.5 × 1024² the one after, each with its own number
            // format.
            Assert.Equal(Messages.qj(), Call<string>(typeof(FileDownloader), "FormatBytes", 0.0));
            Assert.Equal("512" + Messages.qo(), Call<string>(typeof(FileDownloader), "FormatBytes", 512.0));
            Assert.Equal(1.5.ToString(Messages.qm()) + Messages.qn(), Call<string>(typeof(FileDownloader), "FormatBytes", 1536.0));
            Assert.Equal(1.5.ToString(Messages.qk()) + Messages.ql(), Call<string>(typeof(FileDownloader), "FormatBytes", 1572864.0));
            // FormatTime: a negative time gives the placeholder, 0.2 s shows as 1, 125 = 2 × 60 +
            // 5, and 3725 = 3600 + 2 × 60 + 5 shows only its two largest parts.
            Assert.Equal(Messages.qj(), Call<string>(typeof(FileDownloader), "FormatTime", -1.0));
            Assert.Equal("1" + Messages.qs(), Call<string>(typeof(FileDownloader), "FormatTime", 0.2));
            Assert.Equal("2" + Messages.qr() + "5" + Messages.qs(), Call<string>(typeof(FileDownloader), "FormatTime", 125.0));
            Assert.Equal("1" + Messages.qp() + "2" + Messages.qq(), Call<string>(typeof(FileDownloader), "FormatTime", 3725.0));
        }

        [Fact]
        public async Task DownloaderResumesAPartialFileAndPatchesAnEarlierVersion()
        {
            string items = PathHelper.ResolveAppPath("Data/items.txt");
            string map = PathHelper.ResolveAppPath("Data/maps/map1.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(map));
            // items.txt starts as version 1, so the manifest can offer a delta from it instead of
            // the whole file.
            File.Copy(Path.Combine(Site.Shared.Root, "updates", "previous", "1", "Data", "items.txt"), items, true);
            byte[] mapBytes = File.ReadAllBytes(Site.Shared.CurrentFile("Data/maps/map1.txt"));
            // The partial-download file holds map1's first 100 bytes, so the downloader should ask
            // only for bytes 100 onward.
            File.WriteAllBytes(map + Messages.yp(), new ArraySegment<byte>(mapBytes, 0, 100).ToArray());
            // Loads the file list with the configured key, as the real update path does.
            UpdateManifest manifest = await new ManifestLoader().LoadAsync(WindowInfoProvider.Current.UpdatesURL + WindowInfoProvider.Current.UpdateFilename, WindowInfoProvider.Current.CustomerUpdateKeyXml);
            // Only the Data/ entries, so no other game file is fetched.
            List<FileEntry> entries = manifest.FileList.FindAll(e => e.Path.StartsWith("Data/"));

            await new FileDownloader().DownloadFilesAsync(entries, FilesUrl, 0, NoProgress);

            Assert.Equal(HashHelper.ComputeSha256(Site.Shared.CurrentFile("Data/items.txt")), HashHelper.ComputeSha256(items));
            Assert.Equal(HashHelper.ComputeSha256(Site.Shared.CurrentFile("Data/maps/map1.txt")), HashHelper.ComputeSha256(map));
            string resumed = "GET /updates/files/Data/maps/map1.txt Range=bytes=100- -> 206";
            // TakeLog waits until both lines are logged, since the server writes each line after
            // its answer.
            string log = Site.Shared.TakeLog(resumed, ".delta -> 200");
            Assert.Contains(resumed, log);
            Assert.Contains(".delta -> 200", log);
            // The trailing space matches a request for exactly items.txt and no longer path that
            // begins with it, so items.txt must come only from its delta.
            Assert.DoesNotContain("GET /updates/files/Data/items.txt ", log);
        }

        [Fact]
        public async Task DownloaderStartsAgainWhenARangedRequestGetsTheWholeFile()
        {
            byte[] content = System.Text.Encoding.ASCII.GetBytes(new string('x', 300));
            // A second server that ignores Range and answers the first request with all 300 bytes
            // and status 200.
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:8482/");
            listener.Start();
            Task serve = Task.Run(async () =>
            {
                HttpListenerContext context = await listener.GetContextAsync();
                context.Response.ContentLength64 = content.Length;
                context.Response.OutputStream.Write(content, 0, content.Length);
                context.Response.Close();
            });
            string local = PathHelper.ResolveAppPath("readme.txt");
            // This partial file makes the downloader send a ranged request. The answer is 200, so
            // it must start the file again; appending would leave "garbage" in front of the 300
            // bytes.
            File.WriteAllText(local + Messages.yp(), "garbage");
            var entry = new FileEntry { Path = "readme.txt", Size = content.Length, Hash = Hex(SHA256.Create().ComputeHash(content)) };

            await new FileDownloader().DownloadFilesAsync(new List<FileEntry> { entry }, "http://127.0.0.1:8482/", content.Length, NoProgress);
            // Awaiting the handler before Stop makes sure the answer was fully written.
            await serve;
            listener.Stop();

            Assert.Equal(content, File.ReadAllBytes(local));
        }

        [Fact]
        public async Task DownloaderRetriesAHashMismatchThenFailsAndRemovesThePartialFile()
        {
            var entry = new FileEntry { Path = "readme.txt", Size = new FileInfo(Site.Shared.CurrentFile("readme.txt")).Length, Hash = new string('0', 64) };

            // After its retries the downloader must throw IOException.
            await Assert.ThrowsAsync<IOException>(() => new FileDownloader().DownloadFilesAsync(new List<FileEntry> { entry }, FilesUrl, entry.Size, NoProgress));

            // Neither the partial nor the final file may remain after the failure.
            Assert.False(File.Exists(PathHelper.ResolveAppPath("readme.txt") + Messages.yp()));
            Assert.False(File.Exists(PathHelper.ResolveAppPath("readme.txt")));
            string fetched = "GET /updates/files/readme.txt -> 200";
            // TakeLog waits for three fetches, and Count requires exactly three, so a fourth
            // attempt also fails the test.
            Assert.Equal(3, Site.Count(Site.Shared.TakeLog(fetched, fetched, fetched), fetched));
        }

        [Fact]
        public async Task DownloaderFallsBackToTheFullFileWhenADeltaGivesAnotherResult()
        {
            string map = PathHelper.ResolveAppPath("Data/maps/map1.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(map));
            // The delta's FromHash is taken from this file, so the downloader picks that delta.
            File.WriteAllText(map, "an earlier version");
            var entry = new FileEntry
            {
                Path = "Data/maps/map1.txt",
                Size = new FileInfo(Site.Shared.CurrentFile("Data/maps/map1.txt")).Length,
                Hash = HashHelper.ComputeSha256(Site.Shared.CurrentFile("Data/maps/map1.txt")),
                Deltas = new List<FileDelta> { new FileDelta { FromHash = HashHelper.ComputeSha256(map), Path = "readme.txt" } },
            };

            await new FileDownloader().DownloadFilesAsync(new List<FileEntry> { entry }, FilesUrl, entry.Size, NoProgress);

            Assert.Equal(entry.Hash, HashHelper.ComputeSha256(map));
            string[] fetched = { "GET /updates/files/readme.txt -> 200", "GET /updates/files/Data/maps/map1.txt -> 200" };
            string log = Site.Shared.TakeLog(fetched);
            Assert.All(fetched, line => Assert.Contains(line, log));
        }

        [Fact]
        public async Task FileListWithABadOrMissingSignatureIsRefusedBeforeAnyFileIsFetched()
        {
            // A fresh 2048-bit key cannot verify the file list's signature, so
            // InvalidDataException is expected.
            WindowInfoProvider.Current.CustomerUpdateKeyXml = new RSACryptoServiceProvider(2048).ToXmlString(false);
            await Assert.ThrowsAsync<InvalidDataException>(() => new UpdateManager().ApplyUpdatesAsync(NoProgress));

            WindowInfoProvider.Current = Site.Config();
            // With the right key restored, a file name outside the updates folder must end in
            // HttpRequestException.
            WindowInfoProvider.Current.UpdateFilename = "../news/index.html";
            await Assert.ThrowsAsync<HttpRequestException>(() => new UpdateManager().ApplyUpdatesAsync(NoProgress));

            // Both refusals must come before any game file is requested or written.
            Assert.DoesNotContain("/updates/files/", Site.Shared.TakeLog());
            Assert.False(File.Exists(PathHelper.ResolveAppPath("readme.txt")));
        }

        [Fact]
        public async Task FileCheckComparesSizesForPlayAndAlsoHashesForRepair()
        {
            string readme = PathHelper.ResolveAppPath("readme.txt");
            byte[] bytes = File.ReadAllBytes(Site.Shared.CurrentFile("readme.txt"));
            // Flipping all bits of the first byte keeps the size but changes the hash.
            bytes[0] ^= 0xff;
            File.WriteAllBytes(readme, bytes);
            var entries = new List<FileEntry>
            {
                new FileEntry { Path = "readme.txt", Size = bytes.Length, Hash = HashHelper.ComputeSha256(Site.Shared.CurrentFile("readme.txt")) },
                new FileEntry { Path = "Data/missing.txt", Size = 1, Hash = new string('0', 64) },
            };

            // With true only sizes are compared, so only the missing file is listed; with false
            // hashes are compared too and readme.txt is added, in the entries' order.
            List<FileEntry> quick = await new FileChecker().FindOutdatedAsync(entries, NoProgress, true);
            List<FileEntry> full = await new FileChecker().FindOutdatedAsync(entries, NoProgress, false);

            Assert.Equal(new[] { "Data/missing.txt" }, quick.ConvertAll(e => e.Path));
            Assert.Equal(new[] { "readme.txt", "Data/missing.txt" }, full.ConvertAll(e => e.Path));
        }

        [Fact]
        public void ThemeFallsBackToSixAndOnlyAValidServerThemeOverridesTheLocalOne()
        {
            // 6 is used when both are null, when DefaultTheme is 0, and when local 7 meets server
            // 0. A server 7 leaves local 3 in place, while a server 5 replaces it.
            Assert.Equal(6, ThemeHelper.ResolveTheme(null, null));
            Assert.Equal(6, ThemeHelper.ResolveTheme(new WindowInfo { DefaultTheme = 0 }, null));
            Assert.Equal(6, ThemeHelper.ResolveTheme(new WindowInfo { DefaultTheme = 7 }, new ServerInfo { Theme = 0 }));
            Assert.Equal(3, ThemeHelper.ResolveTheme(new WindowInfo { DefaultTheme = 3 }, new ServerInfo { Theme = 7 }));
            Assert.Equal(5, ThemeHelper.ResolveTheme(new WindowInfo { DefaultTheme = 3 }, new ServerInfo { Theme = 5 }));
        }

        [Fact]
        public async Task StatusPutsMaintenanceBeforeNoticeAndNoticeBeforeTheServerState()
        {
            // Starting white makes any change of colour visible.
            var label = new Label { Text = "before", ForeColor = Color.White };
            // Maintenance comes before the notice: the label shows its string table entry and not
            // "notice", even with a blank title.
            Site.Shared.WriteStatus(s => { s["Maintenance"] = true; s["MaintenanceTitle"] = " "; s["Notice"] = "notice"; });
            await ServerStatus.RefreshStatusAsync(label);
            Assert.Equal(StringTable.GetString340(), label.Text);

            // A notice comes before the server state; type "GREEN" gives the colour (120, 220,
            // 120).
            Site.Shared.WriteStatus(s => { s["Notice"] = "notice"; s["NoticeType"] = "GREEN"; s["ServerUp"] = false; });
            await ServerStatus.RefreshStatusAsync(label);
            Assert.Equal("notice", label.Text);
            Assert.Equal(Color.FromArgb(120, 220, 120).ToArgb(), label.ForeColor.ToArgb());

            // Type "blue" and a missing type both leave the colour as it was.
            foreach (string type in new[] { "blue", null })
            {
                label.ForeColor = Color.White;
                Site.Shared.WriteStatus(s => { s["Notice"] = "notice"; s["NoticeType"] = type; });
                await ServerStatus.RefreshStatusAsync(label);
                Assert.Equal(Color.White.ToArgb(), label.ForeColor.ToArgb());
            }

            // The online count of 1 sits between two string table entries.
            Site.Shared.WriteStatus(s => s["Online"] = 1);
            await ServerStatus.RefreshStatusAsync(label);
            Assert.StartsWith(StringTable.GetString344() + "1" + StringTable.GetString346(), label.Text);

            // Nothing listens on port 9, yet after the refresh the label still begins with the
            // online count.
            WindowInfoProvider.Current.WebsiteURL = "http://127.0.0.1:9/";
            await ServerStatus.RefreshStatusAsync(label);
            Assert.StartsWith(StringTable.GetString344() + "1", label.Text);
        }

        [Fact]
        public void StatusShowsTheTwoLargestUnitsOfTheEventsTimeLeft()
        {
            // 0 and 59 each give their own fixed text. 150 = 2 × 60 + 30 shows only the 2. 3660 =
            // 3600 + 60 and 90061 = 86400 + 3600 + 60 + 1 show their two largest counts of 1.
            Assert.Equal(StringTable.GetString260(), Call<string>(typeof(ServerStatus), "FormatTimeLeft", 0L));
            Assert.Equal(StringTable.GetString264(), Call<string>(typeof(ServerStatus), "FormatTimeLeft", 59L));
            Assert.Equal(StringTable.GetString261() + "2" + StringTable.GetString32(), Call<string>(typeof(ServerStatus), "FormatTimeLeft", 150L));
            Assert.Equal(StringTable.GetString261() + "1" + StringTable.GetString31() + "1" + StringTable.GetString32(), Call<string>(typeof(ServerStatus), "FormatTimeLeft", 3660L));
            Assert.Equal(StringTable.GetString261() + "1" + StringTable.GetString262() + "1" + StringTable.GetString263(), Call<string>(typeof(ServerStatus), "FormatTimeLeft", 90061L));
        }

        [Fact]
        public void TranslateGivesTheKeyForAnUnknownKeyTheDefaultForNoLanguageAndFormatsArguments()
        {
            // An unknown key comes back as itself, a null language gives the default text, and
            // extra arguments go through string.Format.
            Assert.Equal("no.such.key", LanguageSwitcher.Translate("no.such.key", StringTable.GetString91()));
            Assert.Equal(StringTable.GetString166(), LanguageSwitcher.Translate(StringTable.GetString92(), null));
            Assert.Equal(string.Format(OptionCatalog.Languages[StringTable.GetString91()][StringTable.GetString134()], 3), LanguageSwitcher.Translate(StringTable.GetString134(), StringTable.GetString91(), 3));
        }

        [Fact]
        public void LicensedDomainAllowsItselfAndItsSubdomainsOnly()
        {
            // Exact match and subdomains pass, whatever their case. A name that only ends with the
            // domain without a dot, or begins with it, fails.
            Assert.True(ConfigLoader.ny("example.com", "example.com"));
            Assert.True(ConfigLoader.ny("News.Example.com", "example.com"));
            Assert.False(ConfigLoader.ny("badexample.com", "example.com"));
            Assert.False(ConfigLoader.ny("example.com.evil.net", "example.com"));
        }

        private static T Call<T>(Type type, string name, params object[] args)
        {
            try
            {
                // Only non-public static methods are found, which is where the formatting helpers
                // live.
                return (T)type.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the inner exception so Assert.Throws sees its real type rather than
                // TargetInvocationException.
                throw e.InnerException;
            }
        }

        private static string Hex(byte[] hash)
        {
            // Lowercase hex with no separators.
            return BitConverter.ToString(hash).Replace("-", string.Empty).ToLowerInvariant();
        }
    }
}
