/*
 * Hosts a WebView2 that shows the configured website, keeping in-view navigation to http or https
 * hosts accepted for the licensed domain and sending other links to the default browser.
 * InitializeAsync builds the target URL and hides the view. Without a WebView2 runtime it shows a
 * fallback panel; otherwise it creates an environment with a per-user data folder, restricts the
 * settings, wires the three navigation handlers and navigates. The view stays hidden until the
 * first navigation succeeds. Setup failures leave the view hidden instead of propagating.
 */
using System;
using System.IO;
using App.Resources;

namespace App.Launcher
{
    internal sealed class WebViewHost
    {
        private readonly Microsoft.Web.WebView2.WinForms.WebView2 webView;

        /// <summary>
        /// Set by the first successful navigation; later completions never change visibility.
        /// </summary>
        private bool hasBeenShown;

        public WebViewHost(Microsoft.Web.WebView2.WinForms.WebView2 webView)
        {
            this.webView = webView;
        }

        public async System.Threading.Tasks.Task InitializeAsync()
        {
            try
            {
                WindowInfo info = WindowInfoProvider.Current;
                // With no view or no website URL nothing is shown or changed.
                if (this.webView == null || string.IsNullOrWhiteSpace(info.WebsiteURL))
                {
                    return;
                }
                System.Uri url;
                // Appends StringTable.GetString4() to the base when it is missing, then resolves
                // StringTable.GetString351() against it; a malformed base makes the Uri
                // constructor throw, which the catch below handles, while a failed TryCreate
                // simply returns.
                if (!System.Uri.TryCreate(new System.Uri(info.WebsiteURL.EndsWith(StringTable.GetString4()) ? info.WebsiteURL : (info.WebsiteURL + StringTable.GetString4())), StringTable.GetString351(), out url))
                {
                    return;
                }
                // Hidden before loading so nothing shows until OnNavigationCompleted reports
                // success.
                this.webView.Visible = false;
                if (!WebViewHost.IsWebView2Available())
                {
                    this.ShowFallbackPanel();
                    return;
                }
                string userDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), StringTable.GetString37(), StringTable.GetString352());
                // CreateDirectory does nothing when the folder already exists.
                Directory.CreateDirectory(userDataFolder);
                Microsoft.Web.WebView2.Core.CoreWebView2Environment env = await Microsoft.Web.WebView2.Core.CoreWebView2Environment.CreateAsync(null, userDataFolder, null);
                await this.webView.EnsureCoreWebView2Async(env);
                Microsoft.Web.WebView2.Core.CoreWebView2 core = this.webView.CoreWebView2;
                if (core == null)
                {
                    return;
                }
                core.Settings.AreDevToolsEnabled = false;
                core.Settings.AreDefaultContextMenusEnabled = false;
                core.Settings.IsZoomControlEnabled = false;
                core.Settings.IsStatusBarEnabled = false;
                // Handlers are attached before Navigate so the first navigation is also filtered.
                core.NavigationStarting += this.OnNavigationStarting;
                core.NewWindowRequested += this.OnNewWindowRequested;
                core.NavigationCompleted += this.OnNavigationCompleted;
                core.Navigate(url.ToString());
            }
            catch
            {
                // The nested try keeps a failure to hide an unusable view from escaping.
                try
                {
                    if (this.webView != null)
                    {
                        this.webView.Visible = false;
                    }
                }
                catch
                {
                }
            }
        }

        private void OnNavigationStarting(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs e)
        {
            System.Uri uri;
            // Relative or unparsable addresses fail TryCreate and are cancelled like disallowed
            // hosts.
            if (System.Uri.TryCreate(e.Uri, System.UriKind.Absolute, out uri) && WebViewHost.IsAllowedUri(uri))
            {
                return;
            }
            e.Cancel = true;
            // OpenExternal drops anything that is not an absolute http or https address, so a
            // cancelled navigation may open nothing.
            WebViewHost.OpenExternal(e.Uri);
        }

        private void OnNewWindowRequested(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NewWindowRequestedEventArgs e)
        {
            // Marking the request handled stops WebView2 from opening its own popup window; the
            // address goes to the default browser instead.
            e.Handled = true;
            WebViewHost.OpenExternal(e.Uri);
        }

        private void OnNavigationCompleted(object sender, Microsoft.Web.WebView2.Core.CoreWebView2NavigationCompletedEventArgs e)
        {
            // A failed navigation leaves the view hidden, but a later successful one still reveals
            // it.
            if (this.hasBeenShown || !e.IsSuccess)
            {
                return;
            }
            this.hasBeenShown = true;
            this.webView.Visible = true;
        }

        private static bool IsAllowedUri(System.Uri uri)
        {
            if (uri.Scheme != System.Uri.UriSchemeHttp && uri.Scheme != System.Uri.UriSchemeHttps)
            {
                return false;
            }
            // Only web schemes reach this point; the host and the licensed domain go to
            // ConfigLoader.ny, whose result alone decides.
            return ConfigLoader.ny(uri.Host, WindowInfoProvider.Current.LicensedDomain);
        }

        private static void OpenExternal(string address)
        {
            System.Uri uri;
            if (!System.Uri.TryCreate(address, System.UriKind.Absolute, out uri))
            {
                return;
            }
            if (uri.Scheme != System.Uri.UriSchemeHttp && uri.Scheme != System.Uri.UriSchemeHttps)
            {
                return;
            }
            try
            {
                // Shell execution opens the URL with the system's default handler; launch failures
                // are ignored.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo
                {
                    FileName = uri.ToString(),
                    UseShellExecute = true
                });
            }
            catch
            {
            }
        }

        public static bool IsWebView2Available()
        {
            try
            {
                // An empty version string or an exception, as when no runtime is found, counts as
                // unavailable.
                return !string.IsNullOrEmpty(Microsoft.Web.WebView2.Core.CoreWebView2Environment.GetAvailableBrowserVersionString(null));
            }
            catch
            {
                return false;
            }
        }

        private void ShowFallbackPanel()
        {
            try
            {
                if (this.webView == null)
                {
                    return;
                }
                System.Windows.Forms.Control parent = this.webView.Parent;
                if (parent == null)
                {
                    return;
                }
                this.webView.Visible = false;
                // Copying bounds, anchor and dock puts the panel where the view sat and makes it
                // resize the same way.
                System.Windows.Forms.Panel panel = new System.Windows.Forms.Panel
                {
                    Bounds = this.webView.Bounds,
                    Anchor = this.webView.Anchor,
                    Dock = this.webView.Dock,
                    BackColor = System.Drawing.Color.FromArgb(16, 22, 32)
                };
                System.Windows.Forms.Label lbl = new System.Windows.Forms.Label
                {
                    AutoSize = false,
                    BackColor = System.Drawing.Color.Transparent,
                    ForeColor = System.Drawing.Color.Gainsboro,
                    Font = new System.Drawing.Font(StringTable.GetString269(), 9.5f),
                    TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                    Text = StringTable.GetString270()
                };
                System.Windows.Forms.Button btn = new System.Windows.Forms.Button
                {
                    Text = StringTable.GetString271(),
                    ForeColor = System.Drawing.Color.Gainsboro,
                    BackColor = System.Drawing.Color.FromArgb(30, 38, 56),
                    FlatStyle = System.Windows.Forms.FlatStyle.Flat,
                    Font = new System.Drawing.Font(StringTable.GetString269(), 9f, System.Drawing.FontStyle.Bold),
                    Size = new System.Drawing.Size(170, 34),
                    Cursor = System.Windows.Forms.Cursors.Hand,
                    TabStop = false
                };
                btn.FlatAppearance.BorderColor = System.Drawing.Color.FromArgb(90, 110, 150);
                btn.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(44, 56, 82);
                btn.Click += delegate (object s, System.EventArgs e)
                {
                    WebViewHost.OnRetryClicked();
                };
                panel.Controls.Add(lbl);
                panel.Controls.Add(btn);
                btn.BringToFront();
                System.Action relayout;
                relayout = delegate
                {
                    int w = panel.ClientSize.Width;
                    int h = panel.ClientSize.Height;
                    // For a 400 by 300 panel the label sits at (18, 88) sized 364 by 78, ending at
                    // y = 166, and the 170-wide button at (115, 170); the Max calls keep the label
                    // on screen in small panels.
                    lbl.SetBounds(18, System.Math.Max(8, h / 2 - 62), System.Math.Max(40, w - 36), 78);
                    btn.SetBounds((w - btn.Width) / 2, h / 2 + 20, btn.Width, btn.Height);
                };
                relayout();
                // Re-centres the label and button whenever the panel changes size.
                panel.Resize += delegate (object s, System.EventArgs e)
                {
                    relayout();
                };
                parent.Controls.Add(panel);
                panel.BringToFront();
            }
            catch
            {
                // Any failure while building the panel still leaves the view hidden.
                try
                {
                    if (this.webView != null)
                    {
                        this.webView.Visible = false;
                    }
                }
                catch
                {
                }
            }
        }

        private static void OnRetryClicked()
        {
            // The retry does not retry in place: it restarts the app so runtime detection runs
            // again from the beginning.
            AppLifecycle.Restart(false);
        }
    }
}
