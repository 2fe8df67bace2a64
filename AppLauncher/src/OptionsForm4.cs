/*
 * Options dialog that reads the shared SettingsStore singleton's current settings into its
 * controls, lets the user edit them, and writes them back on OK. On load it styles both buttons,
 * binds the resolution list, fills the controls, then subscribes to the store's language-changed
 * notifications; Dispose unsubscribes. OK copies each control's value into the store's current
 * settings object, sets the language and saves. Cancel only closes, though language radio clicks
 * have already re-applied text to the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using App.Resources;

namespace App.Launcher
{
    public class OptionsForm4 : Form
    {
        private System.ComponentModel.IContainer components;

        public OptionsForm4()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Order matters: the resolution list must be bound before LoadSettings assigns
        /// SelectedValue, and the language handler is attached only after the controls are filled.
        /// </summary>
        private void OptionsForm_Load(object sender, EventArgs e)
        {
            ApplyButtonStyles(); 
            BindResolutions();
            LoadSettings();

            SettingsStore.Instance.AddLanguageChangedHandler(OnLanguageChanged);

            ContextMenuHelper.CreateRetryButton(OkButton);
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            SaveSettings(); 
            Close();
        }

        /// <summary>
        /// Each radio handler runs whenever its button's Checked state changes and re-applies the
        /// form's text in that button's language, so the choice shows before OK is pressed.
        /// </summary>
        private void LanguageRadioButton1_CheckedChanged(object sender, EventArgs e)
        {
            LanguageSwitcher.Apply(this, StringTable.GetString88());
        }

        private void LanguageRadioButton2_CheckedChanged(object sender, EventArgs e)
        {
            LanguageSwitcher.Apply(this, StringTable.GetString91());
        }

        private void LanguageRadioButton3_CheckedChanged(object sender, EventArgs e)
        {
            LanguageSwitcher.Apply(this, StringTable.GetString144());
        }

        private void ApplyButtonStyles()
        {
            ButtonStyler.Apply(OkButton, ImageResources.Button_n, ImageResources.Button_n, ImageResources.Button_h, ImageResources.Button_h);
            ButtonStyler.Apply(CancelButton, ImageResources.Button_n, ImageResources.Button_n, ImageResources.Button_h, ImageResources.Button_h);
        }

        private void BindResolutions()
        {
            // Catalog entries arrive as KeyValuePair<int, string> items; SaveSettings relies on
            // this when it casts SelectedItem, and LoadSettings matches SelectedValue against the
            // int key.
            resolutionComboBox.DataSource = new BindingSource(OptionCatalog.Resolutions, null);
            resolutionComboBox.DisplayMember = StringTable.GetString230();
            resolutionComboBox.ValueMember = StringTable.GetString231();
        }

        private void LoadSettings()
        {
            var settings = SettingsStore.Instance.Current;

            // A stored resolution is selected only if the catalog still lists it; otherwise the
            // combo keeps its default selection.
            if (settings.Resolution.HasValue)
            {
                if (OptionCatalog.Resolutions.ContainsKey(settings.Resolution.Value))
                {
                    resolutionComboBox.SelectedValue = settings.Resolution;
                }
            }

            if (settings.WindowMode.HasValue)
            {
                windowModeCheckBox.Checked = settings.WindowMode.Value;
            }

            if (settings.Sound.HasValue)
            {
                soundCheckBox.Checked = settings.Sound.Value;
            }

            if (settings.Music.HasValue)
            {
                musicCheckBox.Checked = settings.Music.Value;
            }

            // The track bar accepts 0 to 9 (Maximum 9, default Minimum 0); a stored volume outside
            // that range makes the Value setter throw.
            if (settings.Volume.HasValue)
            {
                volumeTrackBar.Value = settings.Volume.Value;
            }

            if (settings.Account != null)
            {
                accountTextBox.Text = settings.Account;
            }

            // Checking a radio button here raises its CheckedChanged, so loading also applies the
            // stored language to the form. A catalog language equal to none of the three strings
            // leaves every button unchanged.
            if (settings.Language != null && OptionCatalog.Languages.ContainsKey(settings.Language))
            {
                switch (settings.Language)
                {
                    case var _ when settings.Language == StringTable.GetString88():
                        languageRadioButton1.Checked = true;
                        break;
                    case var _ when settings.Language == StringTable.GetString91():
                        languageRadioButton2.Checked = true;
                        break;
                    case var _ when settings.Language == StringTable.GetString144():
                        languageRadioButton3.Checked = true;
                        break;
                }
            }
        }

        private void SaveSettings()
        {
            var store = SettingsStore.Instance;
            var settings = store.Current;

            // Writes straight into the store's shared settings object; the account is trimmed
            // before storing.
            settings.Account = accountTextBox.Text.Trim(); 
            settings.Resolution = ((KeyValuePair<int, string>)resolutionComboBox.SelectedItem).Key;
            settings.WindowMode = windowModeCheckBox.Checked;
            settings.Sound = soundCheckBox.Checked;
            settings.Music = musicCheckBox.Checked;
            settings.Volume = volumeTrackBar.Value;

            // Stays the first language when no radio is checked, since the switch has no default
            // branch.
            var language = StringTable.GetString88();

            switch (true)
            {
                case true when languageRadioButton1.Checked:
                    language = StringTable.GetString88();
                    break;
                case true when languageRadioButton2.Checked:
                    language = StringTable.GetString91();
                    break;
                case true when languageRadioButton3.Checked:
                    language = StringTable.GetString144();
                    break;
            }

            // Save runs last so the written file includes the language and every value assigned
            // above.
            store.SetLanguage(language);
            store.Save();
        }

        private void OnLanguageChanged(string language)
        {
            LanguageSwitcher.Apply(this, language);
        }

        /// <summary>
        /// Unhooking from the singleton store stops it from calling back into a disposed form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                SettingsStore.Instance.RemoveLanguageChangedHandler(OnLanguageChanged);
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm4));
            accountGroupBox = new GroupBox();
            accountLabel = new Label();
            accountTextBox = new TextBox();
            resolutionGroupBox = new GroupBox();
            resolutionComboBox = new ComboBox();
            windowModeCheckBox = new CheckBox();
            volumeGroupBox = new GroupBox();
            volumeTrackBar = new TrackBar();
            musicCheckBox = new CheckBox();
            soundCheckBox = new CheckBox();
            languageGroupBox = new GroupBox();
            languageRadioButton3 = new RadioButton();
            languageRadioButton2 = new RadioButton();
            languageRadioButton1 = new RadioButton();
            OkButton = new Button();
            CancelButton = new Button();
            accountGroupBox.SuspendLayout();
            resolutionGroupBox.SuspendLayout();
            volumeGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)volumeTrackBar).BeginInit();
            languageGroupBox.SuspendLayout();
            SuspendLayout();
            //
            // Account
            //
            accountGroupBox.BackColor = Color.Transparent;
            accountGroupBox.Controls.Add(accountLabel);
            accountGroupBox.Controls.Add(accountTextBox);
            accountGroupBox.Font = new Font(StringTable.GetString275(), 9F, FontStyle.Bold);
            accountGroupBox.ForeColor = SystemColors.Control;
            accountGroupBox.Location = new Point(18, 39);
            accountGroupBox.Name = StringTable.GetString278();
            accountGroupBox.Size = new Size(410, 80);
            accountGroupBox.TabIndex = 1;
            accountGroupBox.TabStop = false;
            accountGroupBox.Tag = StringTable.GetString102();
            accountGroupBox.Text = StringTable.GetString170();
            //
            // AccountLabel
            //
            accountLabel.AutoSize = true;
            accountLabel.Location = new Point(70, 34);
            accountLabel.Name = StringTable.GetString104();
            accountLabel.Size = new Size(54, 18);
            accountLabel.TabIndex = 0;
            accountLabel.Tag = StringTable.GetString104();
            accountLabel.Text = StringTable.GetString171();
            accountLabel.TextAlign = ContentAlignment.MiddleCenter;
            accountLabel.UseCompatibleTextRendering = true;
            //
            // AccountTextBox
            //
            accountTextBox.Font = new Font(StringTable.GetString275(), 9F);
            accountTextBox.Location = new Point(161, 33);
            accountTextBox.MaxLength = 15;
            accountTextBox.Name = StringTable.GetString236();
            accountTextBox.Size = new Size(177, 21);
            accountTextBox.TabIndex = 1;
            //
            // Resolution
            //
            resolutionGroupBox.BackColor = Color.Transparent;
            resolutionGroupBox.Controls.Add(resolutionComboBox);
            resolutionGroupBox.Controls.Add(windowModeCheckBox);
            resolutionGroupBox.FlatStyle = FlatStyle.Popup;
            resolutionGroupBox.Font = new Font(StringTable.GetString275(), 9F, FontStyle.Bold);
            resolutionGroupBox.ForeColor = SystemColors.Control;
            resolutionGroupBox.Location = new Point(18, 127);
            resolutionGroupBox.Name = StringTable.GetString279();
            resolutionGroupBox.Size = new Size(410, 80);
            resolutionGroupBox.TabIndex = 2;
            resolutionGroupBox.TabStop = false;
            resolutionGroupBox.Tag = StringTable.GetString106();
            resolutionGroupBox.Text = StringTable.GetString172();
            //
            // Resolution ComboBox
            //
            resolutionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            resolutionComboBox.FormattingEnabled = true;
            resolutionComboBox.Location = new Point(55, 32);
            resolutionComboBox.Name = StringTable.GetString241();
            resolutionComboBox.Size = new Size(159, 23);
            resolutionComboBox.TabIndex = 1;
            //
            // WindowMode Checkbox
            //
            windowModeCheckBox.AutoSize = true;
            windowModeCheckBox.Cursor = Cursors.Hand;
            windowModeCheckBox.Location = new Point(244, 34);
            windowModeCheckBox.Name = StringTable.GetString193();
            windowModeCheckBox.Size = new Size(107, 19);
            windowModeCheckBox.TabIndex = 2;
            windowModeCheckBox.Tag = StringTable.GetString110();
            windowModeCheckBox.Text = StringTable.GetString174();
            windowModeCheckBox.UseCompatibleTextRendering = true;
            windowModeCheckBox.UseVisualStyleBackColor = true;
            //
            // Volume
            //
            volumeGroupBox.BackColor = Color.Transparent;
            volumeGroupBox.Controls.Add(volumeTrackBar);
            volumeGroupBox.Controls.Add(musicCheckBox);
            volumeGroupBox.Controls.Add(soundCheckBox);
            volumeGroupBox.FlatStyle = FlatStyle.Popup;
            volumeGroupBox.Font = new Font(StringTable.GetString275(), 9F, FontStyle.Bold);
            volumeGroupBox.ForeColor = SystemColors.Control;
            volumeGroupBox.Location = new Point(18, 215);
            volumeGroupBox.Name = StringTable.GetString280();
            volumeGroupBox.Size = new Size(410, 80);
            volumeGroupBox.TabIndex = 3;
            volumeGroupBox.TabStop = false;
            volumeGroupBox.Tag = StringTable.GetString112();
            volumeGroupBox.Text = StringTable.GetString175();
            //
            // VolumeTrackBar
            //
            volumeTrackBar.AutoSize = false;
            volumeTrackBar.BackColor = SystemColors.Control;
            volumeTrackBar.Cursor = Cursors.NoMoveHoriz;
            volumeTrackBar.LargeChange = 1;
            volumeTrackBar.Location = new Point(70, 48);
            volumeTrackBar.Maximum = 9;
            volumeTrackBar.Name = StringTable.GetString196();
            volumeTrackBar.Size = new Size(268, 21);
            volumeTrackBar.TabIndex = 3;
            //
            // Music Checkbox
            //
            musicCheckBox.AutoSize = true;
            musicCheckBox.Cursor = Cursors.Hand;
            musicCheckBox.Location = new Point(238, 19);
            musicCheckBox.Name = StringTable.GetString248();
            musicCheckBox.Size = new Size(59, 19);
            musicCheckBox.TabIndex = 2;
            musicCheckBox.Tag = StringTable.GetString116();
            musicCheckBox.Text = StringTable.GetString177();
            musicCheckBox.UseCompatibleTextRendering = true;
            musicCheckBox.UseVisualStyleBackColor = true;
            //
            // Sound Checkbox
            //
            soundCheckBox.AutoSize = true;
            soundCheckBox.Cursor = Cursors.Hand;
            soundCheckBox.Location = new Point(104, 19);
            soundCheckBox.Name = StringTable.GetString247();
            soundCheckBox.Size = new Size(69, 19);
            soundCheckBox.TabIndex = 1;
            soundCheckBox.Tag = StringTable.GetString114();
            soundCheckBox.Text = StringTable.GetString176();
            soundCheckBox.UseCompatibleTextRendering = true;
            soundCheckBox.UseVisualStyleBackColor = true;
            //
            // Language
            //
            languageGroupBox.BackColor = Color.Transparent;
            languageGroupBox.Controls.Add(languageRadioButton3);
            languageGroupBox.Controls.Add(languageRadioButton2);
            languageGroupBox.Controls.Add(languageRadioButton1);
            languageGroupBox.FlatStyle = FlatStyle.Popup;
            languageGroupBox.Font = new Font(StringTable.GetString275(), 9F, FontStyle.Bold);
            languageGroupBox.ForeColor = SystemColors.Control;
            languageGroupBox.Location = new Point(18, 303);
            languageGroupBox.Name = StringTable.GetString281();
            languageGroupBox.Size = new Size(410, 80);
            languageGroupBox.TabIndex = 4;
            languageGroupBox.TabStop = false;
            languageGroupBox.Tag = StringTable.GetString120();
            languageGroupBox.Text = StringTable.GetString178();
            //
            // LanguageRadioButton3
            //
            languageRadioButton3.AutoSize = true;
            languageRadioButton3.Cursor = Cursors.Hand;
            languageRadioButton3.Location = new Point(287, 34);
            languageRadioButton3.Name = StringTable.GetString282();
            languageRadioButton3.Size = new Size(84, 19);
            languageRadioButton3.TabIndex = 3;
            languageRadioButton3.TabStop = true;
            languageRadioButton3.Text = StringTable.GetString199();
            languageRadioButton3.UseCompatibleTextRendering = true;
            languageRadioButton3.UseVisualStyleBackColor = true;
            languageRadioButton3.CheckedChanged += LanguageRadioButton3_CheckedChanged;
            //
            // LanguageRadioButton2
            //
            languageRadioButton2.AutoSize = true;
            languageRadioButton2.Cursor = Cursors.Hand;
            languageRadioButton2.Location = new Point(159, 34);
            languageRadioButton2.Name = StringTable.GetString283();
            languageRadioButton2.Size = new Size(71, 19);
            languageRadioButton2.TabIndex = 2;
            languageRadioButton2.TabStop = true;
            languageRadioButton2.Text = StringTable.GetString198();
            languageRadioButton2.UseCompatibleTextRendering = true;
            languageRadioButton2.UseVisualStyleBackColor = true;
            languageRadioButton2.CheckedChanged += LanguageRadioButton2_CheckedChanged;
            //
            // LanguageRadioButton1
            //
            languageRadioButton1.AutoSize = true;
            languageRadioButton1.Cursor = Cursors.Hand;
            languageRadioButton1.Location = new Point(33, 34);
            languageRadioButton1.Name = StringTable.GetString284();
            languageRadioButton1.Size = new Size(67, 19);
            languageRadioButton1.TabIndex = 1;
            languageRadioButton1.TabStop = true;
            languageRadioButton1.Text = StringTable.GetString197();
            languageRadioButton1.UseCompatibleTextRendering = true;
            languageRadioButton1.UseVisualStyleBackColor = true;
            languageRadioButton1.CheckedChanged += LanguageRadioButton1_CheckedChanged;
            //
            // OkButton
            //
            OkButton.BackColor = Color.Transparent;
            OkButton.BackgroundImage = ((Image)(resources.GetObject(StringTable.GetString276())));
            OkButton.BackgroundImageLayout = ImageLayout.Stretch;
            OkButton.Cursor = Cursors.Hand;
            OkButton.FlatAppearance.BorderSize = 0;
            OkButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
            OkButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
            OkButton.FlatStyle = FlatStyle.Flat;
            OkButton.Font = new Font(StringTable.GetString275(), 9F, FontStyle.Bold);
            OkButton.ForeColor = SystemColors.Control;
            OkButton.Location = new Point(267, 402);
            OkButton.Name = StringTable.GetString245();
            OkButton.Size = new Size(90, 34);
            OkButton.TabIndex = 2;
            OkButton.Tag = StringTable.GetString124();
            OkButton.Text = StringTable.GetString180();
            OkButton.TextAlign = ContentAlignment.TopCenter;
            OkButton.UseVisualStyleBackColor = false;
            OkButton.Click += OkButton_Click;
            //
            // CancelButton
            //
            CancelButton.BackColor = Color.Transparent;
            CancelButton.BackgroundImage = ((Image)(resources.GetObject(StringTable.GetString277())));
            CancelButton.BackgroundImageLayout = ImageLayout.Stretch;
            CancelButton.Cursor = Cursors.Hand;
            CancelButton.FlatAppearance.BorderSize = 0;
            CancelButton.FlatAppearance.MouseDownBackColor = Color.Transparent;
            CancelButton.FlatAppearance.MouseOverBackColor = Color.Transparent;
            CancelButton.FlatStyle = FlatStyle.Flat;
            CancelButton.Font = new Font(StringTable.GetString275(), 9F, FontStyle.Bold);
            CancelButton.ForeColor = SystemColors.Control;
            CancelButton.Location = new Point(89, 402);
            CancelButton.Name = StringTable.GetString246();
            CancelButton.Size = new Size(90, 34);
            CancelButton.TabIndex = 1;
            CancelButton.Tag = StringTable.GetString94();
            CancelButton.Text = StringTable.GetString167();
            CancelButton.TextAlign = ContentAlignment.TopCenter;
            CancelButton.UseVisualStyleBackColor = false;
            CancelButton.Click += CancelButton_Click;
            //
            // OptionsForm4
            //
            AutoScaleMode = AutoScaleMode.None;
            BackgroundImage = ImageResources.OptionsBackground;
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new Size(448, 436);
            Controls.Add(OkButton);
            Controls.Add(CancelButton);
            Controls.Add(languageGroupBox);
            Controls.Add(volumeGroupBox);
            Controls.Add(resolutionGroupBox);
            Controls.Add(accountGroupBox);
            Font = new Font(StringTable.GetString275(), 9F);
            FormBorderStyle = FormBorderStyle.None;
            Icon = (Icon)resources.GetObject(StringTable.GetString228());
            Margin = new Padding(4, 3, 4, 3);
            MaximizeBox = false;
            Name = StringTable.GetString168();
            StartPosition = FormStartPosition.CenterParent;
            Text = StringTable.GetString168();
            Load += OptionsForm_Load;
            accountGroupBox.ResumeLayout(false);
            accountGroupBox.PerformLayout();
            resolutionGroupBox.ResumeLayout(false);
            resolutionGroupBox.PerformLayout();
            volumeGroupBox.ResumeLayout(false);
            volumeGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)volumeTrackBar).EndInit();
            languageGroupBox.ResumeLayout(false);
            languageGroupBox.PerformLayout();
            ResumeLayout(false);
        }

        private GroupBox accountGroupBox;
        private Label accountLabel;
        private TextBox accountTextBox;
        private GroupBox resolutionGroupBox;
        private ComboBox resolutionComboBox;
        private CheckBox windowModeCheckBox;
        private GroupBox volumeGroupBox;
        private TrackBar volumeTrackBar;
        private CheckBox musicCheckBox;
        private CheckBox soundCheckBox;
        private GroupBox languageGroupBox;
        private RadioButton languageRadioButton3;
        private RadioButton languageRadioButton2;
        private RadioButton languageRadioButton1;
        public Button OkButton;
        /// <summary>
        /// The new modifier hides Form.CancelButton, so this field is not the form's Escape-key
        /// button and assigning it does not set that property.
        /// </summary>
        public new Button CancelButton;
    }
}
