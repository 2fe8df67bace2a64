using App.Resources;

namespace App.Launcher {
    public class OptionsForm3 : System.Windows.Forms.Form {
        private System.ComponentModel.IContainer components;
        public System.Windows.Forms.Button OkButton;
        public new System.Windows.Forms.Button CancelButton;
        private System.Windows.Forms.GroupBox accountGroup;
        private System.Windows.Forms.Label accountLabel;
        private System.Windows.Forms.TextBox accountTextBox;
        private System.Windows.Forms.GroupBox videoGroup;
        private System.Windows.Forms.ComboBox resolutionComboBox;
        private System.Windows.Forms.CheckBox windowModeCheckBox;
        private System.Windows.Forms.GroupBox audioGroup;
        private System.Windows.Forms.TrackBar volumeTrackBar;
        private System.Windows.Forms.CheckBox musicCheckBox;
        private System.Windows.Forms.CheckBox soundCheckBox;
        private System.Windows.Forms.GroupBox languageGroup;
        private System.Windows.Forms.RadioButton thirdLanguageRadio;
        private System.Windows.Forms.RadioButton secondLanguageRadio;
        private System.Windows.Forms.RadioButton firstLanguageRadio;
        public OptionsForm3() {
            InitializeComponent();
        }

        private void OptionsForm_Load(object sender, System.EventArgs e) {
            ApplyButtonImages();
            BindResolutions();
            LoadSettings();
            SettingsStore.Instance.AddLanguageChangedHandler(OnLanguageChanged);
            ContextMenuHelper.CreateRetryButton(OkButton);
        }

        private void CancelButton_Click(object sender, System.EventArgs e) {
            Close();
        }

        private void OkButton_Click(object sender, System.EventArgs e) {
            SaveSettings();
            Close();
        }

        private void ApplyButtonImages() {
            ButtonStyler.Apply(OkButton, Resources2.Boton_n, Resources2.Boton_n, Resources2.Boton_h, Resources2.Boton_h);
            ButtonStyler.Apply(CancelButton, Resources2.Boton_n, Resources2.Boton_n, Resources2.Boton_h, Resources2.Boton_h);
        }

        private void BindResolutions() {
            resolutionComboBox.DataSource = new System.Windows.Forms.BindingSource(OptionCatalog.Resolutions, null);
            resolutionComboBox.DisplayMember = StringTable.GetString230();
            resolutionComboBox.ValueMember = StringTable.GetString231();
        }

        private void LoadSettings() {
            UserSettings settings = SettingsStore.Instance.Current;
            if (settings.Resolution.HasValue) {
                if (OptionCatalog.Resolutions.ContainsKey(settings.Resolution.Value)) {
                    resolutionComboBox.SelectedValue = settings.Resolution;
                }
            }
            if (settings.WindowMode.HasValue) {
                windowModeCheckBox.Checked = settings.WindowMode.Value;
            }
            if (settings.Sound.HasValue) {
                soundCheckBox.Checked = settings.Sound.Value;
            }
            if (settings.Music.HasValue) {
                musicCheckBox.Checked = settings.Music.Value;
            }
            if (settings.Volume.HasValue) {
                volumeTrackBar.Value = settings.Volume.Value;
            }
            if (settings.Account != null) {
                accountTextBox.Text = settings.Account;
            }
            if (settings.Language != null && OptionCatalog.Languages.ContainsKey(settings.Language)) {
                string language = settings.Language;
                if (language == StringTable.GetString88()) {
                    firstLanguageRadio.Checked = true;
                } else if (language == StringTable.GetString91()) {
                    secondLanguageRadio.Checked = true;
                } else if (language == StringTable.GetString144()) {
                    thirdLanguageRadio.Checked = true;
                }
            }
        }

        private void SaveSettings() {
            SettingsStore store = SettingsStore.Instance;
            UserSettings settings = store.Current;
            settings.Account = accountTextBox.Text.Trim();
            settings.Resolution = ((System.Collections.Generic.KeyValuePair<int, string>)resolutionComboBox.SelectedItem).Key;
            settings.WindowMode = windowModeCheckBox.Checked;
            settings.Sound = soundCheckBox.Checked;
            settings.Music = musicCheckBox.Checked;
            settings.Volume = volumeTrackBar.Value;
            string language = StringTable.GetString88();
            if (firstLanguageRadio.Checked) {
                language = StringTable.GetString88();
            } else if (secondLanguageRadio.Checked) {
                language = StringTable.GetString91();
            } else if (thirdLanguageRadio.Checked) {
                language = StringTable.GetString144();
            }
            store.SetLanguage(language);
            store.Save();
        }

        private void FirstLanguageRadio_CheckedChanged(object sender, System.EventArgs e) {
            LanguageSwitcher.Apply(this, StringTable.GetString88());
        }

        private void SecondLanguageRadio_CheckedChanged(object sender, System.EventArgs e) {
            LanguageSwitcher.Apply(this, StringTable.GetString91());
        }

        private void ThirdLanguageRadio_CheckedChanged(object sender, System.EventArgs e) {
            LanguageSwitcher.Apply(this, StringTable.GetString144());
        }

        protected override void Dispose(bool disposing) {
            if (disposing) {
                SettingsStore.Instance.RemoveLanguageChangedHandler(OnLanguageChanged);
            }
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm3));
            this.OkButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.accountGroup = new System.Windows.Forms.GroupBox();
            this.accountLabel = new System.Windows.Forms.Label();
            this.accountTextBox = new System.Windows.Forms.TextBox();
            this.videoGroup = new System.Windows.Forms.GroupBox();
            this.resolutionComboBox = new System.Windows.Forms.ComboBox();
            this.windowModeCheckBox = new System.Windows.Forms.CheckBox();
            this.audioGroup = new System.Windows.Forms.GroupBox();
            this.volumeTrackBar = new System.Windows.Forms.TrackBar();
            this.musicCheckBox = new System.Windows.Forms.CheckBox();
            this.soundCheckBox = new System.Windows.Forms.CheckBox();
            this.languageGroup = new System.Windows.Forms.GroupBox();
            this.thirdLanguageRadio = new System.Windows.Forms.RadioButton();
            this.secondLanguageRadio = new System.Windows.Forms.RadioButton();
            this.firstLanguageRadio = new System.Windows.Forms.RadioButton();
            this.accountGroup.SuspendLayout();
            this.videoGroup.SuspendLayout();
            this.audioGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.volumeTrackBar).BeginInit();
            this.languageGroup.SuspendLayout();
            this.SuspendLayout();
            this.OkButton.BackColor = System.Drawing.Color.Transparent;
            this.OkButton.BackgroundImage = (System.Drawing.Image)resources.GetObject(StringTable.GetString276());
            this.OkButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.OkButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.OkButton.FlatAppearance.BorderSize = 0;
            this.OkButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.OkButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.OkButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.OkButton.Font = new System.Drawing.Font(StringTable.GetString275(), 9F, System.Drawing.FontStyle.Bold);
            this.OkButton.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.OkButton.Location = new System.Drawing.Point(217, 367);
            this.OkButton.Name = StringTable.GetString245();
            this.OkButton.Size = new System.Drawing.Size(74, 22);
            this.OkButton.TabIndex = 7;
            this.OkButton.Tag = StringTable.GetString124();
            this.OkButton.Text = StringTable.GetString180();
            this.OkButton.UseVisualStyleBackColor = false;
            this.OkButton.Click += new System.EventHandler(this.OkButton_Click);
            this.CancelButton.BackColor = System.Drawing.Color.Transparent;
            this.CancelButton.BackgroundImage = (System.Drawing.Image)resources.GetObject(StringTable.GetString277());
            this.CancelButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CancelButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.CancelButton.FlatAppearance.BorderSize = 0;
            this.CancelButton.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.CancelButton.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.CancelButton.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.CancelButton.Font = new System.Drawing.Font(StringTable.GetString275(), 9F, System.Drawing.FontStyle.Bold);
            this.CancelButton.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.CancelButton.Location = new System.Drawing.Point(79, 367);
            this.CancelButton.Name = StringTable.GetString246();
            this.CancelButton.Size = new System.Drawing.Size(74, 22);
            this.CancelButton.TabIndex = 5;
            this.CancelButton.Tag = StringTable.GetString94();
            this.CancelButton.Text = StringTable.GetString167();
            this.CancelButton.UseVisualStyleBackColor = false;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            this.accountGroup.BackColor = System.Drawing.Color.Transparent;
            this.accountGroup.Controls.Add(this.accountLabel);
            this.accountGroup.Controls.Add(this.accountTextBox);
            this.accountGroup.Font = new System.Drawing.Font(StringTable.GetString275(), 9F, System.Drawing.FontStyle.Bold);
            this.accountGroup.ForeColor = System.Drawing.Color.Gold;
            this.accountGroup.Location = new System.Drawing.Point(31, 51);
            this.accountGroup.Name = StringTable.GetString278();
            this.accountGroup.Size = new System.Drawing.Size(308, 70);
            this.accountGroup.TabIndex = 8;
            this.accountGroup.TabStop = false;
            this.accountGroup.Tag = StringTable.GetString102();
            this.accountGroup.Text = StringTable.GetString170();
            this.accountLabel.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.accountLabel.Location = new System.Drawing.Point(6, 28);
            this.accountLabel.Name = StringTable.GetString104();
            this.accountLabel.Size = new System.Drawing.Size(108, 21);
            this.accountLabel.TabIndex = 0;
            this.accountLabel.Tag = StringTable.GetString104();
            this.accountLabel.Text = StringTable.GetString171();
            this.accountLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.accountLabel.UseCompatibleTextRendering = true;
            this.accountTextBox.Location = new System.Drawing.Point(120, 28);
            this.accountTextBox.MaxLength = 15;
            this.accountTextBox.Name = StringTable.GetString236();
            this.accountTextBox.Size = new System.Drawing.Size(143, 21);
            this.accountTextBox.TabIndex = 1;
            this.videoGroup.BackColor = System.Drawing.Color.Transparent;
            this.videoGroup.Controls.Add(this.resolutionComboBox);
            this.videoGroup.Controls.Add(this.windowModeCheckBox);
            this.videoGroup.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.videoGroup.Font = new System.Drawing.Font(StringTable.GetString275(), 9F, System.Drawing.FontStyle.Bold);
            this.videoGroup.ForeColor = System.Drawing.Color.Gold;
            this.videoGroup.Location = new System.Drawing.Point(31, 130);
            this.videoGroup.Name = StringTable.GetString279();
            this.videoGroup.Size = new System.Drawing.Size(308, 61);
            this.videoGroup.TabIndex = 9;
            this.videoGroup.TabStop = false;
            this.videoGroup.Tag = StringTable.GetString106();
            this.videoGroup.Text = StringTable.GetString172();
            this.resolutionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.resolutionComboBox.FormattingEnabled = true;
            this.resolutionComboBox.Location = new System.Drawing.Point(28, 23);
            this.resolutionComboBox.Name = StringTable.GetString241();
            this.resolutionComboBox.Size = new System.Drawing.Size(121, 23);
            this.resolutionComboBox.TabIndex = 1;
            this.windowModeCheckBox.AutoSize = true;
            this.windowModeCheckBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.windowModeCheckBox.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.windowModeCheckBox.Location = new System.Drawing.Point(163, 25);
            this.windowModeCheckBox.Name = StringTable.GetString193();
            this.windowModeCheckBox.Size = new System.Drawing.Size(107, 19);
            this.windowModeCheckBox.TabIndex = 2;
            this.windowModeCheckBox.Tag = StringTable.GetString110();
            this.windowModeCheckBox.Text = StringTable.GetString174();
            this.windowModeCheckBox.UseCompatibleTextRendering = true;
            this.windowModeCheckBox.UseVisualStyleBackColor = true;
            this.audioGroup.BackColor = System.Drawing.Color.Transparent;
            this.audioGroup.Controls.Add(this.volumeTrackBar);
            this.audioGroup.Controls.Add(this.musicCheckBox);
            this.audioGroup.Controls.Add(this.soundCheckBox);
            this.audioGroup.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.audioGroup.Font = new System.Drawing.Font(StringTable.GetString275(), 9F, System.Drawing.FontStyle.Bold);
            this.audioGroup.ForeColor = System.Drawing.Color.Gold;
            this.audioGroup.Location = new System.Drawing.Point(31, 201);
            this.audioGroup.Name = StringTable.GetString280();
            this.audioGroup.Size = new System.Drawing.Size(308, 88);
            this.audioGroup.TabIndex = 10;
            this.audioGroup.TabStop = false;
            this.audioGroup.Tag = StringTable.GetString112();
            this.audioGroup.Text = StringTable.GetString175();
            this.volumeTrackBar.AutoSize = false;
            this.volumeTrackBar.BackColor = System.Drawing.SystemColors.Control;
            this.volumeTrackBar.Cursor = System.Windows.Forms.Cursors.NoMoveHoriz;
            this.volumeTrackBar.LargeChange = 1;
            this.volumeTrackBar.Location = new System.Drawing.Point(22, 51);
            this.volumeTrackBar.Maximum = 9;
            this.volumeTrackBar.Name = StringTable.GetString196();
            this.volumeTrackBar.Size = new System.Drawing.Size(257, 21);
            this.volumeTrackBar.TabIndex = 3;
            this.musicCheckBox.AutoSize = true;
            this.musicCheckBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.musicCheckBox.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.musicCheckBox.Location = new System.Drawing.Point(175, 20);
            this.musicCheckBox.Name = StringTable.GetString248();
            this.musicCheckBox.Size = new System.Drawing.Size(59, 19);
            this.musicCheckBox.TabIndex = 2;
            this.musicCheckBox.Tag = StringTable.GetString116();
            this.musicCheckBox.Text = StringTable.GetString177();
            this.musicCheckBox.UseCompatibleTextRendering = true;
            this.musicCheckBox.UseVisualStyleBackColor = true;
            this.soundCheckBox.AutoSize = true;
            this.soundCheckBox.Cursor = System.Windows.Forms.Cursors.Hand;
            this.soundCheckBox.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.soundCheckBox.Location = new System.Drawing.Point(66, 20);
            this.soundCheckBox.Name = StringTable.GetString247();
            this.soundCheckBox.Size = new System.Drawing.Size(69, 19);
            this.soundCheckBox.TabIndex = 1;
            this.soundCheckBox.Tag = StringTable.GetString114();
            this.soundCheckBox.Text = StringTable.GetString176();
            this.soundCheckBox.UseCompatibleTextRendering = true;
            this.soundCheckBox.UseVisualStyleBackColor = true;
            this.languageGroup.BackColor = System.Drawing.Color.Transparent;
            this.languageGroup.Controls.Add(this.thirdLanguageRadio);
            this.languageGroup.Controls.Add(this.secondLanguageRadio);
            this.languageGroup.Controls.Add(this.firstLanguageRadio);
            this.languageGroup.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.languageGroup.Font = new System.Drawing.Font(StringTable.GetString275(), 9F, System.Drawing.FontStyle.Bold);
            this.languageGroup.ForeColor = System.Drawing.Color.Gold;
            this.languageGroup.Location = new System.Drawing.Point(31, 300);
            this.languageGroup.Name = StringTable.GetString281();
            this.languageGroup.Size = new System.Drawing.Size(308, 55);
            this.languageGroup.TabIndex = 11;
            this.languageGroup.TabStop = false;
            this.languageGroup.Tag = StringTable.GetString120();
            this.languageGroup.Text = StringTable.GetString178();
            this.thirdLanguageRadio.AutoSize = true;
            this.thirdLanguageRadio.Cursor = System.Windows.Forms.Cursors.Hand;
            this.thirdLanguageRadio.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.thirdLanguageRadio.Location = new System.Drawing.Point(197, 22);
            this.thirdLanguageRadio.Name = StringTable.GetString282();
            this.thirdLanguageRadio.Size = new System.Drawing.Size(84, 19);
            this.thirdLanguageRadio.TabIndex = 3;
            this.thirdLanguageRadio.TabStop = true;
            this.thirdLanguageRadio.Text = StringTable.GetString199();
            this.thirdLanguageRadio.UseCompatibleTextRendering = true;
            this.thirdLanguageRadio.UseVisualStyleBackColor = true;
            this.thirdLanguageRadio.CheckedChanged += new System.EventHandler(this.ThirdLanguageRadio_CheckedChanged);
            this.secondLanguageRadio.AutoSize = true;
            this.secondLanguageRadio.Cursor = System.Windows.Forms.Cursors.Hand;
            this.secondLanguageRadio.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.secondLanguageRadio.Location = new System.Drawing.Point(108, 22);
            this.secondLanguageRadio.Name = StringTable.GetString283();
            this.secondLanguageRadio.Size = new System.Drawing.Size(71, 19);
            this.secondLanguageRadio.TabIndex = 2;
            this.secondLanguageRadio.TabStop = true;
            this.secondLanguageRadio.Text = StringTable.GetString198();
            this.secondLanguageRadio.UseCompatibleTextRendering = true;
            this.secondLanguageRadio.UseVisualStyleBackColor = true;
            this.secondLanguageRadio.CheckedChanged += new System.EventHandler(this.SecondLanguageRadio_CheckedChanged);
            this.firstLanguageRadio.AutoSize = true;
            this.firstLanguageRadio.Cursor = System.Windows.Forms.Cursors.Hand;
            this.firstLanguageRadio.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.firstLanguageRadio.Location = new System.Drawing.Point(24, 22);
            this.firstLanguageRadio.Name = StringTable.GetString284();
            this.firstLanguageRadio.Size = new System.Drawing.Size(67, 19);
            this.firstLanguageRadio.TabIndex = 1;
            this.firstLanguageRadio.TabStop = true;
            this.firstLanguageRadio.Text = StringTable.GetString197();
            this.firstLanguageRadio.UseCompatibleTextRendering = true;
            this.firstLanguageRadio.UseVisualStyleBackColor = true;
            this.firstLanguageRadio.CheckedChanged += new System.EventHandler(this.FirstLanguageRadio_CheckedChanged);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = Resources2.OptionsBackground;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.ClientSize = new System.Drawing.Size(369, 412);
            this.Controls.Add(this.accountGroup);
            this.Controls.Add(this.videoGroup);
            this.Controls.Add(this.audioGroup);
            this.Controls.Add(this.languageGroup);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.CancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = (System.Drawing.Icon)resources.GetObject(StringTable.GetString228());
            this.MaximizeBox = false;
            this.Name = StringTable.GetString168();
            this.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = StringTable.GetString168();
            this.Load += new System.EventHandler(this.OptionsForm_Load);
            this.accountGroup.ResumeLayout(false);
            this.accountGroup.PerformLayout();
            this.videoGroup.ResumeLayout(false);
            this.videoGroup.PerformLayout();
            this.audioGroup.ResumeLayout(false);
            this.audioGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.volumeTrackBar).EndInit();
            this.languageGroup.ResumeLayout(false);
            this.languageGroup.PerformLayout();
            this.ResumeLayout(false);
        }

        private void OnLanguageChanged(string language) {
            LanguageSwitcher.Apply(this, language);
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "18.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources2 {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;
        internal Resources2() {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new System.Resources.ResourceManager("\u00A0.⁞", typeof(Resources2).Assembly);
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static System.Drawing.Bitmap Boton_h {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject(StringTable.GetString285(), resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Boton_n {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject(StringTable.GetString286(), resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Cerrar_h {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject(StringTable.GetString287(), resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Cerrar_n {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject(StringTable.GetString288(), resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap CompleteProgress {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject(StringTable.GetString289(), resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap CurrentProgress {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject(StringTable.GetString290(), resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Jugar_d {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject(StringTable.GetString291(), resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Jugar_h {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject(StringTable.GetString292(), resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap Jugar_n {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject(StringTable.GetString293(), resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap MainBackground {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject(StringTable.GetString294(), resourceCulture)));
            }
        }

        internal static System.Drawing.Bitmap OptionsBackground {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject(StringTable.GetString295(), resourceCulture)));
            }
        }

        internal static byte[] Usuzi_Font {
            get {
                return ((byte[])(ResourceManager.GetObject(StringTable.GetString273(), resourceCulture)));
            }
        }
    }
}
