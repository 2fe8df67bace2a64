/*
 * A borderless WinForms launcher window that builds its controls in InitializeComponent and then,
 * on Load, styles the buttons, applies the language, subscribes to language changes, starts the
 * WebView2 host and refreshes the server status. The Update button, the options dialog's Retry
 * result and the context menu on UpdateButton all report through OnProgress, which sets the status
 * text and the segmented progress bar. Because the form has no system caption, dragging the title
 * panel moves the window through Win32 calls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using App.Resources;

namespace App.Launcher;

public class LauncherForm4 : Form
{
    private WebViewHost webViewHost;

    /// <summary>
    /// Win32 message for a mouse press outside the client area. With HTCAPTION it makes Windows
    /// treat a press on the title panel as a press on the caption.
    /// </summary>
    private const int WM_NCLBUTTONDOWN = 161;

    private const int HTCAPTION = 2;

    private IContainer components;

    private Panel titlePanel;

    private Label titleLabel;

    private Panel webPanel;

    private WebView2 webView;

    public Label StatusLabel;

    private Panel progressPanel;

    private SegmentedProgressBar progressBar;

    private RoundedPanel buttonPanel;

    public Button OptionsButton;

    public Button UpdateButton;

    public Button ExitButton;

    [DllImport("user32.dll", EntryPoint = "ReleaseCapture")]
    public static extern bool ReleaseCapture();

    [DllImport("user32.dll", EntryPoint = "SendMessage")]
    public static extern nint SendMessage(nint hWnd, int msg, int wParam, int lParam);

    public LauncherForm4()
    {
        InitializeComponent();
        // This call must follow InitializeComponent because it writes to titleLabel and webView,
        // which are null before then.
        this.ApplyWindowInfo();
    }

    private void LauncherForm4_Load(object sender, EventArgs e)
    {
        ApplyButtonStyles();
        // The saved language is used first, and the string-table default applies only when the
        // saved value is null.
        string language = SettingsStore.Instance.Current.Language ?? StringTable.GetString88();
        LanguageSwitcher.Apply(this, language);
        SettingsStore.Instance.AddLanguageChangedHandler(this.OnLanguageChanged);

        webViewHost = new WebViewHost(webView);
        // This call is not awaited, so Load carries on while WebView2 initializes.
        webViewHost.InitializeAsync();

        ServerStatus.RefreshStatusAsync(StatusLabel);
        ContextMenuHelper.AttachContextMenu(UpdateButton, this.OnProgress);
    }

    private async void OptionsButton_Click(object sender, EventArgs e)
    {
        DialogResult dialogResult;
        // The form is hidden by opacity while the modal dialog is open and is restored after it
        // closes, whatever result the dialog returns.
        Opacity = 0.0;
        using (OptionsForm4 optionsForm = new OptionsForm4())
        {
            dialogResult = optionsForm.ShowDialog(this);
        }

        Opacity = 1.0;

        // A Retry result starts the same progress-reporting run that the context menu on
        // UpdateButton uses.
        if (dialogResult == DialogResult.Retry)
        {
            await ContextMenuHelper.RunWithProgressAsync(UpdateButton, this.OnProgress);
        }
    }

    private async void UpdateButton_Click(object sender, EventArgs e)
    {
        await UpdateRunner.RunUpdateAsync(UpdateButton, StatusLabel, this.OnProgress);
    }

    private void ExitButton_Click(object sender, EventArgs e)
    {
        Application.Exit();
    }

    private void ApplyWindowInfo()
    {
        WindowInfo current = WindowInfoProvider.Current;
        if (!string.IsNullOrWhiteSpace(current.WindowTitle))
        {
            Text = current.WindowTitle;
            titleLabel.Text = current.WindowTitle;
        }

        webView.Visible = false;
    }

    private void ApplyButtonStyles()
    {
        ButtonStyler.Apply(UpdateButton, ImageResources.Button_n, ImageResources.Button_d, ImageResources.Button_h, ImageResources.Button_h);
        ButtonStyler.Apply(OptionsButton, ImageResources.Button_n, ImageResources.Button_d, ImageResources.Button_h, ImageResources.Button_h);
        ButtonStyler.Apply(ExitButton, ImageResources.Button_n, ImageResources.Button_d, ImageResources.Button_h, ImageResources.Button_h);
    }

    private void OnProgress(DownloadProgress progress)
    {
        // A null or empty key leaves the previous status text in place.
        if (!string.IsNullOrEmpty(progress.StatusKey))
        {
            StatusLabel.Text = LanguageSwitcher.Translate(progress.StatusKey, SettingsStore.Instance.Current.Language, progress.Args);
        }

        // A total of zero or less skips the bar, which avoids dividing by zero. For example, 512
        // of 2048 bytes gives 0.25 × 100 = 25, and clamping keeps any overshoot at 100.
        if (progress.TotalBytes > 0)
        {
            int value = (int)((double)progress.TotalBytesDownloaded / progress.TotalBytes * 100.0);
            value = Math.Min(100, Math.Max(0, value));
            progressBar.Value = value;
        }
    }

    private void TitlePanel_MouseDown(object sender, MouseEventArgs e)
    {
        if (e.Button == MouseButtons.Left)
        {
            // Mouse capture is released first so that Windows can run its own move loop from the
            // caption hit.
            ReleaseCapture();
            SendMessage(Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
        }
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(LauncherForm4));
        titlePanel = new System.Windows.Forms.Panel();
        titleLabel = new System.Windows.Forms.Label();
        webPanel = new System.Windows.Forms.Panel();
        webView = new Microsoft.Web.WebView2.WinForms.WebView2();
        progressPanel = new System.Windows.Forms.Panel();
        progressBar = new SegmentedProgressBar();
        StatusLabel = new System.Windows.Forms.Label();
        buttonPanel = new RoundedPanel();
        OptionsButton = new System.Windows.Forms.Button();
        UpdateButton = new System.Windows.Forms.Button();
        ExitButton = new System.Windows.Forms.Button();
        titlePanel.SuspendLayout();
        webPanel.SuspendLayout();
        progressPanel.SuspendLayout();
        buttonPanel.SuspendLayout();
        this.SuspendLayout();
        titlePanel.BackColor = System.Drawing.Color.Transparent;
        titlePanel.Controls.Add(titleLabel);
        titlePanel.Dock = System.Windows.Forms.DockStyle.Top;
        titlePanel.Font = new System.Drawing.Font(StringTable.GetString275(), 9f);
        titlePanel.Location = new System.Drawing.Point(0, 0);
        titlePanel.Name = StringTable.GetString227();
        titlePanel.Size = new System.Drawing.Size(450, 26);
        titlePanel.TabIndex = 0;
        titlePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(TitlePanel_MouseDown);
        titleLabel.AutoSize = true;
        titleLabel.Font = new System.Drawing.Font(StringTable.GetString275(), 9f, System.Drawing.FontStyle.Bold);
        titleLabel.Location = new System.Drawing.Point(5, 5);
        titleLabel.Name = StringTable.GetString212();
        titleLabel.Size = new System.Drawing.Size(125, 15);
        titleLabel.TabIndex = 0;
        titleLabel.Text = StringTable.GetString84();
        webPanel.BackColor = System.Drawing.SystemColors.Control;
        webPanel.BackgroundImage = ImageResources.MainImage;
        webPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
        webPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        webPanel.Controls.Add(webView);
        webPanel.Location = new System.Drawing.Point(6, 31);
        webPanel.Name = StringTable.GetString296();
        webPanel.Size = new System.Drawing.Size(437, 327);
        webPanel.TabIndex = 0;
        webView.Dock = System.Windows.Forms.DockStyle.Fill;
        webView.Location = new System.Drawing.Point(0, 0);
        webView.MinimumSize = new System.Drawing.Size(20, 20);
        webView.Name = StringTable.GetString225();
        webView.Size = new System.Drawing.Size(433, 323);
        webView.TabIndex = 0;
        webView.TabStop = false;
        webView.Visible = false;
        progressPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
        progressPanel.Controls.Add(progressBar);
        progressPanel.Location = new System.Drawing.Point(6, 362);
        progressPanel.Name = StringTable.GetString297();
        progressPanel.Size = new System.Drawing.Size(437, 22);
        progressPanel.TabIndex = 0;
        progressBar.Dock = System.Windows.Forms.DockStyle.Fill;
        progressBar.Font = new System.Drawing.Font(StringTable.GetString275(), 9f, System.Drawing.FontStyle.Bold);
        progressBar.ForeColor = System.Drawing.SystemColors.Highlight;
        progressBar.Location = new System.Drawing.Point(0, 0);
        progressBar.Maximum = 100;
        progressBar.Name = StringTable.GetString220();
        progressBar.SegmentCount = 20;
        progressBar.SegmentSpacing = 2;
        progressBar.Size = new System.Drawing.Size(433, 18);
        progressBar.TabIndex = 0;
        progressBar.TabStop = false;
        progressBar.Value = 0;
        StatusLabel.BackColor = System.Drawing.Color.Transparent;
        StatusLabel.Font = new System.Drawing.Font(StringTable.GetString298(), 7f, System.Drawing.FontStyle.Bold);
        StatusLabel.ForeColor = System.Drawing.Color.Black;
        StatusLabel.Location = new System.Drawing.Point(6, 387);
        StatusLabel.Margin = new System.Windows.Forms.Padding(0);
        StatusLabel.Name = StringTable.GetString221();
        StatusLabel.Size = new System.Drawing.Size(437, 15);
        StatusLabel.TabIndex = 0;
        StatusLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
        buttonPanel.BackColor = System.Drawing.SystemColors.ActiveBorder;
        buttonPanel.BorderColor = System.Drawing.SystemColors.ControlDark;
        buttonPanel.BorderThickness = 2;
        buttonPanel.Controls.Add(OptionsButton);
        buttonPanel.Controls.Add(UpdateButton);
        buttonPanel.Controls.Add(ExitButton);
        buttonPanel.Location = new System.Drawing.Point(96, 412);
        buttonPanel.Name = StringTable.GetString303();
        buttonPanel.Radius = 10;
        buttonPanel.Size = new System.Drawing.Size(257, 41);
        buttonPanel.TabIndex = 1;
        OptionsButton.BackColor = System.Drawing.Color.Transparent;
        OptionsButton.BackgroundImage = ((System.Drawing.Image)(componentResourceManager.GetObject(StringTable.GetString304())));
        OptionsButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
        OptionsButton.Cursor = System.Windows.Forms.Cursors.Hand;
        OptionsButton.FlatAppearance.BorderSize = 0;
        OptionsButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
        OptionsButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
        OptionsButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        OptionsButton.Font = new System.Drawing.Font(StringTable.GetString275(), 9f, System.Drawing.FontStyle.Bold);
        OptionsButton.Location = new System.Drawing.Point(14, 5);
        OptionsButton.Name = StringTable.GetString213();
        OptionsButton.Size = new System.Drawing.Size(67, 31);
        OptionsButton.TabIndex = 1;
        OptionsButton.Tag = StringTable.GetString96();
        OptionsButton.Text = StringTable.GetString168();
        OptionsButton.UseVisualStyleBackColor = false;
        OptionsButton.Click += new System.EventHandler(OptionsButton_Click);
        UpdateButton.BackColor = System.Drawing.Color.Transparent;
        UpdateButton.BackgroundImage = ((System.Drawing.Image)(componentResourceManager.GetObject(StringTable.GetString305())));
        UpdateButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
        UpdateButton.Cursor = System.Windows.Forms.Cursors.Hand;
        UpdateButton.FlatAppearance.BorderSize = 0;
        UpdateButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
        UpdateButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
        UpdateButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        UpdateButton.Font = new System.Drawing.Font(StringTable.GetString275(), 9f, System.Drawing.FontStyle.Bold);
        UpdateButton.Location = new System.Drawing.Point(95, 5);
        UpdateButton.Name = StringTable.GetString224();
        UpdateButton.Size = new System.Drawing.Size(67, 31);
        UpdateButton.TabIndex = 2;
        UpdateButton.Tag = StringTable.GetString92();
        UpdateButton.Text = StringTable.GetString166();
        UpdateButton.UseVisualStyleBackColor = false;
        UpdateButton.Click += new System.EventHandler(UpdateButton_Click);
        ExitButton.BackColor = System.Drawing.Color.Transparent;
        ExitButton.BackgroundImage = ((System.Drawing.Image)(componentResourceManager.GetObject(StringTable.GetString277())));
        ExitButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
        ExitButton.Cursor = System.Windows.Forms.Cursors.Hand;
        ExitButton.FlatAppearance.BorderSize = 0;
        ExitButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
        ExitButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
        ExitButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
        ExitButton.Font = new System.Drawing.Font(StringTable.GetString275(), 9f, System.Drawing.FontStyle.Bold);
        ExitButton.Location = new System.Drawing.Point(176, 5);
        ExitButton.Name = StringTable.GetString246();
        ExitButton.Size = new System.Drawing.Size(67, 31);
        ExitButton.TabIndex = 3;
        ExitButton.Tag = StringTable.GetString94();
        ExitButton.Text = StringTable.GetString167();
        ExitButton.UseVisualStyleBackColor = false;
        ExitButton.Click += new System.EventHandler(ExitButton_Click);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
        this.BackgroundImage = ImageResources.MainBackground;
        this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
        this.ClientSize = new System.Drawing.Size(450, 458);
        this.Controls.Add(StatusLabel);
        this.Controls.Add(progressPanel);
        this.Controls.Add(buttonPanel);
        this.Controls.Add(webPanel);
        this.Controls.Add(titlePanel);
        this.Font = new System.Drawing.Font(StringTable.GetString275(), 9f);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
        this.Icon = ((System.Drawing.Icon)(componentResourceManager.GetObject(StringTable.GetString228())));
        this.MaximizeBox = false;
        this.Name = StringTable.GetString229();
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = StringTable.GetString84();
        this.Load += new System.EventHandler(LauncherForm4_Load);
        titlePanel.ResumeLayout(false);
        titlePanel.PerformLayout();
        webPanel.ResumeLayout(false);
        progressPanel.ResumeLayout(false);
        buttonPanel.ResumeLayout(false);
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Registered with SettingsStore in Load, this handler reapplies the new language to this form.
    /// </summary>
    private void OnLanguageChanged(string language)
    {
        LanguageSwitcher.Apply(this, language);
    }
}
