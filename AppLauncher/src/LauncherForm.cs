/*
 * A borderless launcher window. The constructor builds the controls and applies the configured
 * title. Load then sets the button images and language, starts a hidden web view host, refreshes
 * the server status and attaches a context menu to the play button. The play button, and the
 * options dialog when it returns Retry, start update work that reports back through OnProgress,
 * which sets the status text and sizes two progress bars. Dragging the custom title bar is handed
 * to Windows, and language changes from the settings store re-apply translations.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using App.Resources;

namespace App.Launcher
{
    public class LauncherForm : Form
    {
        private WebViewHost webViewHost;
        /// <summary>
        /// Sending WM_NCLBUTTONDOWN with HT_CAPTION makes Windows treat a click on the panel as a
        /// click on a real caption, so Windows runs its own window-move loop.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int HT_CAPTION = 2;
        private IContainer components;
        private PictureBox logoPictureBox;
        private Label titleLabel;
        private PictureBox configPictureBox;
        private PictureBox closePictureBox;
        private PictureBox gameLogoPictureBox;
        private Panel messagePanel;
        private Label statusLabel;
        private PictureBox fileProgressBar;
        private PictureBox totalProgressBar;
        private Label filePercentLabel;
        private Label totalPercentLabel;
        private Button playButton;
        private Microsoft.Web.WebView2.WinForms.WebView2 webView;
        private PictureBox mainPictureBox;
        private Panel titleBarPanel;

        // Native methods for form dragging
        [DllImport("user32.dll")]
        public static extern bool ReleaseCapture();

        [DllImport("user32.dll")]
        public static extern IntPtr SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);

        /// <summary>
        /// Reset to the label's designer colour in ApplyWindowInfo. OnProgress restores it every
        /// time it writes a status, so any other colour set on the label lasts only until the next
        /// status update.
        /// </summary>
        private Color statusColor = Color.LightSteelBlue;

        public LauncherForm()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, because it reads titleLabel, webView and
            // statusLabel, which are null before then.
            this.ApplyWindowInfo();
        }

        private async void LauncherForm_Load(object sender, EventArgs e)
        {
            this.ApplyButtonStyles();
            // When no language has been saved, the StringTable value is used for both the initial
            // switch and later translations.
            var language = SettingsStore.Instance.Current.Language ?? StringTable.GetString88();
            LanguageSwitcher.Apply(this, language);
            SettingsStore.Instance.AddLanguageChangedHandler(this.ApplyLanguage);

            this.webViewHost = new WebViewHost(this.webView);
            // Not awaited, so the server status refresh starts without waiting for the web view to
            // finish initialising.
            this.webViewHost.InitializeAsync();
            await ServerStatus.RefreshStatusAsync(this.statusLabel);

            ContextMenuHelper.AttachContextMenu(this.playButton, this.OnProgress);
        }

        private async void PlayButton_Click(object sender, EventArgs e)
        {
            await UpdateRunner.RunUpdateAsync(this.playButton, this.statusLabel, this.OnProgress);
        }

        private async void ConfigButton_Click(object sender, EventArgs e)
        {
            DialogResult result;
            // The result is copied out of the using block, so the dialog is disposed before any
            // update work runs.
            using (var dialog = new OptionsForm4())
            {
                result = dialog.ShowDialog(this);
            }

            // Only Retry continues. Cancel, OK or any other result returns without doing anything.
            if (result != DialogResult.Retry)
            {
                return;
            }

            await ContextMenuHelper.RunWithProgressAsync(this.playButton, this.OnProgress);
        }

        private void CloseButton_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.Application.Exit();
        }

        private void ApplyWindowInfo()
        {
            var launcherConfig = WindowInfoProvider.Current;
            if (!string.IsNullOrWhiteSpace(launcherConfig.WindowTitle))
            {
                this.Text = launcherConfig.WindowTitle;
                this.titleLabel.Text = launcherConfig.WindowTitle;
            }
            this.webView.Visible = false;
            // Turning off mnemonics makes an '&' in server or translated text show as itself
            // instead of becoming an access-key underline.
            this.statusLabel.UseMnemonic = false;
            this.statusColor = this.statusLabel.ForeColor;
        }

        private void ApplyButtonStyles()
        {
            ButtonStyler.Apply(this.playButton, ImageResources.Jugar_n, ImageResources.Jugar_d, ImageResources.Jugar_h, ImageResources.Jugar_c);
            ButtonStyler.Apply(this.configPictureBox, ImageResources.Config_n, ImageResources.Config_n, ImageResources.Config_h, ImageResources.Config_c);
            ButtonStyler.Apply(this.closePictureBox, ImageResources.Cerrar_n, ImageResources.Cerrar_n, ImageResources.Cerrar_h, ImageResources.Cerrar_c);
        }

        private void OnProgress(DownloadProgress progress)
        {
            if (!string.IsNullOrEmpty(progress.StatusKey))
            {
                this.statusLabel.ForeColor = statusColor;
                this.statusLabel.Text = LanguageSwitcher.Translate(progress.StatusKey, SettingsStore.Instance.Current.Language, progress.Args);
            }

            // Actualizar barra de progreso del archivo actual
            if (progress.CurrentFileSize > 0)
            {
                // Example: 300 of 1200 bytes gives 0.25, a width of (int)167.5 = 167 pixels and 25
                // percent. The clamp keeps the bar between 0 and 670 pixels even if more bytes
                // than the size are reported. A size of 0 skips the update, so the bar keeps its
                // previous width.
                var progressRatio = (double)progress.CurrentFileDownloaded / progress.CurrentFileSize;
                progressRatio = Math.Max(0, Math.Min(1, progressRatio));
                
                var progressWidth = (int)(670 * progressRatio);
                var progressPercent = (int)(100 * progressRatio);
                
                fileProgressBar.Width = progressWidth;
                filePercentLabel.Text = string.Format(StringTable.GetString208(), progressPercent);
            }
            
            // Actualizar barra de progreso total
            if (progress.TotalBytes > 0)
            {
                // Total progress follows the same rule as the file bar. With a TotalBytes of 0
                // both the bar and its label stay unchanged.
                var totalProgressRatio = (double)progress.TotalBytesDownloaded / progress.TotalBytes;
                totalProgressRatio = Math.Max(0, Math.Min(1, totalProgressRatio));
                
                var totalProgressWidth = (int)(670 * totalProgressRatio);
                var totalProgressPercent = (int)(100 * totalProgressRatio);
                
                totalProgressBar.Width = totalProgressWidth;
                totalPercentLabel.Text = string.Format(StringTable.GetString208(), totalProgressPercent);
            }
        }

        private void TitleBar_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                // The panel holds mouse capture after MouseDown, so capture is released before the
                // caption message is sent.
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LauncherForm));
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.titleLabel = new System.Windows.Forms.Label();
            this.configPictureBox = new System.Windows.Forms.PictureBox();
            this.closePictureBox = new System.Windows.Forms.PictureBox();
            this.gameLogoPictureBox = new System.Windows.Forms.PictureBox();
            this.messagePanel = new System.Windows.Forms.Panel();
            this.totalPercentLabel = new System.Windows.Forms.Label();
            this.filePercentLabel = new System.Windows.Forms.Label();
            this.totalProgressBar = new System.Windows.Forms.PictureBox();
            this.statusLabel = new System.Windows.Forms.Label();
            this.fileProgressBar = new System.Windows.Forms.PictureBox();
            this.playButton = new System.Windows.Forms.Button();
            this.webView = new Microsoft.Web.WebView2.WinForms.WebView2();
            this.mainPictureBox = new System.Windows.Forms.PictureBox();
            this.titleBarPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)this.logoPictureBox).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.configPictureBox).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.closePictureBox).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.gameLogoPictureBox).BeginInit();
            this.messagePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.totalProgressBar).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.fileProgressBar).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.mainPictureBox).BeginInit();
            this.titleBarPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // logoPictureBox (Mini Logo)
            // 
            this.logoPictureBox.BackgroundImage = ((System.Drawing.Image)(resources.GetObject(StringTable.GetString209())));
            this.logoPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.logoPictureBox.Location = new System.Drawing.Point(6, 6);
            this.logoPictureBox.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.logoPictureBox.Name = StringTable.GetString210();
            this.logoPictureBox.Size = new System.Drawing.Size(18, 18);
            this.logoPictureBox.TabIndex = 0;
            this.logoPictureBox.TabStop = false;
            // 
            // titleLabel (Title Label)
            // 
            this.titleLabel.AutoSize = true;
            this.titleLabel.BackColor = System.Drawing.Color.Transparent;
            this.titleLabel.Font = new System.Drawing.Font(StringTable.GetString211(), 9F, System.Drawing.FontStyle.Bold);
            this.titleLabel.ForeColor = System.Drawing.Color.LightSteelBlue;
            this.titleLabel.Location = new System.Drawing.Point(34, 8);
            this.titleLabel.Margin = new System.Windows.Forms.Padding(5, 0, 5, 0);
            this.titleLabel.Name = StringTable.GetString212();
            this.titleLabel.Size = new System.Drawing.Size(166, 14);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = StringTable.GetString84();
            this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // configPictureBox (Config Button)
            // 
            this.configPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.configPictureBox.BackgroundImage = ImageResources.Config_n;
            this.configPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.configPictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.configPictureBox.Location = new System.Drawing.Point(976, 6);
            this.configPictureBox.Name = StringTable.GetString213();
            this.configPictureBox.Size = new System.Drawing.Size(18, 18);
            this.configPictureBox.TabIndex = 2;
            this.configPictureBox.TabStop = false;
            this.configPictureBox.Tag = StringTable.GetString36();
            this.configPictureBox.Click += new System.EventHandler(this.ConfigButton_Click);
            // 
            // closePictureBox (Close Button)
            // 
            this.closePictureBox.BackColor = System.Drawing.Color.Transparent;
            this.closePictureBox.BackgroundImage = ImageResources.Cerrar_n;
            this.closePictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.closePictureBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.closePictureBox.Location = new System.Drawing.Point(1000, 6);
            this.closePictureBox.Name = StringTable.GetString214();
            this.closePictureBox.Size = new System.Drawing.Size(18, 18);
            this.closePictureBox.TabIndex = 3;
            this.closePictureBox.TabStop = false;
            this.closePictureBox.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // gameLogoPictureBox (MU Logo)
            // 
            this.gameLogoPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.gameLogoPictureBox.BackgroundImage = ImageResources.MuLogo;
            this.gameLogoPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.gameLogoPictureBox.Location = new System.Drawing.Point(6, 517);
            this.gameLogoPictureBox.Name = StringTable.GetString215();
            this.gameLogoPictureBox.Size = new System.Drawing.Size(109, 53);
            this.gameLogoPictureBox.TabIndex = 4;
            this.gameLogoPictureBox.TabStop = false;
            // 
            // messagePanel (Message Panel)
            // 
            this.messagePanel.BackColor = System.Drawing.Color.Transparent;
            this.messagePanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.messagePanel.Controls.Add(this.totalPercentLabel);
            this.messagePanel.Controls.Add(this.filePercentLabel);
            this.messagePanel.Controls.Add(this.totalProgressBar);
            this.messagePanel.Controls.Add(this.statusLabel);
            this.messagePanel.Controls.Add(this.fileProgressBar);
            this.messagePanel.Location = new System.Drawing.Point(121, 517);
            this.messagePanel.Name = StringTable.GetString216();
            this.messagePanel.Size = new System.Drawing.Size(745, 53);
            this.messagePanel.TabIndex = 0;
            // 
            // totalPercentLabel (Total Progress Percent Label)
            // 
            this.totalPercentLabel.AutoSize = true;
            this.totalPercentLabel.BackColor = System.Drawing.Color.Transparent;
            this.totalPercentLabel.ForeColor = System.Drawing.Color.LightSteelBlue;
            this.totalPercentLabel.Location = new System.Drawing.Point(688, 35);
            this.totalPercentLabel.Name = StringTable.GetString217();
            this.totalPercentLabel.Size = new System.Drawing.Size(28, 14);
            this.totalPercentLabel.TabIndex = 0;
            this.totalPercentLabel.Text = StringTable.GetString218();
            // 
            // filePercentLabel (File Progress Percent Label)
            // 
            this.filePercentLabel.AutoSize = true;
            this.filePercentLabel.BackColor = System.Drawing.Color.Transparent;
            this.filePercentLabel.ForeColor = System.Drawing.Color.LightSteelBlue;
            this.filePercentLabel.Location = new System.Drawing.Point(688, 18);
            this.filePercentLabel.Name = StringTable.GetString219();
            this.filePercentLabel.Size = new System.Drawing.Size(28, 14);
            this.filePercentLabel.TabIndex = 0;
            this.filePercentLabel.Text = StringTable.GetString218();
            // 
            // totalProgressBar (Total Progress Bar)
            // 
            this.totalProgressBar.BackgroundImage = ImageResources.CurrentProgress;
            this.totalProgressBar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.totalProgressBar.Location = new System.Drawing.Point(12, 36);
            this.totalProgressBar.Name = StringTable.GetString220();
            this.totalProgressBar.Size = new System.Drawing.Size(670, 12);
            this.totalProgressBar.TabIndex = 7;
            this.totalProgressBar.TabStop = false;
            // 
            // statusLabel (Status Text Label)
            // 
            this.statusLabel.BackColor = System.Drawing.Color.Transparent;
            this.statusLabel.ForeColor = System.Drawing.Color.LightSteelBlue;
            this.statusLabel.Location = new System.Drawing.Point(12, 2);
            this.statusLabel.Name = StringTable.GetString221();
            this.statusLabel.Size = new System.Drawing.Size(678, 15);
            this.statusLabel.TabIndex = 0;
            this.statusLabel.Text = StringTable.GetString222();
            this.statusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // fileProgressBar (File Progress Bar)
            // 
            this.fileProgressBar.BackgroundImage = ImageResources.CompleteProgress;
            this.fileProgressBar.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.fileProgressBar.Location = new System.Drawing.Point(12, 20);
            this.fileProgressBar.Name = StringTable.GetString223();
            this.fileProgressBar.Size = new System.Drawing.Size(670, 12);
            this.fileProgressBar.TabIndex = 6;
            this.fileProgressBar.TabStop = false;
            // 
            // playButton (Play Button)
            // 
            this.playButton.BackColor = System.Drawing.Color.Transparent;
            this.playButton.BackgroundImage = ImageResources.Jugar_n;
            this.playButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.playButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.playButton.FlatAppearance.BorderSize = 0;
            this.playButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.playButton.Font = new System.Drawing.Font(StringTable.GetString211(), 14F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.playButton.ForeColor = System.Drawing.Color.LightSteelBlue;
            this.playButton.Location = new System.Drawing.Point(872, 517);
            this.playButton.Name = StringTable.GetString224();
            this.playButton.Size = new System.Drawing.Size(146, 53);
            this.playButton.TabIndex = 0;
            this.playButton.TabStop = false;
            this.playButton.Tag = StringTable.GetString92();
            this.playButton.Text = StringTable.GetString166();
            this.playButton.UseVisualStyleBackColor = false;
            this.playButton.Click += new System.EventHandler(this.PlayButton_Click);
            // 
            // webView (WebView2)
            // 
            this.webView.Location = new System.Drawing.Point(6, 30);
            this.webView.MinimumSize = new System.Drawing.Size(20, 20);
            this.webView.Name = StringTable.GetString225();
            this.webView.Size = new System.Drawing.Size(1012, 481);
            this.webView.TabIndex = 0;
            this.webView.TabStop = false;
            this.webView.Visible = false;
            // 
            // mainPictureBox (MainImage)
            // 
            this.mainPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.mainPictureBox.BackgroundImage = ImageResources.MainImage;
            this.mainPictureBox.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.mainPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.mainPictureBox.Location = new System.Drawing.Point(6, 30);
            this.mainPictureBox.Name = StringTable.GetString226();
            this.mainPictureBox.Size = new System.Drawing.Size(1012, 481);
            this.mainPictureBox.TabIndex = 5;
            this.mainPictureBox.TabStop = false;
            // 
            // titleBarPanel (Title Bar Panel)
            // 
            this.titleBarPanel.BackColor = System.Drawing.Color.Transparent;
            this.titleBarPanel.Controls.Add(this.titleLabel);
            this.titleBarPanel.Controls.Add(this.logoPictureBox);
            this.titleBarPanel.Controls.Add(this.configPictureBox);
            this.titleBarPanel.Controls.Add(this.closePictureBox);
            this.titleBarPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.titleBarPanel.Location = new System.Drawing.Point(0, 0);
            this.titleBarPanel.Name = StringTable.GetString227();
            this.titleBarPanel.Size = new System.Drawing.Size(1024, 29);
            this.titleBarPanel.TabIndex = 6;
            this.titleBarPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TitleBar_MouseDown);
            // 
            // LauncherForm (Main Form)
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(12, 15, 12); // Dark background
            this.BackgroundImage = ImageResources.MainBackground;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(1024, 576);
            this.Controls.Add(this.playButton);
            this.Controls.Add(this.messagePanel);
            this.Controls.Add(this.gameLogoPictureBox);
            this.Controls.Add(this.webView); // WebView2 as background (hidden)
            this.Controls.Add(this.mainPictureBox); // MainImage
            this.Controls.Add(this.titleBarPanel);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font(StringTable.GetString211(), 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ForeColor = System.Drawing.Color.LightSteelBlue;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject(StringTable.GetString228())));
            this.Margin = new System.Windows.Forms.Padding(5, 3, 5, 3);
            this.MaximizeBox = false;
            this.Name = StringTable.GetString229();
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = StringTable.GetString84();
            this.Load += new System.EventHandler(this.LauncherForm_Load);
            ((System.ComponentModel.ISupportInitialize)this.logoPictureBox).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.configPictureBox).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.closePictureBox).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.gameLogoPictureBox).EndInit();
            this.messagePanel.ResumeLayout(false);
            this.messagePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.totalProgressBar).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.fileProgressBar).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.mainPictureBox).EndInit();
            this.titleBarPanel.ResumeLayout(false);
            this.titleBarPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Registered with the settings store during Load and called with each newly chosen
        /// language.
        /// </summary>
        private void ApplyLanguage(string language)
        {
            LanguageSwitcher.Apply(this, language);
        }
    }
}
