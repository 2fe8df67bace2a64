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
    private Panel           TransparentCover;
    private Microsoft.Web.WebView2.WinForms.WebView2 WebView;
    private Panel           BottomBarPanel;
    private SegmentedProgressBar progress;
    public Button          Button2;
    public Button          Button1;
    public Button          Button3;
    public Label           LabelStatus;

    [DllImport( "user32.dll", EntryPoint = "ReleaseCapture" )]
    public static extern bool ReleaseCapture();

    [DllImport( "user32.dll", EntryPoint = "SendMessage" )]
    public static extern IntPtr SendMessage( IntPtr hWnd, int msg, int wParam, int lParam );

    public MainForm() {
      InitializeComponent();
      ApplyWindowInfo();
    }

    private void MainForm_Load( object sender, EventArgs e ) {
      StyleButtons();
      var lang = SettingsStore.Instance.Current.Language ?? StringTable.GetString88();
      LanguageSwitcher.Apply( this, lang );
      // Registers for later language changes, which reapply the texts to this form.
      SettingsStore.Instance.AddLanguageChangedHandler( new Action<string>( OnLanguageChanged ) );

      webViewHost = new WebViewHost( WebView );
      // Not awaited, so loading continues while the web view initialises.
      webViewHost.InitializeAsync();
      ServerStatus.RefreshStatusAsync( LabelStatus );
      ContextMenuHelper.AttachContextMenu( Button1, new Action<DownloadProgress>( OnProgress ) );
    }

    private async void OptionsButton_Click( object sender, EventArgs e ) {
      // Hides the form while the options dialog is open and shows it again after the dialog is
      // disposed.
      Opacity = 0d;
      DialogResult res;
      using ( var options = new OptionsForm4() ) {
        res = options.ShowDialog( this );
      }
      Opacity = 1d;

      // Retry from the options dialog starts a run through the update button with progress
      // reporting.
      if ( res == DialogResult.Retry ) {
        await ContextMenuHelper.RunWithProgressAsync( Button1, new Action<DownloadProgress>( OnProgress ) );
      }
    }

    private async void UpdateButton_Click( object sender, EventArgs e ) {
      await UpdateRunner.RunUpdateAsync( Button1, LabelStatus, new Action<DownloadProgress>( OnProgress ) );
    }

    private void ExitButton_Click( object sender, EventArgs e ) {
      Application.Exit();
    }

    private void ApplyWindowInfo()
    {
      WindowInfo info = WindowInfoProvider.Current;
      // A blank title keeps the designer's default text.
      if ( !string.IsNullOrWhiteSpace( info.WindowTitle ) )
      {
        Text              = info.WindowTitle;
        LabelTitle.Text   = info.WindowTitle;
      }

      WebView.Visible = false;
    }

    private void StyleButtons() {
      ButtonStyler.Apply( Button1, ImageResources.Button_n, ImageResources.Button_d, ImageResources.Button_h, ImageResources.Button_h );
      ButtonStyler.Apply( Button2, ImageResources.Button_n, ImageResources.Button_d, ImageResources.Button_h, ImageResources.Button_h );
      ButtonStyler.Apply( Button3, ImageResources.Button_n, ImageResources.Button_d, ImageResources.Button_h, ImageResources.Button_h );
    }

    private void OnProgress( DownloadProgress e ) {
      if ( !string.IsNullOrEmpty( e.StatusKey ) )
        LabelStatus.Text = LanguageSwitcher.Translate( e.StatusKey, SettingsStore.Instance.Current.Language, e.Args );

      // A zero or unknown total leaves the bar at its last value and avoids dividing by zero.
      if ( e.TotalBytes > 0L ) {
        // Computes in double so large byte counts don't overflow int. For example, 3,000,000 of
        // 12,000,000 bytes gives 25.
        int pct = ( int )( ( double )e.TotalBytesDownloaded / ( double )e.TotalBytes * 100d );
        // Clamped to 0..100 to match progress.Maximum, so a downloaded count above the total or
        // below zero never reaches the bar.
        pct = Math.Min( 100, Math.Max( 0, pct ) );
        progress.Value = pct;
      }
    }

    private void TopBar_MouseDown( object sender, MouseEventArgs e ) {
      if ( e.Button == MouseButtons.Left ) {
        // Releasing the mouse capture and then sending a caption click to the form lets Windows
        // run a normal window drag on this borderless form.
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
      TransparentCover = new Panel();
      WebView          = new Microsoft.Web.WebView2.WinForms.WebView2();
      BottomBarPanel   = new Panel();
      progress         = new SegmentedProgressBar();
      Button2          = new Button();
      Button1          = new Button();
      Button3          = new Button();
      LabelStatus      = new Label();
      TopBar.SuspendLayout();
      TransparentCover.SuspendLayout();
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
      // TransparentCover
      // 
      TransparentCover.BackColor = SystemColors.Control;
      TransparentCover.BackgroundImage = ImageResources.MainImage;
      TransparentCover.BackgroundImageLayout = ImageLayout.Stretch;
      TransparentCover.BorderStyle             = BorderStyle.Fixed3D;
      TransparentCover.Controls.Add( WebView );
      TransparentCover.Location        = new Point(6, 32);
      TransparentCover.Name            = StringTable.GetString296();
      TransparentCover.Size            = new Size(437, 327);
      TransparentCover.TabIndex        = 0;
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
      BottomBarPanel.Controls.Add( progress );
      BottomBarPanel.Location  = new Point(6, 365);
      BottomBarPanel.Name      = StringTable.GetString297();
      BottomBarPanel.Size      = new Size(437, 22);
      BottomBarPanel.TabIndex  = 0;
      // 
      // progress
      // 
      progress.BackColor = Color.FromArgb(34, 34, 34);
      progress.Dock                   = DockStyle.Fill;
      progress.Font                   = new Font( StringTable.GetString275(), 9F, FontStyle.Bold );
      progress.ForeColor              = SystemColors.ActiveCaption;
      progress.Location               = new Point(0, 0);
      progress.Maximum                = 100;
      progress.Name                   = StringTable.GetString220();
      progress.SegmentCount           = 20;
      progress.SegmentSpacing         = 2;
      progress.Size                   = new Size(433, 18);
      progress.TabIndex               = 0;
      progress.TabStop                = false;
      progress.Value                  = 0;
      // 
      // Button2
      // 
      Button2.BackColor = Color.Transparent;
      Button2.BackgroundImage = ImageResources.Button_n;
      Button2.BackgroundImageLayout         = ImageLayout.Stretch;
      Button2.Cursor                        = Cursors.Hand;
      Button2.FlatAppearance.BorderSize     = 0;
      Button2.FlatAppearance.MouseDownBackColor = Color.Transparent;
      Button2.FlatAppearance.MouseOverBackColor = Color.Transparent;
      Button2.FlatStyle                     = FlatStyle.Flat;
      Button2.Font                          = new Font( StringTable.GetString275(), 9F, FontStyle.Bold );
      Button2.ForeColor                     = SystemColors.Control;
      Button2.Location                      = new Point(46, 407);
      Button2.Name                          = StringTable.GetString213();
      Button2.Size                          = new Size(90, 28);
      Button2.TabIndex                      = 1;
      Button2.Tag                           = StringTable.GetString96();
      Button2.Text                          = StringTable.GetString168();
      Button2.TextAlign                     = ContentAlignment.TopCenter;
      Button2.UseVisualStyleBackColor       = false;
      Button2.Click                         += new EventHandler(OptionsButton_Click);
      // 
      // Button1
      // 
      Button1.BackColor = Color.Transparent;
      Button1.BackgroundImage = ImageResources.Button_n;
      Button1.BackgroundImageLayout         = ImageLayout.Stretch;
      Button1.Cursor                        = Cursors.Hand;
      Button1.FlatAppearance.BorderSize     = 0;
      Button1.FlatAppearance.MouseDownBackColor = Color.Transparent;
      Button1.FlatAppearance.MouseOverBackColor = Color.Transparent;
      Button1.FlatStyle                     = FlatStyle.Flat;
      Button1.Font                          = new Font( StringTable.GetString275(), 9F, FontStyle.Bold );
      Button1.ForeColor                     = SystemColors.Control;
      Button1.Location                      = new Point(221, 407);
      Button1.Name                          = StringTable.GetString224();
      Button1.Size                          = new Size(90, 28);
      Button1.TabIndex                      = 2;
      Button1.Tag                           = StringTable.GetString92();
      Button1.Text                          = StringTable.GetString166();
      Button1.TextAlign                     = ContentAlignment.TopCenter;
      Button1.UseVisualStyleBackColor       = false;
      Button1.Click                         += new EventHandler(UpdateButton_Click);
      // 
      // Button3
      // 
      Button3.BackColor = Color.Transparent;
      Button3.BackgroundImage = ImageResources.Button_n;
      Button3.BackgroundImageLayout         = ImageLayout.Stretch;
      Button3.Cursor                        = Cursors.Hand;
      Button3.FlatAppearance.BorderSize     = 0;
      Button3.FlatAppearance.MouseDownBackColor = Color.Transparent;
      Button3.FlatAppearance.MouseOverBackColor = Color.Transparent;
      Button3.FlatStyle                     = FlatStyle.Flat;
      Button3.Font                          = new Font( StringTable.GetString275(), 9F, FontStyle.Bold );
      Button3.ForeColor                     = SystemColors.Control;
      Button3.Location                      = new Point(311, 407);
      Button3.Name                          = StringTable.GetString246();
      Button3.Size                          = new Size(90, 28);
      Button3.TabIndex                      = 3;
      Button3.Tag                           = StringTable.GetString94();
      Button3.Text                          = StringTable.GetString167();
      Button3.TextAlign                     = ContentAlignment.TopCenter;
      Button3.UseVisualStyleBackColor       = false;
      Button3.Click                         += new EventHandler(ExitButton_Click);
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
      Controls.Add( Button3 );
      Controls.Add( Button1 );
      Controls.Add( Button2 );
      Controls.Add( TransparentCover );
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
      TransparentCover.ResumeLayout(false);
      BottomBarPanel.ResumeLayout(false);
      ResumeLayout(false);
    }

    #endregion

    private void OnLanguageChanged( string lang ) => LanguageSwitcher.Apply( this, lang );
  }
}
