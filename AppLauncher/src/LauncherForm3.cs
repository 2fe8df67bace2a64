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
    /// <summary>
    /// Borderless launcher window whose background colour equals its transparency key, so those
    /// pixels are see-through.
    /// </summary>
    public class LauncherForm3 : Form
    {
        private WebViewHost bgmManager;

        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        private const int WM_NCLBUTTONDOWN = 161;
        private const int HT_CAPTION = 2;

        private System.ComponentModel.IContainer components;
        private PictureBox pic_cerrar;
        private Microsoft.Web.WebView2.WinForms.WebView2 webViewControl;
        private System.Windows.Forms.Button btnPlay;
        public System.Windows.Forms.Button RetryButton;
        private System.Windows.Forms.Panel panelP2;
        private System.Windows.Forms.Label lblCompleto;
        private System.Windows.Forms.Label lblActual;
        private System.Windows.Forms.PictureBox picP2;
        private System.Windows.Forms.Label lblFile;
        private System.Windows.Forms.PictureBox PIC2;
        public System.Windows.Forms.Button ExitButton;
        private System.Windows.Forms.Panel panelBar;

        public LauncherForm3()
        {
            InitializeComponent();
            ApplySkinImages();
        }

        private void OnFormLoad(object sender, System.EventArgs e)
        {
            SetupButtonStyles();
            btnPlay.Font = FontFactory.GetFont(StringTable.GetString273(), 16f, FontStyle.Regular);
            // Falls back to a default language when none is stored.
            var lang = SettingsStore.Instance.Current.Language ?? StringTable.GetString88();
            LanguageSwitcher.Apply(this, lang);
            // The language handler stays subscribed for the form's lifetime; nothing here
            // unsubscribes it.
            SettingsStore.Instance.AddLanguageChangedHandler(OnLanguageChanged);
            bgmManager = new WebViewHost(webViewControl);
            // Not awaited; the form finishes loading while the browser starts.
            bgmManager.InitializeAsync();
            ServerStatus.RefreshStatusAsync(lblFile);
            ContextMenuHelper.AttachContextMenu(btnPlay, OnProgress);
        }

        private void OnExitClick(object sender, System.EventArgs e)
        {
            Application.Exit();
        }

        private async void OnOptionsClick(object sender, System.EventArgs e)
        {
            DialogResult result;
            // The dialog is disposed before acting on its result, so the update run does not keep
            // it alive.
            using (var form = new OptionsForm3())
            {
                result = form.ShowDialog(this);
            }
            // Retry from the options dialog starts a progress run reporting into the same bars as
            // Play.
            if (result == DialogResult.Retry)
                await ContextMenuHelper.RunWithProgressAsync(btnPlay, OnProgress);
        }

        private async void OnPlayClick(object sender, EventArgs e)
        {
            await UpdateRunner.RunUpdateAsync(btnPlay, lblFile, OnProgress);
        }
        private void ApplySkinImages()
        {
            FontFactory.LoadFont(StringTable.GetString273(), Resources2.Usuzi_Font);
            var settings = WindowInfoProvider.Current;
            if (!string.IsNullOrWhiteSpace(settings.WindowTitle))
            {
                this.Text = settings.WindowTitle;
            }
            // Hidden until WebViewHost finishes its asynchronous setup, so an empty browser area
            // is never shown.
            webViewControl.Visible = false; 
        }

        private void SetupButtonStyles()
        {
            ButtonStyler.Apply(
                btnPlay, Resources2.Jugar_n, Resources2.Jugar_d, Resources2.Jugar_h, Resources2.Jugar_h);
            ButtonStyler.Apply(
                RetryButton, Resources2.Boton_n, Resources2.Boton_n, Resources2.Boton_h, Resources2.Boton_h);
            ButtonStyler.Apply(
                ExitButton, Resources2.Boton_n, Resources2.Boton_n, Resources2.Boton_h, Resources2.Boton_h);
            ButtonStyler.Apply(
                pic_cerrar, Resources2.Cerrar_n, Resources2.Cerrar_n, Resources2.Cerrar_h, Resources2.Cerrar_h);
        }

        private void OnProgress(DownloadProgress progress)
        {
            if (!string.IsNullOrEmpty(progress.StatusKey))
            {
                lblFile.Text = LanguageSwitcher.Translate(progress.StatusKey, SettingsStore.Instance.Current.Language, progress.Args);
            }

            // A zero or unknown size skips the update entirely, which avoids dividing by zero and
            // leaves the bar at its last value.
            if (progress.CurrentFileSize > 0)
            {
                double ratio = (double)progress.CurrentFileDownloaded / progress.CurrentFileSize;
                // Clamped so a downloaded count above the size, or a negative one, never draws the
                // bar past its track or below zero.
                ratio = Math.Max(0.0, Math.Min(1.0, ratio));

                // 368 is the full width of both bars as laid out in the designer; a ratio of 0.5
                // gives 184 px and 50 percent. Resizing the bars means changing this constant too.
                int width = (int)(368.0 * ratio);
                int percent = (int)(100.0 * ratio);

                PIC2.Width = width;
                lblActual.Text = string.Format(StringTable.GetString208(), percent);
            }

            if (progress.TotalBytes > 0)
            {
                double ratio = (double)progress.TotalBytesDownloaded / progress.TotalBytes;
                ratio = Math.Max(0.0, Math.Min(1.0, ratio));

                int width = (int)(368.0 * ratio);
                int percent = (int)(100.0 * ratio);

                picP2.Width = width;
                lblCompleto.Text = string.Format(StringTable.GetString208(), percent);
            }
        }

        /// <summary>
        /// Wired to the top bar panel's MouseDown, not to the close picture.
        /// </summary>
        private void pic_cerrar_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                ReleaseCapture();
                // Sending a non-client left-button-down on the caption lets Windows move this
                // borderless window as if its title bar were dragged. Capture must be released
                // first or the message is ignored.
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LauncherForm3));
            this.pic_cerrar = new System.Windows.Forms.PictureBox();
            this.webViewControl = new Microsoft.Web.WebView2.WinForms.WebView2();
            this.btnPlay = new System.Windows.Forms.Button();
            this.RetryButton = new System.Windows.Forms.Button();
            this.panelP2 = new System.Windows.Forms.Panel();
            this.lblCompleto = new System.Windows.Forms.Label();
            this.lblActual = new System.Windows.Forms.Label();
            this.picP2 = new System.Windows.Forms.PictureBox();
            this.lblFile = new System.Windows.Forms.Label();
            this.PIC2 = new System.Windows.Forms.PictureBox();
            this.ExitButton = new System.Windows.Forms.Button();
            this.panelBar = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.pic_cerrar)).BeginInit();
            this.panelP2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picP2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PIC2)).BeginInit();
            this.panelBar.SuspendLayout();
            this.SuspendLayout();
            // 
            // pic_cerrar
            // 
            this.pic_cerrar.BackColor = System.Drawing.Color.Transparent;
            this.pic_cerrar.BackgroundImage = global::App.Launcher.Resources2.Cerrar_n;
            this.pic_cerrar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.pic_cerrar.Cursor = System.Windows.Forms.Cursors.Hand;
            this.pic_cerrar.Location = new System.Drawing.Point(748, 14);
            this.pic_cerrar.Name = StringTable.GetString214();
            this.pic_cerrar.Size = new System.Drawing.Size(22, 20);
            this.pic_cerrar.TabIndex = 4;
            this.pic_cerrar.TabStop = false;
            this.pic_cerrar.Click += new System.EventHandler(this.OnExitClick);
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
            // RetryButton
            // 
            this.RetryButton.BackColor = System.Drawing.Color.Transparent;
            this.RetryButton.BackgroundImage = global::App.Launcher.Resources2.Boton_n;
            this.RetryButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.RetryButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.RetryButton.FlatAppearance.BorderSize = 0;
            this.RetryButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.RetryButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.RetryButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.RetryButton.Font = new System.Drawing.Font(StringTable.GetString275(), 9F, System.Drawing.FontStyle.Bold);
            this.RetryButton.ForeColor = System.Drawing.Color.LightSteelBlue;
            this.RetryButton.Location = new System.Drawing.Point(518, 515);
            this.RetryButton.Name = StringTable.GetString213();
            this.RetryButton.Size = new System.Drawing.Size(74, 22);
            this.RetryButton.TabIndex = 1;
            this.RetryButton.Tag = StringTable.GetString96();
            this.RetryButton.Text = StringTable.GetString168();
            this.RetryButton.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            this.RetryButton.UseVisualStyleBackColor = false;
            this.RetryButton.Click += new System.EventHandler(this.OnOptionsClick);
            // 
            // panelP2
            // 
            this.panelP2.BackColor = System.Drawing.Color.Transparent;
            this.panelP2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.panelP2.Controls.Add(this.lblCompleto);
            this.panelP2.Controls.Add(this.lblActual);
            this.panelP2.Controls.Add(this.picP2);
            this.panelP2.Controls.Add(this.lblFile);
            this.panelP2.Controls.Add(this.PIC2);
            this.panelP2.Location = new System.Drawing.Point(29, 515);
            this.panelP2.Name = StringTable.GetString216();
            this.panelP2.Size = new System.Drawing.Size(469, 49);
            this.panelP2.TabIndex = 0;
            // 
            // lblCompleto
            // 
            this.lblCompleto.AutoSize = true;
            this.lblCompleto.BackColor = System.Drawing.Color.Transparent;
            this.lblCompleto.ForeColor = System.Drawing.Color.LightSteelBlue;
            this.lblCompleto.Location = new System.Drawing.Point(425, 19);
            this.lblCompleto.Name = StringTable.GetString217();
            this.lblCompleto.Size = new System.Drawing.Size(21, 13);
            this.lblCompleto.TabIndex = 0;
            this.lblCompleto.Text = StringTable.GetString218();
            // 
            // lblActual
            // 
            this.lblActual.AutoSize = true;
            this.lblActual.BackColor = System.Drawing.Color.Transparent;
            this.lblActual.ForeColor = System.Drawing.Color.LightSteelBlue;
            this.lblActual.Location = new System.Drawing.Point(425, 32);
            this.lblActual.Name = StringTable.GetString219();
            this.lblActual.Size = new System.Drawing.Size(21, 13);
            this.lblActual.TabIndex = 0;
            this.lblActual.Text = StringTable.GetString218();
            // 
            // picP2
            // 
            this.picP2.BackgroundImage = global::App.Launcher.Resources2.CompleteProgress;
            this.picP2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.picP2.Location = new System.Drawing.Point(54, 23);
            this.picP2.Name = StringTable.GetString220();
            this.picP2.Size = new System.Drawing.Size(368, 8);
            this.picP2.TabIndex = 7;
            this.picP2.TabStop = false;
            // 
            // lblFile
            // 
            this.lblFile.BackColor = System.Drawing.Color.Transparent;
            this.lblFile.ForeColor = System.Drawing.Color.LightSkyBlue;
            this.lblFile.Location = new System.Drawing.Point(51, 5);
            this.lblFile.Name = StringTable.GetString221();
            this.lblFile.Size = new System.Drawing.Size(368, 15);
            this.lblFile.TabIndex = 0;
            this.lblFile.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // PIC2
            // 
            this.PIC2.BackgroundImage = global::App.Launcher.Resources2.CurrentProgress;
            this.PIC2.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.PIC2.Location = new System.Drawing.Point(54, 34);
            this.PIC2.Name = StringTable.GetString223();
            this.PIC2.Size = new System.Drawing.Size(368, 8);
            this.PIC2.TabIndex = 6;
            this.PIC2.TabStop = false;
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
            this.panelBar.Controls.Add(this.pic_cerrar);
            this.panelBar.Location = new System.Drawing.Point(1, 4);
            this.panelBar.Name = StringTable.GetString227();
            this.panelBar.Size = new System.Drawing.Size(790, 48);
            this.panelBar.TabIndex = 6;
            this.panelBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.pic_cerrar_MouseDown);
            // 
            // LauncherForm3
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(15)))), ((int)(((byte)(12)))));
            this.BackgroundImage = global::App.Launcher.Resources2.MainBackground;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(792, 582);
            this.Controls.Add(this.ExitButton);
            this.Controls.Add(this.panelP2);
            this.Controls.Add(this.RetryButton);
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
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(12)))), ((int)(((byte)(15)))), ((int)(((byte)(12)))));
            this.Load += new System.EventHandler(this.OnFormLoad);
            ((System.ComponentModel.ISupportInitialize)(this.pic_cerrar)).EndInit();
            this.panelP2.ResumeLayout(false);
            this.panelP2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picP2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PIC2)).EndInit();
            this.panelBar.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private void OnLanguageChanged(string newLang)
        {
            LanguageSwitcher.Apply(this, newLang);
        }
    }
}
