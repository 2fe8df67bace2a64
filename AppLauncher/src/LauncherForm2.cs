/*
 * A borderless launcher window that builds its controls in code, then on load styles its buttons,
 * applies the saved language and starts a WebView2 host and a server status check. The play
 * button, a Retry result from the options dialog and a button context menu all pass the same
 * progress callback to update helpers. That callback fills the status label and two progress bars.
 * Dragging the top panel moves the window, because the form has no title bar.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.WinForms;
using App.Resources;

namespace App.Launcher
{
    public class LauncherForm2 : Form
    {
        private WebViewHost webViewHost;

        private System.ComponentModel.IContainer components;
        private PictureBox btnClose;
        private WebView2 webView;
        private Button btnPlay;
        public Button OptionsButton;
        private Panel panelProgress;
        private Label lblTotalPercent;
        private Label lblFilePercent;
        private PictureBox pbTotal;
        private Label lblStatus;
        private PictureBox pbFile;
        public Button ExitButton;
        private Panel panelTop;

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hwnd, int msg, int wParam, int lParam);
        /// <summary>
        /// Sending WM_NCLBUTTONDOWN with HTCAPTION makes Windows treat the press as one on a title
        /// bar, so Windows runs its own window drag.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HTCAPTION = 0x2;

        public LauncherForm2()
        {
            // InitializeComponent must run first, because ApplyFonts touches webView, which is
            // created there.
            InitializeComponent();
            ApplyFonts();
        }

        private void OnLoad(object sender, EventArgs e)
        {
            PrepareImages();

            // Uses the same key that ApplyFonts loaded the font under, so that load must come
            // first; this replaces the 22pt bold font from InitializeComponent.
            btnPlay.Font = FontFactory.GetFont(StringTable.GetString273(), 16f, FontStyle.Regular);
            string lang = SettingsStore.Instance.Current.Language ?? StringTable.GetString88();
            LanguageSwitcher.Apply(this, lang);

            SettingsStore.Instance.AddLanguageChangedHandler(OnLanguageChanged);

            webViewHost = new WebViewHost(webView);
            // The call is not awaited, so loading continues before the host is ready.
            webViewHost.InitializeAsync();

            ServerStatus.RefreshStatusAsync(lblStatus);
            ContextMenuHelper.AttachContextMenu(btnPlay, UpdateProgressFromService);
        }

        /// <summary>
        /// Shared by the close image and ExitButton; it ends the whole application, not only this
        /// form.
        /// </summary>
        private void BtnClose_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private async void OptionsButton_Click(object sender, EventArgs e)
        {
            DialogResult dialogResult;
            using (var optionsForm = new OptionsForm2())
            {
                dialogResult = optionsForm.ShowDialog(this);
            }

            // Only Retry goes on to the update-with-progress run. The dialog is already disposed
            // by then.
            if (dialogResult != DialogResult.Retry)
            {
                return;
            }

            await ContextMenuHelper.RunWithProgressAsync(btnPlay, UpdateProgressFromService);
        }

        private async void BtnPlay_Click(object sender, EventArgs e)
        {
            await UpdateRunner.RunUpdateAsync(btnPlay, lblStatus, UpdateProgressFromService);
        }

        private void ApplyFonts()
        {
            FontFactory.LoadFont(StringTable.GetString273(), GameResources.Usuzi_Font);

            var launcherConfig = WindowInfoProvider.Current;
            if (!string.IsNullOrWhiteSpace(launcherConfig.WindowTitle))
            {
                Text = launcherConfig.WindowTitle;
            }

            webView.Visible = false;
        }

        private void PrepareImages()
        {
            ButtonStyler.Apply(btnPlay, GameResources.Jugar_n, GameResources.Jugar_d, GameResources.Jugar_h, GameResources.Jugar_h);
            ButtonStyler.Apply(OptionsButton, GameResources.Boton_n, GameResources.Boton_n, GameResources.Boton_h, GameResources.Boton_h);
            ButtonStyler.Apply(ExitButton, GameResources.Boton_n, GameResources.Boton_n, GameResources.Boton_h, GameResources.Boton_h);
            ButtonStyler.Apply(btnClose, GameResources.Cerrar_n, GameResources.Cerrar_n, GameResources.Cerrar_h, GameResources.Cerrar_h);
        }

        /// <summary>
        /// Each bar is 368 pixels at full width, and the fraction is clamped to 0..1. For example,
        /// 3 MB of 12 MB gives 0.25, which is a 92 pixel bar and 25 percent. A size of zero or less
        /// skips that bar and leaves its last value on screen.
        /// </summary>
        private void UpdateProgressFromService(DownloadProgress info)
        {
            if (!string.IsNullOrEmpty(info.StatusKey))
            {
                lblStatus.Text = LanguageSwitcher.Translate(info.StatusKey, SettingsStore.Instance.Current.Language, info.Args);
            }

            if (info.CurrentFileSize > 0)
            {
                double pct = Math.Max(0.0, Math.Min(1.0, (double)info.CurrentFileDownloaded / info.CurrentFileSize));
                int width = (int)(368 * pct);
                int percent = (int)(100 * pct);
                pbFile.Width = width;
                lblFilePercent.Text = string.Format(StringTable.GetString208(), percent);
            }

            if (info.TotalBytes > 0)
            {
                double pct = Math.Max(0.0, Math.Min(1.0, (double)info.TotalBytesDownloaded / info.TotalBytes));
                int width = (int)(368 * pct);
                int percent = (int)(100 * pct);
                pbTotal.Width = width;
                lblTotalPercent.Text = string.Format(StringTable.GetString208(), percent);
            }
        }

        /// <summary>
        /// ReleaseCapture frees the mouse capture that the panel took on press, so the caption
        /// message can start the drag.
        /// </summary>
        private void panelTop_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                SendMessage(Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
            }
        }

        private void OnLanguageChanged(string lang)
        {
            LanguageSwitcher.Apply(this, lang);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Places every control at fixed pixel positions; with AutoScaleMode None, they are not
        /// scaled for DPI. BackColor equals TransparencyKey, so any area of that colour shows
        /// through the window.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LauncherForm2));
            btnClose = new PictureBox();
            webView = new WebView2();
            btnPlay = new Button();
            OptionsButton = new Button();
            panelProgress = new Panel();
            lblTotalPercent = new Label();
            lblFilePercent = new Label();
            pbTotal = new PictureBox();
            lblStatus = new Label();
            pbFile = new PictureBox();
            ExitButton = new Button();
            panelTop = new Panel();
            ((System.ComponentModel.ISupportInitialize)btnClose).BeginInit();
            panelProgress.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pbTotal).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pbFile).BeginInit();
            panelTop.SuspendLayout();
            SuspendLayout();
            //
            // btnClose
            //
            btnClose.BackColor = Color.Transparent;
            btnClose.BackgroundImage = GameResources.Cerrar_n;
            btnClose.BackgroundImageLayout = ImageLayout.Stretch;
            btnClose.Cursor = Cursors.Hand;
            btnClose.Location = new Point(748, 14);
            btnClose.Name = StringTable.GetString214();
            btnClose.Size = new Size(22, 20);
            btnClose.TabIndex = 4;
            btnClose.TabStop = false;
            btnClose.Click += BtnClose_Click;
            //
            // webView
            //
            webView.Location = new Point(11, 191);
            webView.MinimumSize = new Size(20, 20);
            webView.Name = StringTable.GetString225();
            webView.Size = new Size(769, 314);
            webView.TabIndex = 0;
            webView.TabStop = false;
            webView.Visible = false;
            //
            // btnPlay
            //
            btnPlay.BackColor = Color.Transparent;
            btnPlay.BackgroundImage = GameResources.Jugar_n;
            btnPlay.BackgroundImageLayout = ImageLayout.Stretch;
            btnPlay.Cursor = Cursors.Hand;
            btnPlay.FlatAppearance.BorderSize = 0;
            btnPlay.FlatStyle = FlatStyle.Flat;
            btnPlay.Font = new Font(StringTable.GetString274(), 22f, FontStyle.Bold);
            btnPlay.ForeColor = Color.DarkGoldenrod;
            btnPlay.Location = new Point(615, 515);
            btnPlay.Name = StringTable.GetString224();
            btnPlay.Size = new Size(159, 49);
            btnPlay.TabIndex = 2;
            btnPlay.Tag = StringTable.GetString92();
            btnPlay.Text = StringTable.GetString166();
            btnPlay.UseVisualStyleBackColor = false;
            btnPlay.Click += BtnPlay_Click;
            //
            // OptionsButton
            //
            OptionsButton.BackColor = Color.Transparent;
            OptionsButton.BackgroundImage = GameResources.Boton_n;
            OptionsButton.BackgroundImageLayout = ImageLayout.Stretch;
            OptionsButton.Cursor = Cursors.Hand;
            OptionsButton.FlatAppearance.BorderSize = 0;
            OptionsButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
            OptionsButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
            OptionsButton.FlatStyle = FlatStyle.Flat;
            OptionsButton.Font = new Font(StringTable.GetString275(), 9f, FontStyle.Bold);
            OptionsButton.ForeColor = Color.Goldenrod;
            OptionsButton.Location = new Point(518, 515);
            OptionsButton.Name = StringTable.GetString213();
            OptionsButton.Size = new Size(74, 22);
            OptionsButton.TabIndex = 1;
            OptionsButton.Tag = StringTable.GetString96();
            OptionsButton.Text = StringTable.GetString168();
            OptionsButton.TextAlign = ContentAlignment.TopCenter;
            OptionsButton.UseVisualStyleBackColor = false;
            OptionsButton.Click += OptionsButton_Click;
            //
            // panelProgress
            //
            panelProgress.BackColor = Color.Transparent;
            panelProgress.BackgroundImageLayout = ImageLayout.Stretch;
            panelProgress.Controls.Add(lblTotalPercent);
            panelProgress.Controls.Add(lblFilePercent);
            panelProgress.Controls.Add(pbTotal);
            panelProgress.Controls.Add(lblStatus);
            panelProgress.Controls.Add(pbFile);
            panelProgress.Location = new Point(29, 515);
            panelProgress.Name = StringTable.GetString216();
            panelProgress.Size = new Size(469, 49);
            panelProgress.TabIndex = 0;
            //
            // lblTotalPercent
            //
            lblTotalPercent.AutoSize = true;
            lblTotalPercent.BackColor = Color.Transparent;
            lblTotalPercent.ForeColor = Color.Goldenrod;
            lblTotalPercent.Location = new Point(425, 19);
            lblTotalPercent.Name = StringTable.GetString217();
            lblTotalPercent.Size = new Size(21, 13);
            lblTotalPercent.TabIndex = 0;
            lblTotalPercent.Text = StringTable.GetString218();
            //
            // lblFilePercent
            //
            lblFilePercent.AutoSize = true;
            lblFilePercent.BackColor = Color.Transparent;
            lblFilePercent.ForeColor = Color.Goldenrod;
            lblFilePercent.Location = new Point(425, 32);
            lblFilePercent.Name = StringTable.GetString219();
            lblFilePercent.Size = new Size(21, 13);
            lblFilePercent.TabIndex = 0;
            lblFilePercent.Text = StringTable.GetString218();
            //
            // pbTotal
            //
            pbTotal.BackgroundImage = GameResources.CompleteProgress;
            pbTotal.BackgroundImageLayout = ImageLayout.Stretch;
            pbTotal.Location = new Point(54, 23);
            pbTotal.Name = StringTable.GetString220();
            pbTotal.Size = new Size(368, 8);
            pbTotal.TabIndex = 7;
            pbTotal.TabStop = false;
            //
            // lblStatus
            //
            lblStatus.BackColor = Color.Transparent;
            lblStatus.ForeColor = Color.Gold;
            lblStatus.Location = new Point(51, 5);
            lblStatus.Name = StringTable.GetString221();
            lblStatus.Size = new Size(368, 15);
            lblStatus.TabIndex = 0;
            lblStatus.TextAlign = ContentAlignment.MiddleCenter;
            //
            // pbFile
            //
            pbFile.BackgroundImage = GameResources.CurrentProgress;
            pbFile.BackgroundImageLayout = ImageLayout.Stretch;
            pbFile.Location = new Point(54, 34);
            pbFile.Name = StringTable.GetString223();
            pbFile.Size = new Size(368, 8);
            pbFile.TabIndex = 6;
            pbFile.TabStop = false;
            //
            // ExitButton
            //
            ExitButton.BackColor = Color.Transparent;
            ExitButton.BackgroundImage = GameResources.Boton_n;
            ExitButton.BackgroundImageLayout = ImageLayout.Stretch;
            ExitButton.Cursor = Cursors.Hand;
            ExitButton.FlatAppearance.BorderSize = 0;
            ExitButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
            ExitButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
            ExitButton.FlatStyle = FlatStyle.Flat;
            ExitButton.Font = new Font(StringTable.GetString275(), 9f, FontStyle.Bold);
            ExitButton.ForeColor = Color.Goldenrod;
            ExitButton.Location = new Point(518, 542);
            ExitButton.Name = StringTable.GetString246();
            ExitButton.Size = new Size(74, 22);
            ExitButton.TabIndex = 5;
            ExitButton.Tag = StringTable.GetString94();
            ExitButton.Text = StringTable.GetString167();
            ExitButton.TextAlign = ContentAlignment.TopCenter;
            ExitButton.UseVisualStyleBackColor = false;
            ExitButton.Click += BtnClose_Click;
            //
            // panelTop
            //
            panelTop.BackColor = Color.Transparent;
            panelTop.Controls.Add(btnClose);
            panelTop.Location = new Point(1, 4);
            panelTop.Name = StringTable.GetString227();
            panelTop.Size = new Size(790, 48);
            panelTop.TabIndex = 6;
            panelTop.MouseDown += panelTop_MouseDown;
            //
            // LauncherForm2
            //
            AutoScaleMode = AutoScaleMode.None;
            BackColor = Color.FromArgb(12, 15, 12);
            BackgroundImage = GameResources.MainBackground;
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new Size(792, 582);
            Controls.Add(ExitButton);
            Controls.Add(panelProgress);
            Controls.Add(OptionsButton);
            Controls.Add(btnPlay);
            Controls.Add(webView);
            Controls.Add(panelTop);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.None;
            Icon = (Icon)resources.GetObject(StringTable.GetString228());
            MaximizeBox = false;
            Name = StringTable.GetString229();
            StartPosition = FormStartPosition.CenterScreen;
            Text = StringTable.GetString84();
            TransparencyKey = Color.FromArgb(12, 15, 12);
            Load += OnLoad;
            ((System.ComponentModel.ISupportInitialize)btnClose).EndInit();
            panelProgress.ResumeLayout(false);
            panelProgress.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pbTotal).EndInit();
            ((System.ComponentModel.ISupportInitialize)pbFile).EndInit();
            panelTop.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
