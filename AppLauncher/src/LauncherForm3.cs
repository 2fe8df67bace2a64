/*
 * A borderless WinForms launcher window: the constructor builds the controls, loads a font and
 * applies the configured window title. The Load handler styles the buttons, applies the saved
 * language and subscribes to language changes, then starts the web view host, server status
 * refresh and play-button context menu. Play and Options hand OnProgress to the update helpers,
 * which feed status text and two progress bars through it. Dragging the top panel moves the
 * window.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Net.Http;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Web.WebView2.Core;
using App.Resources;

namespace App.Launcher
{
    public class LauncherForm3 : Form
    {
        /// <summary>
        /// Created in OnFormLoad rather than the constructor, so it is null until the form loads.
        /// </summary>
        private WebViewHost webViewHost;

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        /// <summary>
        /// Win32 values that make a click count as a press on the window caption, which lets
        /// Windows drag a borderless form.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 161;
        private const int HT_CAPTION = 2;

        private System.ComponentModel.IContainer components;
        private PictureBox closePictureBox;
        private Microsoft.Web.WebView2.WinForms.WebView2 webViewControl;
        private System.Windows.Forms.Button btnPlay;
        public System.Windows.Forms.Button OptionsButton;
        private System.Windows.Forms.Panel progressPanel;
        private System.Windows.Forms.Label totalPercentLabel;
        private System.Windows.Forms.Label filePercentLabel;
        private System.Windows.Forms.PictureBox totalProgressBar;
        private System.Windows.Forms.Label statusLabel;
        private System.Windows.Forms.PictureBox fileProgressBar;
        public System.Windows.Forms.Button ExitButton;
        private System.Windows.Forms.Panel panelBar;

        public LauncherForm3()
        {
            // Must run first, because ApplyWindowInfo reads webViewControl, which only exists
            // after InitializeComponent.
            InitializeComponent();
            ApplyWindowInfo();
        }

        private void OnFormLoad(object sender, System.EventArgs e)
        {
            SetupButtonStyles();
            // Uses the font registered under the same key in ApplyWindowInfo. It replaces the
            // designer's 22pt bold font with 16pt regular.
            btnPlay.Font = FontFactory.GetFont(StringTable.GetString273(), 16f, FontStyle.Regular);
            // Falls back to the GetString88 value when no language has been saved.
            var lang = SettingsStore.Instance.Current.Language ?? StringTable.GetString88();
            LanguageSwitcher.Apply(this, lang);
            SettingsStore.Instance.AddLanguageChangedHandler(OnLanguageChanged);
            webViewHost = new WebViewHost(webViewControl);
            // Not awaited, so loading continues while the web view starts.
            webViewHost.InitializeAsync();
            ServerStatus.RefreshStatusAsync(statusLabel);
            ContextMenuHelper.AttachContextMenu(btnPlay, OnProgress);
        }

        private void OnExitClick(object sender, System.EventArgs e)
        {
            Application.Exit();
        }

        private async void OnOptionsClick(object sender, System.EventArgs e)
        {
            DialogResult result;
            // The dialog is disposed before its result is checked. A Retry result starts a run
            // through the same progress callback as Play.
            using (var form = new OptionsForm3())
            {
                result = form.ShowDialog(this);
            }
            if (result == DialogResult.Retry)
                await ContextMenuHelper.RunWithProgressAsync(btnPlay, OnProgress);
        }

        private async void OnPlayClick(object sender, EventArgs e)
        {
            await UpdateRunner.RunUpdateAsync(btnPlay, statusLabel, OnProgress);
        }
        private void ApplyWindowInfo()
        {
            FontFactory.LoadFont(StringTable.GetString273(), Resources2.Usuzi_Font);
            var info = WindowInfoProvider.Current;
            if (!string.IsNullOrWhiteSpace(info.WindowTitle))
            {
                this.Text = info.WindowTitle;
            }
            webViewControl.Visible = false; 
        }

        private void SetupButtonStyles()
        {
            ButtonStyler.Apply(
                btnPlay, Resources2.Jugar_n, Resources2.Jugar_d, Resources2.Jugar_h, Resources2.Jugar_h);
            ButtonStyler.Apply(
                OptionsButton, Resources2.Boton_n, Resources2.Boton_n, Resources2.Boton_h, Resources2.Boton_h);
            ButtonStyler.Apply(
                ExitButton, Resources2.Boton_n, Resources2.Boton_n, Resources2.Boton_h, Resources2.Boton_h);
            ButtonStyler.Apply(
                closePictureBox, Resources2.Cerrar_n, Resources2.Cerrar_n, Resources2.Cerrar_h, Resources2.Cerrar_h);
        }

        /// <summary>
        /// Shared progress callback for the Play, Options and context-menu paths.
        /// </summary>
        private void OnProgress(DownloadProgress progress)
        {
            // An empty key leaves the previous status text in place.
            if (!string.IsNullOrEmpty(progress.StatusKey))
            {
                statusLabel.Text = LanguageSwitcher.Translate(progress.StatusKey, SettingsStore.Instance.Current.Language, progress.Args);
            }

            // A zero or negative size skips the update, which avoids dividing by zero and leaves
            // the bar as it was.
            if (progress.CurrentFileSize > 0)
            {
                double ratio = (double)progress.CurrentFileDownloaded / progress.CurrentFileSize;
                // Clamped to 0..1, and 368 matches the designer width of both bars. Example: 3 of
                // 4 bytes gives a ratio of 0.75, a width of 276 and 75 percent. An over-report of
                // 5 of 4 is clamped to 368 and 100.
                ratio = Math.Max(0.0, Math.Min(1.0, ratio));

                int width = (int)(368.0 * ratio);
                int percent = (int)(100.0 * ratio);

                fileProgressBar.Width = width;
                filePercentLabel.Text = string.Format(StringTable.GetString208(), percent);
            }

            if (progress.TotalBytes > 0)
            {
                double ratio = (double)progress.TotalBytesDownloaded / progress.TotalBytes;
                ratio = Math.Max(0.0, Math.Min(1.0, ratio));

                int width = (int)(368.0 * ratio);
                int percent = (int)(100.0 * ratio);

                totalProgressBar.Width = width;
                totalPercentLabel.Text = string.Format(StringTable.GetString208(), percent);
            }
        }

        private void TitleBar_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // Releases the mouse capture so that the synthetic caption press can start the
                // system move loop.
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// TransparencyKey equals BackColor, so pixels painted exactly in that colour become
        /// see-through.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LauncherForm3));
            this.closePictureBox = new System.Windows.Forms.PictureBox();
            this.webViewControl = new Microsoft.Web.WebView2.WinForms.WebView2();
            this.btnPlay = new System.Windows.Forms.Button();
            this.OptionsButton = new System.Windows.Forms.Button();
            this.progressPanel = new System.Windows.Forms.Panel();
            this.totalPercentLabel = new System.Windows.Forms.Label();
            this.filePercentLabel = new System.Windows.Forms.Label();
            this.totalProgressBar = new System.Windows.Forms.PictureBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.fileProgressBar = new System.Windows.Forms.PictureBox();
            this.ExitButton = new System.Windows.Forms.Button();
            this.panelBar = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.closePictureBox)).BeginInit();
            this.progressPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.totalProgressBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileProgressBar)).BeginInit();
            this.panelBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // closePictureBox
            // 
            this.closePictureBox.BackColor = System.Drawing.Color.Transparent;
            this.closePictureBox.BackgroundImage = global::App.Launcher.Resources2.Cerrar_n;
            this.closePictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.closePictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.closePictureBox.Location = new System.Drawing.Point(748, 14);
            this.closePictureBox.Name = StringTable.GetString214();
            this.closePictureBox.Size = new System.Drawing.Size(22, 20);
            this.closePictureBox.TabIndex = 4;
            this.closePictureBox.TabStop = false;
            this.closePictureBox.Click += new System.EventHandler(this.OnExitClick);
            // 
            // webViewControl
            // 
            this.webViewControl.Location = new System.Drawing.Point(11, 191);
            this.webViewControl.MinimumSize = new System.Drawing.Size(20, 20);
            this.webViewControl.Name = StringTable.GetString225();
            this.webViewControl.Size = new System.Drawing.Size(769, 314);
            this.webViewControl.TabIndex = 0;
            this.webViewControl.TabStop = false;
            this.webViewControl.Visible = false;
            // 
            // btnPlay
            // 
            this.btnPlay.BackColor = System.Drawing.Color.Transparent;
            this.btnPlay.BackgroundImage = global::App.Launcher.Resources2.Jugar_n;
            this.btnPlay.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnPlay.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnPlay.FlatAppearance.BorderSize = 0;
            this.btnPlay.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnPlay.Font = new System.Drawing.Font(StringTable.GetString274(), 22F, System.Drawing.FontStyle.Bold);
            this.btnPlay.ForeColor = System.Drawing.Color.DeepSkyBlue;
            this.btnPlay.Location = new System.Drawing.Point(615, 515);
            this.btnPlay.Name = StringTable.GetString224();
            this.btnPlay.Size = new System.Drawing.Size(159, 49);
            this.btnPlay.TabIndex = 2;
            this.btnPlay.Tag = StringTable.GetString92();
            this.btnPlay.Text = StringTable.GetString166();
            this.btnPlay.UseVisualStyleBackColor = false;
            this.btnPlay.Click += new System.EventHandler(this.OnPlayClick);
            // 
            // OptionsButton
            // 
            this.OptionsButton.BackColor = System.Drawing.Color.Transparent;
            this.OptionsButton.BackgroundImage = global::App.Launcher.Resources2.Boton_n;
            this.OptionsButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.OptionsButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.OptionsButton.FlatAppearance.BorderSize = 0;
            this.OptionsButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.OptionsButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.OptionsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OptionsButton.Font = new System.Drawing.Font(StringTable.GetString275(), 9F, System.Drawing.FontStyle.Bold);
            this.OptionsButton.ForeColor = System.Drawing.Color.LightSteelBlue;
            this.OptionsButton.Location = new System.Drawing.Point(518, 515);
            this.OptionsButton.Name = StringTable.GetString213();
            this.OptionsButton.Size = new System.Drawing.Size(74, 22);
            this.OptionsButton.TabIndex = 1;
            this.OptionsButton.Tag = StringTable.GetString96();
            this.OptionsButton.Text = StringTable.GetString168();
            this.OptionsButton.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.OptionsButton.UseVisualStyleBackColor = false;
            this.OptionsButton.Click += new System.EventHandler(this.OnOptionsClick);
            // 
            // progressPanel
            // 
            this.progressPanel.BackColor = System.Drawing.Color.Transparent;
            this.progressPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.progressPanel.Controls.Add(this.totalPercentLabel);
            this.progressPanel.Controls.Add(this.filePercentLabel);
            this.progressPanel.Controls.Add(this.totalProgressBar);
            this.progressPanel.Controls.Add(this.statusLabel);
            this.progressPanel.Controls.Add(this.fileProgressBar);
            this.progressPanel.Location = new System.Drawing.Point(29, 515);
            this.progressPanel.Name = StringTable.GetString216();
            this.progressPanel.Size = new System.Drawing.Size(469, 49);
            this.progressPanel.TabIndex = 0;
            // 
            // totalPercentLabel
            // 
            this.totalPercentLabel.AutoSize = true;
            this.totalPercentLabel.BackColor = System.Drawing.Color.Transparent;
            this.totalPercentLabel.ForeColor = System.Drawing.Color.LightSteelBlue;
            this.totalPercentLabel.Location = new System.Drawing.Point(425, 19);
            this.totalPercentLabel.Name = StringTable.GetString217();
            this.totalPercentLabel.Size = new System.Drawing.Size(21, 13);
            this.totalPercentLabel.TabIndex = 0;
            this.totalPercentLabel.Text = StringTable.GetString218();
            // 
            // filePercentLabel
            // 
            this.filePercentLabel.AutoSize = true;
            this.filePercentLabel.BackColor = System.Drawing.Color.Transparent;
            this.filePercentLabel.ForeColor = System.Drawing.Color.LightSteelBlue;
            this.filePercentLabel.Location = new System.Drawing.Point(425, 32);
            this.filePercentLabel.Name = StringTable.GetString219();
            this.filePercentLabel.Size = new System.Drawing.Size(21, 13);
            this.filePercentLabel.TabIndex = 0;
            this.filePercentLabel.Text = StringTable.GetString218();
            // 
            // totalProgressBar
            // 
            this.totalProgressBar.BackgroundImage = global::App.Launcher.Resources2.CompleteProgress;
            this.totalProgressBar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.totalProgressBar.Location = new System.Drawing.Point(54, 23);
            this.totalProgressBar.Name = StringTable.GetString220();
            this.totalProgressBar.Size = new System.Drawing.Size(368, 8);
            this.totalProgressBar.TabIndex = 7;
            this.totalProgressBar.TabStop = false;
            // 
            // statusLabel
            // 
            this.statusLabel.BackColor = System.Drawing.Color.Transparent;
            this.statusLabel.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.statusLabel.Location = new System.Drawing.Point(51, 5);
            this.statusLabel.Name = StringTable.GetString221();
            this.statusLabel.Size = new System.Drawing.Size(368, 15);
            this.statusLabel.TabIndex = 0;
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // fileProgressBar
            // 
            this.fileProgressBar.BackgroundImage = global::App.Launcher.Resources2.CurrentProgress;
            this.fileProgressBar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.fileProgressBar.Location = new System.Drawing.Point(54, 34);
            this.fileProgressBar.Name = StringTable.GetString223();
            this.fileProgressBar.Size = new System.Drawing.Size(368, 8);
            this.fileProgressBar.TabIndex = 6;
            this.fileProgressBar.TabStop = false;
            // 
            // ExitButton
            // 
            this.ExitButton.BackColor = System.Drawing.Color.Transparent;
            this.ExitButton.BackgroundImage = global::App.Launcher.Resources2.Boton_n;
            this.ExitButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ExitButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.ExitButton.FlatAppearance.BorderSize = 0;
            this.ExitButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.ExitButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.ExitButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.ExitButton.Font = new System.Drawing.Font(StringTable.GetString275(), 9F, System.Drawing.FontStyle.Bold);
            this.ExitButton.ForeColor = System.Drawing.Color.LightSteelBlue;
            this.ExitButton.Location = new System.Drawing.Point(518, 542);
            this.ExitButton.Name = StringTable.GetString246();
            this.ExitButton.Size = new System.Drawing.Size(74, 22);
            this.ExitButton.TabIndex = 5;
            this.ExitButton.Tag = StringTable.GetString94();
            this.ExitButton.Text = StringTable.GetString167();
            this.ExitButton.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.ExitButton.UseVisualStyleBackColor = false;
            this.ExitButton.Click += new System.EventHandler(this.OnExitClick);
            // 
            // panelBar
            // 
            this.panelBar.BackColor = System.Drawing.Color.Transparent;
            this.panelBar.Controls.Add(this.closePictureBox);
            this.panelBar.Location = new System.Drawing.Point(1, 4);
            this.panelBar.Name = StringTable.GetString227();
            this.panelBar.Size = new System.Drawing.Size(790, 48);
            this.panelBar.TabIndex = 6;
            this.panelBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TitleBar_MouseDown);
            // 
            // LauncherForm3
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(12, 15, 12);
            this.BackgroundImage = global::App.Launcher.Resources2.MainBackground;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(792, 582);
            this.Controls.Add(this.ExitButton);
            this.Controls.Add(this.progressPanel);
            this.Controls.Add(this.OptionsButton);
            this.Controls.Add(this.btnPlay);
            this.Controls.Add(this.webViewControl);
            this.Controls.Add(this.panelBar);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.GetString228())));
            this.MaximizeBox = false;
            this.Name = StringTable.GetString229();
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.GetString84();
            this.TransparencyKey = System.Drawing.Color.FromArgb(12, 15, 12);
            this.Load += new System.EventHandler(this.OnFormLoad);
            ((System.ComponentModel.ISupportInitialize)(this.closePictureBox)).EndInit();
            this.progressPanel.ResumeLayout(false);
            this.progressPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.totalProgressBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fileProgressBar)).EndInit();
            this.panelBar.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Raised for each language change after subscription in OnFormLoad. It reapplies
        /// translated text to the whole form.
        /// </summary>
        private void OnLanguageChanged(string newLang)
        {
            LanguageSwitcher.Apply(this, newLang);
        }
    }
}
