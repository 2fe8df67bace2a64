/*
 * A borderless launcher window that shows a hidden web view, a segmented progress bar, a status
 * line and three image-styled buttons. The constructor builds the controls and then applies the
 * configured window title. Load styles the buttons, applies the saved or default language,
 * subscribes to later language changes, and starts web view setup and the server status refresh.
 * The Options and Update buttons, and the update button's context menu, report through OnProgress,
 * which writes translated status text and a percentage to the bar. Dragging the top bar moves the
 * window.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using App.Resources;

namespace App.Launcher {

  public class MainForm : Form {
    private const int WM_NCLBUTTONDOWN = 161;
    private const int HT_CAPTION       = 2;

    private WebViewHost     webViewHost;
    private IContainer      components;
    private Panel           TopBar;
    private Label           LabelTitle;
    private Panel           WebPanel;
    private Microsoft.Web.WebView2.WinForms.WebView2 WebView;
    private Panel           BottomBarPanel;
    private SegmentedProgressBar progressBar;
    public Button          OptionsButton;
    public Button          UpdateButton;
    public Button          ExitButton;
    public Label           LabelStatus;

    [DllImport( "user32.dll", EntryPoint = "ReleaseCapture" )]
    public static extern bool ReleaseCapture();

    [DllImport( "user32.dll", EntryPoint = "SendMessage" )]
    public static extern IntPtr SendMessage( IntPtr hWnd, int msg, int wParam, int lParam );

    public MainForm() {
      InitializeComponent();
      // Must follow InitializeComponent, because it writes to LabelTitle and WebView, which are
      // null until then.
      ApplyWindowInfo();
    }

    private void MainForm_Load( object sender, EventArgs e ) {
      StyleButtons();
      // With no saved language, falls back to the string table default.
      var lang = SettingsStore.Instance.Current.Language ?? StringTable.GetString88();
      LanguageSwitcher.Apply( this, lang );
      SettingsStore.Instance.AddLanguageChangedHandler( OnLanguageChanged );

      webViewHost = new WebViewHost( WebView );
      webViewHost.InitializeAsync();
      ServerStatus.RefreshStatusAsync( LabelStatus );
      ContextMenuHelper.AttachContextMenu( UpdateButton, OnProgress );
    }

    private async void OptionsButton_Click( object sender, EventArgs e ) {
      // Opacity 0 hides the main window while the modal options dialog is open. It is restored
      // whatever the dialog returns; only Retry starts a run with progress.
      Opacity = 0d;
      DialogResult result;
      using ( var options = new OptionsForm4() ) {
        result = options.ShowDialog( this );
      }
      Opacity = 1d;

      if ( result == DialogResult.Retry ) {
        await ContextMenuHelper.RunWithProgressAsync( UpdateButton, OnProgress );
      }
    }

    private async void UpdateButton_Click( object sender, EventArgs e ) {
      await UpdateRunner.RunUpdateAsync( UpdateButton, LabelStatus, OnProgress );
    }

    private void ExitButton_Click( object sender, EventArgs e ) {
      Application.Exit();
    }

    private void ApplyWindowInfo()
    {
      WindowInfo info = WindowInfoProvider.Current;
      // A blank or whitespace title keeps the designer text.
      if ( !string.IsNullOrWhiteSpace( info.WindowTitle ) )
      {
        Text              = info.WindowTitle;
        LabelTitle.Text   = info.WindowTitle;
      }

      WebView.Visible = false;
    }

    private void StyleButtons() {
      ButtonStyler.Apply( UpdateButton, ImageResources.Button_n, ImageResources.Button_d, ImageResources.Button_h, ImageResources.Button_h );
      ButtonStyler.Apply( OptionsButton, ImageResources.Button_n, ImageResources.Button_d, ImageResources.Button_h, ImageResources.Button_h );
      ButtonStyler.Apply( ExitButton, ImageResources.Button_n, ImageResources.Button_d, ImageResources.Button_h, ImageResources.Button_h );
    }

    private void OnProgress( DownloadProgress progress ) {
      if ( !string.IsNullOrEmpty( progress.StatusKey ) )
        LabelStatus.Text = LanguageSwitcher.Translate( progress.StatusKey, SettingsStore.Instance.Current.Language, progress.Args );

      // A total of zero or less skips the bar, avoiding a division by zero; the bar keeps its last
      // value. For example, 512 of 2048 bytes gives 25.
      if ( progress.TotalBytes > 0L ) {
        int pct = ( int )( ( double )progress.TotalBytesDownloaded / progress.TotalBytes * 100d );
        // Clamped to 0..100 to match progressBar.Maximum, so a downloaded count above the total or
        // below zero never reaches the bar.
        pct = Math.Min( 100, Math.Max( 0, pct ) );
        progressBar.Value = pct;
      }
    }

    /// <summary>
    /// With no system title bar, releasing capture and sending a caption button-down hands the drag
    /// to Windows' own move loop.
    /// </summary>
    private void TopBar_MouseDown( object sender, MouseEventArgs e ) {
      if ( e.Button == MouseButtons.Left ) {
        ReleaseCapture();
        SendMessage( Handle, WM_NCLBUTTONDOWN, HT_CAPTION, 0 );
      }
    }

    protected override void Dispose( bool disposing ) {
      if ( disposing && components != null ) {
        components.Dispose();
      }

      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code

    private void InitializeComponent() {
      ComponentResourceManager resources = new ComponentResourceManager( typeof( MainForm ) );
      TopBar           = new Panel();
      LabelTitle       = new Label();
      WebPanel         = new Panel();
      WebView          = new Microsoft.Web.WebView2.WinForms.WebView2();
      BottomBarPanel   = new Panel();
      progressBar      = new SegmentedProgressBar();
      OptionsButton    = new Button();
      UpdateButton     = new Button();
      ExitButton       = new Button();
      LabelStatus      = new Label();
      TopBar.SuspendLayout();
      WebPanel.SuspendLayout();
      BottomBarPanel.SuspendLayout();
      SuspendLayout();
      // 
      // صف البداية: TopBar (عرض كامل 450، ارتفاع 26)
      // 
      TopBar.BackColor = Color.Transparent;
      TopBar.Controls.Add( LabelTitle );
      TopBar.Dock      = DockStyle.Top;
      TopBar.Font      = new Font( StringTable.GetString275(), 9F );
      TopBar.Location  = new Point( 0, 0 );
      TopBar.Name      = StringTable.GetString227();
      TopBar.Size      = new Size( 450, 26 );
      TopBar.TabIndex  = 0;
      TopBar.MouseDown += new MouseEventHandler( TopBar_MouseDown );
      // 
      // LabelTitle
      // 
      LabelTitle.AutoSize           = true;
      LabelTitle.Font               = new Font( StringTable.GetString275(), 9F, FontStyle.Bold );
      LabelTitle.ForeColor          = SystemColors.Control;
      LabelTitle.Location           = new Point( 5, 5 );
      LabelTitle.Name               = StringTable.GetString212();
      LabelTitle.Size               = new Size(125, 15);
      LabelTitle.TabIndex           = 0;
      LabelTitle.Text               = StringTable.GetString84();
      // 
      // WebPanel
      // 
      WebPanel.BackColor = SystemColors.Control;
      WebPanel.BackgroundImage = ImageResources.MainImage;
      WebPanel.BackgroundImageLayout = ImageLayout.Stretch;
      WebPanel.BorderStyle                     = BorderStyle.Fixed3D;
      WebPanel.Controls.Add( WebView );
      WebPanel.Location                = new Point(6, 32);
      WebPanel.Name                    = StringTable.GetString296();
      WebPanel.Size                    = new Size(437, 327);
      WebPanel.TabIndex                = 0;
      // 
      // WebView
      // 
      WebView.Dock            = DockStyle.Fill;
      WebView.Location        = new Point( 0, 0 );
      WebView.MinimumSize     = new Size( 20, 20 );
      WebView.Name            = StringTable.GetString225();
      WebView.Size            = new Size(433, 323);
      WebView.TabIndex        = 0;
      WebView.TabStop         = false;
      WebView.Visible         = false;
      // 
      // BottomBarPanel
      // 
      BottomBarPanel.BackColor = Color.Transparent;
      BottomBarPanel.BorderStyle = BorderStyle.Fixed3D;
      BottomBarPanel.Controls.Add( progressBar );
      BottomBarPanel.Location  = new Point(6, 365);
      BottomBarPanel.Name      = StringTable.GetString297();
      BottomBarPanel.Size      = new Size(437, 22);
      BottomBarPanel.TabIndex  = 0;
      // 
      // progressBar
      // 
      progressBar.BackColor = Color.FromArgb(34, 34, 34);
      progressBar.Dock                = DockStyle.Fill;
      progressBar.Font                = new Font( StringTable.GetString275(), 9F, FontStyle.Bold );
      progressBar.ForeColor           = SystemColors.ActiveCaption;
      progressBar.Location            = new Point(0, 0);
      progressBar.Maximum             = 100;
      progressBar.Name                = StringTable.GetString220();
      progressBar.SegmentCount        = 20;
      progressBar.SegmentSpacing      = 2;
      progressBar.Size                = new Size(433, 18);
      progressBar.TabIndex            = 0;
      progressBar.TabStop             = false;
      progressBar.Value               = 0;
      // 
      // OptionsButton
      // 
      OptionsButton.BackColor = Color.Transparent;
      OptionsButton.BackgroundImage = ImageResources.Button_n;
      OptionsButton.BackgroundImageLayout   = ImageLayout.Stretch;
      OptionsButton.Cursor                  = Cursors.Hand;
      OptionsButton.FlatAppearance.BorderSize = 0;
      OptionsButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      OptionsButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      OptionsButton.FlatStyle               = FlatStyle.Flat;
      OptionsButton.Font                    = new Font( StringTable.GetString275(), 9F, FontStyle.Bold );
      OptionsButton.ForeColor               = SystemColors.Control;
      OptionsButton.Location                = new Point(46, 407);
      OptionsButton.Name                    = StringTable.GetString213();
      OptionsButton.Size                    = new Size(90, 28);
      OptionsButton.TabIndex                = 1;
      OptionsButton.Tag                     = StringTable.GetString96();
      OptionsButton.Text                    = StringTable.GetString168();
      OptionsButton.TextAlign               = ContentAlignment.TopCenter;
      OptionsButton.UseVisualStyleBackColor = false;
      OptionsButton.Click                   += new EventHandler(OptionsButton_Click);
      // 
      // UpdateButton
      // 
      UpdateButton.BackColor = Color.Transparent;
      UpdateButton.BackgroundImage = ImageResources.Button_n;
      UpdateButton.BackgroundImageLayout    = ImageLayout.Stretch;
      UpdateButton.Cursor                   = Cursors.Hand;
      UpdateButton.FlatAppearance.BorderSize = 0;
      UpdateButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      UpdateButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      UpdateButton.FlatStyle                = FlatStyle.Flat;
      UpdateButton.Font                     = new Font( StringTable.GetString275(), 9F, FontStyle.Bold );
      UpdateButton.ForeColor                = SystemColors.Control;
      UpdateButton.Location                 = new Point(221, 407);
      UpdateButton.Name                     = StringTable.GetString224();
      UpdateButton.Size                     = new Size(90, 28);
      UpdateButton.TabIndex                 = 2;
      UpdateButton.Tag                      = StringTable.GetString92();
      UpdateButton.Text                     = StringTable.GetString166();
      UpdateButton.TextAlign                = ContentAlignment.TopCenter;
      UpdateButton.UseVisualStyleBackColor  = false;
      UpdateButton.Click                    += new EventHandler(UpdateButton_Click);
      // 
      // ExitButton
      // 
      ExitButton.BackColor = Color.Transparent;
      ExitButton.BackgroundImage = ImageResources.Button_n;
      ExitButton.BackgroundImageLayout      = ImageLayout.Stretch;
      ExitButton.Cursor                     = Cursors.Hand;
      ExitButton.FlatAppearance.BorderSize  = 0;
      ExitButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
      ExitButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
      ExitButton.FlatStyle                  = FlatStyle.Flat;
      ExitButton.Font                       = new Font( StringTable.GetString275(), 9F, FontStyle.Bold );
      ExitButton.ForeColor                  = SystemColors.Control;
      ExitButton.Location                   = new Point(311, 407);
      ExitButton.Name                       = StringTable.GetString246();
      ExitButton.Size                       = new Size(90, 28);
      ExitButton.TabIndex                   = 3;
      ExitButton.Tag                        = StringTable.GetString94();
      ExitButton.Text                       = StringTable.GetString167();
      ExitButton.TextAlign                  = ContentAlignment.TopCenter;
      ExitButton.UseVisualStyleBackColor    = false;
      ExitButton.Click                      += new EventHandler(ExitButton_Click);
      // 
      // LabelStatus
      // 
      LabelStatus.BackColor    = Color.Transparent;
      LabelStatus.Font         = new Font( StringTable.GetString298(), 7F, FontStyle.Bold );
      LabelStatus.ForeColor    = Color.White;
      LabelStatus.Location     = new Point( 6,  390 );
      LabelStatus.Margin     = new Padding( 0 );
      LabelStatus.Name         = StringTable.GetString221();
      LabelStatus.Size         = new Size( 437, 15 );
      LabelStatus.TabIndex     = 0;
      LabelStatus.TextAlign    = ContentAlignment.MiddleCenter;
      // 
      // الـ Form
      // 
      AutoScaleMode         = AutoScaleMode.None;
      BackgroundImage       = ImageResources.MainBackground;
      BackgroundImageLayout = ImageLayout.Stretch;
      ClientSize            = new Size(450, 436);
      Controls.Add( LabelStatus );
      Controls.Add( BottomBarPanel );
      Controls.Add( ExitButton );
      Controls.Add( UpdateButton );
      Controls.Add( OptionsButton );
      Controls.Add( WebPanel );
      Controls.Add( TopBar );
      Font                  = new Font( StringTable.GetString275(), 9F );
      FormBorderStyle       = FormBorderStyle.None;
      Icon                  = ( Icon )resources.GetObject( StringTable.GetString228() );
      MaximizeBox           = false;
      Name                  = StringTable.GetString229();
      StartPosition         = FormStartPosition.CenterScreen;
      Text                  = StringTable.GetString84();
      Load                  += new EventHandler( MainForm_Load );
      TopBar.ResumeLayout(false);
      TopBar.PerformLayout();
      WebPanel.ResumeLayout(false);
      BottomBarPanel.ResumeLayout(false);
      ResumeLayout(false);
    }

    #endregion

    /// <summary>
    /// Registered in Load, and re-applies the new language to every control on the form.
    /// </summary>
    private void OnLanguageChanged( string lang ) => LanguageSwitcher.Apply( this, lang );
  }
}
