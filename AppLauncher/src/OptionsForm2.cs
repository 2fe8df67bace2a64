/*
 * Connects the launcher's shared settings (SettingsStore.Instance.Current) to an options dialog.
 * The constructor builds the controls and wires their events. On Load the form styles its buttons,
 * binds the resolution list and copies each stored value into its control. OK copies the controls
 * back into the same settings object, applies the language, saves and closes; Cancel only closes.
 * Checking a language radio button relabels the form at once, and a callback registered on Load is
 * removed again in Dispose.
 */
using App.Resources;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace App.Launcher
{
    public class OptionsForm2 : Form
    {
        #region Constructor

        public OptionsForm2()
        {
            InitializeComponent();
        }

        #endregion

        #region Controles

        private void Opciones_Load(object sender, EventArgs e)
        {
            // Button styling comes first, then the resolution binding, then the stored values,
            // because LoadSettings sets SelectedValue and that needs DataSource, DisplayMember and
            // ValueMember already in place.
            ApplyButtonStyles();
            BindResolutions();
            LoadSettings();

            // Runs after LoadSettings has checked a radio button, which already switched the language
            // through CheckedChanged; this call then applies the language handed over by SetLanguage to the
            // whole form.
            SettingsStore.Instance.AddLanguageChangedHandler(OnLanguageChanged);
            ContextMenuHelper.CreateRetryButton(OkButton);
        }  
        private void Cancelar_Click(object sender, System.EventArgs e)
        {
            Close();
        }
        private void Aceptar_Click(object sender, System.EventArgs e)
        {
            // Saving runs before Close, so the controls are still alive when their values are
            // read.
            SaveSettings();
            Close();
        }
        #endregion
        #region Propiedades

        private void ApplyButtonStyles()
        {
            ButtonStyler.Apply(OkButton, GameResources.Boton_n, GameResources.Boton_n, GameResources.Boton_h, GameResources.Boton_h);
            ButtonStyler.Apply(CancelButton, GameResources.Boton_n, GameResources.Boton_n, GameResources.Boton_h, GameResources.Boton_h);
        }

        #endregion
        #region Componentes

        private void BindResolutions()
        {
            // Wraps the resolution catalog in a BindingSource. SaveSettings later unboxes each
            // item as KeyValuePair<int, string>, so the catalog must enumerate such pairs.
            ResolutionComboBox.DataSource = new BindingSource(OptionCatalog.Resolutions, null);
            ResolutionComboBox.DisplayMember = StringTable.GetString230();
            ResolutionComboBox.ValueMember = StringTable.GetString231();
        }

        #endregion
        #region Datos

        private void LoadSettings()
        {
            // Only reads Current. Any setting left null keeps the value the designer gave its
            // control.
            var settings = SettingsStore.Instance.Current;
            if (settings.Resolution != null)
            {
                // A stored resolution that is not in the catalog is skipped, so the combo keeps
                // whatever item the binding selected.
                if (OptionCatalog.Resolutions.ContainsKey(settings.Resolution.Value))
                {
                    ResolutionComboBox.SelectedValue = settings.Resolution;
                }
            }
            if (settings.WindowMode != null)
            {
                WindowModeCheckBox.Checked = settings.WindowMode.Value;
            }
            if (settings.Sound != null)
            {
                SoundCheckBox.Checked = settings.Sound.Value;
            }
            if (settings.Music != null)
            {
                MusicCheckBox.Checked = settings.Music.Value;
            }
            if (settings.Volume != null)
            {
                // The stored volume must lie within the track bar's range of 0 to 9 (Minimum is
                // left at 0, Maximum is set to 9), or the Value setter throws.
                VolumeTrackBar.Value = settings.Volume.Value;
            }
            if (settings.Account != null)
            {
                AccountTextBox.Text = settings.Account;
            }
            // A language that is a catalog key but matches none of the three values leaves every
            // radio button unchecked. SaveSettings then falls back to the first language.
            if (settings.Language != null && OptionCatalog.Languages.ContainsKey(settings.Language))
            {
                var idioma = settings.Language;
                if (idioma == StringTable.GetString88())
                {
                    SpanishRadioButton.Checked = true;
                }
                else if (idioma == StringTable.GetString91())
                {
                    EnglishRadioButton.Checked = true;
                }
                else if (idioma == StringTable.GetString144())
                {
                    ChineseRadioButton.Checked = true;
                }
            }
        }

        #endregion
        #region Guardar

        private void SaveSettings()
        {
            var store = SettingsStore.Instance;
            // Edits the shared Current object in place, so other readers of Current see these
            // values even before Save runs.
            var settings = store.Current;

            // Trims the account text, which the text box already caps at 15 characters.
            settings.Account = AccountTextBox.Text.Trim();
            // The key, not the display text, is what gets stored. This is the same int that
            // LoadSettings looks up with ContainsKey.
            settings.Resolution = ((KeyValuePair<int, string>)ResolutionComboBox.SelectedItem).Key;
            settings.WindowMode = WindowModeCheckBox.Checked;
            settings.Sound = SoundCheckBox.Checked;
            settings.Music = MusicCheckBox.Checked;
            settings.Volume = VolumeTrackBar.Value;

            // Starts as the first language so that language is always set even when no radio button is
            // checked; the first branch below only repeats that default.
            var language = StringTable.GetString88();
            if (SpanishRadioButton.Checked)
            {
                language = StringTable.GetString88();
            }
            else if (EnglishRadioButton.Checked)
            {
                language = StringTable.GetString91();
            }
            else if (ChineseRadioButton.Checked)
            {
                language = StringTable.GetString144();
            }

            // The chosen language is passed to SetLanguage before Save runs, so whatever Save does with the
            // settings sees the language picked in this dialog.
            store.SetLanguage(language);
            store.Save();
        }

        #endregion
        #region Cambiar Idioma

        /// <summary>
        /// Runs on every Checked change, including when this button is cleared because a sibling
        /// was picked. It applies its language without looking at Checked.
        /// </summary>
        private void SpanishRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            LanguageSwitcher.Apply(this, StringTable.GetString88());
        }

        private void EnglishRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            LanguageSwitcher.Apply(this, StringTable.GetString91());
        }

        private void ChineseRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            LanguageSwitcher.Apply(this, StringTable.GetString144());
        }

        #endregion

        #region Disposable

        /// <summary>
        /// Removes the language callback and disposes the designer container only when disposing
        /// explicitly. The field is never assigned here, so the null check is what keeps this from
        /// throwing.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Unregisters the callback added in Opciones_Load, so the store no longer holds a
            // delegate pointing at this disposed form.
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

        #endregion

        #region InitializeComponent

        /// <summary>
        /// Runs from the constructor, so the CheckedChanged handlers are already wired when
        /// LoadSettings checks a radio button. Layout stays suspended until every control has been
        /// added.
        /// </summary>
        void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(OptionsForm2));
            OkButton = new Button();
            CancelButton = new Button();
            AccountGroup = new GroupBox();
            AccountLabel = new Label();
            AccountTextBox = new TextBox();
            VideoGroup = new GroupBox();
            ResolutionComboBox = new ComboBox();
            WindowModeCheckBox = new CheckBox();
            AudioGroup = new GroupBox();
            VolumeTrackBar = new TrackBar();
            MusicCheckBox = new CheckBox();
            SoundCheckBox = new CheckBox();
            LanguageGroup = new GroupBox();
            ChineseRadioButton = new RadioButton();
            EnglishRadioButton = new RadioButton();
            SpanishRadioButton = new RadioButton();
            AccountGroup.SuspendLayout();
            VideoGroup.SuspendLayout();
            AudioGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(VolumeTrackBar)).BeginInit();
            LanguageGroup.SuspendLayout();
            SuspendLayout();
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
            OkButton.ForeColor = Color.Goldenrod;
            OkButton.Location = new Point(217, 367);
            OkButton.Name = StringTable.GetString245();
            OkButton.Size = new Size(74, 22);
            OkButton.TabIndex = 7;
            OkButton.Tag = StringTable.GetString124();
            OkButton.Text = StringTable.GetString180();
            OkButton.UseVisualStyleBackColor = false;
            OkButton.Click += new EventHandler(Aceptar_Click);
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
            CancelButton.ForeColor = Color.Goldenrod;
            CancelButton.Location = new Point(79, 367);
            CancelButton.Name = StringTable.GetString246();
            CancelButton.Size = new Size(74, 22);
            CancelButton.TabIndex = 5;
            CancelButton.Tag = StringTable.GetString94();
            CancelButton.Text = StringTable.GetString167();
            CancelButton.UseVisualStyleBackColor = false;
            CancelButton.Click += new EventHandler(Cancelar_Click);
            // 
            // AccountGroup
            // 
            AccountGroup.BackColor = Color.Transparent;
            AccountGroup.Controls.Add(AccountLabel);
            AccountGroup.Controls.Add(AccountTextBox);
            AccountGroup.Font = new Font(StringTable.GetString275(), 9F, FontStyle.Bold);
            AccountGroup.ForeColor = Color.Goldenrod;
            AccountGroup.Location = new Point(31, 51);
            AccountGroup.Name = StringTable.GetString278();
            AccountGroup.Size = new Size(308, 70);
            AccountGroup.TabIndex = 8;
            AccountGroup.TabStop = false;
            AccountGroup.Tag = StringTable.GetString102();
            AccountGroup.Text = StringTable.GetString170();
            // 
            // AccountLabel
            //
            AccountLabel.ForeColor = Color.IndianRed;
            AccountLabel.Location = new Point(6, 28);
            AccountLabel.Name = StringTable.GetString104();
            AccountLabel.Size = new Size(108, 21);
            AccountLabel.TabIndex = 0;
            AccountLabel.Tag = StringTable.GetString104();
            AccountLabel.Text = StringTable.GetString171();
            AccountLabel.TextAlign = ContentAlignment.MiddleCenter;
            AccountLabel.UseCompatibleTextRendering = true;
            //
            // AccountTextBox
            //
            AccountTextBox.Location = new Point(120, 28);
            AccountTextBox.MaxLength = 15;
            AccountTextBox.Name = StringTable.GetString236();
            AccountTextBox.Size = new Size(143, 21);
            AccountTextBox.TabIndex = 1;
            // 
            // VideoGroup
            //
            VideoGroup.BackColor = Color.Transparent;
            VideoGroup.Controls.Add(ResolutionComboBox);
            VideoGroup.Controls.Add(WindowModeCheckBox);
            VideoGroup.FlatStyle = FlatStyle.Popup;
            VideoGroup.Font = new Font(StringTable.GetString275(), 9F, FontStyle.Bold);
            VideoGroup.ForeColor = Color.Goldenrod;
            VideoGroup.Location = new Point(31, 130);
            VideoGroup.Name = StringTable.GetString279();
            VideoGroup.Size = new Size(308, 61);
            VideoGroup.TabIndex = 9;
            VideoGroup.TabStop = false;
            VideoGroup.Tag = StringTable.GetString106();
            VideoGroup.Text = StringTable.GetString172();
            //
            // ResolutionComboBox
            //
            ResolutionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            ResolutionComboBox.FormattingEnabled = true;
            ResolutionComboBox.Location = new Point(28, 23);
            ResolutionComboBox.Name = StringTable.GetString241();
            ResolutionComboBox.Size = new Size(121, 23);
            ResolutionComboBox.TabIndex = 1;
            //
            // WindowModeCheckBox
            //
            WindowModeCheckBox.AutoSize = true;
            WindowModeCheckBox.Cursor = Cursors.Hand;
            WindowModeCheckBox.ForeColor = Color.IndianRed;
            WindowModeCheckBox.Location = new Point(163, 25);
            WindowModeCheckBox.Name = StringTable.GetString193();
            WindowModeCheckBox.Size = new Size(107, 19);
            WindowModeCheckBox.TabIndex = 2;
            WindowModeCheckBox.Tag = StringTable.GetString110();
            WindowModeCheckBox.Text = StringTable.GetString174();
            WindowModeCheckBox.UseCompatibleTextRendering = true;
            WindowModeCheckBox.UseVisualStyleBackColor = true;
            // 
            // AudioGroup
            //
            AudioGroup.BackColor = Color.Transparent;
            AudioGroup.Controls.Add(VolumeTrackBar);
            AudioGroup.Controls.Add(MusicCheckBox);
            AudioGroup.Controls.Add(SoundCheckBox);
            AudioGroup.FlatStyle = FlatStyle.Popup;
            AudioGroup.Font = new Font(StringTable.GetString275(), 9F, FontStyle.Bold);
            AudioGroup.ForeColor = Color.Goldenrod;
            AudioGroup.Location = new Point(31, 201);
            AudioGroup.Name = StringTable.GetString280();
            AudioGroup.Size = new Size(308, 88);
            AudioGroup.TabIndex = 10;
            AudioGroup.TabStop = false;
            AudioGroup.Tag = StringTable.GetString112();
            AudioGroup.Text = StringTable.GetString175();
            // 
            // VolumeTrackBar
            //
            VolumeTrackBar.AutoSize = false;
            VolumeTrackBar.BackColor = SystemColors.Control;
            VolumeTrackBar.Cursor = Cursors.NoMoveHoriz;
            VolumeTrackBar.LargeChange = 1;
            VolumeTrackBar.Location = new Point(22, 51);
            VolumeTrackBar.Maximum = 9;
            VolumeTrackBar.Name = StringTable.GetString196();
            VolumeTrackBar.Size = new Size(257, 21);
            VolumeTrackBar.TabIndex = 3;
            // 
            // MusicCheckBox
            //
            MusicCheckBox.AutoSize = true;
            MusicCheckBox.Cursor = Cursors.Hand;
            MusicCheckBox.ForeColor = Color.IndianRed;
            MusicCheckBox.Location = new Point(175, 20);
            MusicCheckBox.Name = StringTable.GetString248();
            MusicCheckBox.Size = new Size(59, 19);
            MusicCheckBox.TabIndex = 2;
            MusicCheckBox.Tag = StringTable.GetString116();
            MusicCheckBox.Text = StringTable.GetString177();
            MusicCheckBox.UseCompatibleTextRendering = true;
            MusicCheckBox.UseVisualStyleBackColor = true;
            // 
            // SoundCheckBox
            //
            SoundCheckBox.AutoSize = true;
            SoundCheckBox.Cursor = Cursors.Hand;
            SoundCheckBox.ForeColor = Color.IndianRed;
            SoundCheckBox.Location = new Point(66, 20);
            SoundCheckBox.Name = StringTable.GetString247();
            SoundCheckBox.Size = new Size(69, 19);
            SoundCheckBox.TabIndex = 1;
            SoundCheckBox.Tag = StringTable.GetString114();
            SoundCheckBox.Text = StringTable.GetString176();
            SoundCheckBox.UseCompatibleTextRendering = true;
            SoundCheckBox.UseVisualStyleBackColor = true;
            // 
            // LanguageGroup
            //
            LanguageGroup.BackColor = Color.Transparent;
            LanguageGroup.Controls.Add(ChineseRadioButton);
            LanguageGroup.Controls.Add(EnglishRadioButton);
            LanguageGroup.Controls.Add(SpanishRadioButton);
            LanguageGroup.FlatStyle = FlatStyle.Popup;
            LanguageGroup.Font = new Font(StringTable.GetString275(), 9F, FontStyle.Bold);
            LanguageGroup.ForeColor = Color.Goldenrod;
            LanguageGroup.Location = new Point(31, 300);
            LanguageGroup.Name = StringTable.GetString281();
            LanguageGroup.Size = new Size(308, 55);
            LanguageGroup.TabIndex = 11;
            LanguageGroup.TabStop = false;
            LanguageGroup.Tag = StringTable.GetString120();
            LanguageGroup.Text = StringTable.GetString178();
            //
            // ChineseRadioButton
            //
            ChineseRadioButton.AutoSize = true;
            ChineseRadioButton.Cursor = Cursors.Hand;
            ChineseRadioButton.ForeColor = Color.IndianRed;
            ChineseRadioButton.Location = new Point(197, 22);
            ChineseRadioButton.Name = StringTable.GetString282();
            ChineseRadioButton.Size = new Size(84, 19);
            ChineseRadioButton.TabIndex = 3;
            ChineseRadioButton.TabStop = true;
            ChineseRadioButton.Text = StringTable.GetString199();
            ChineseRadioButton.UseCompatibleTextRendering = true;
            ChineseRadioButton.UseVisualStyleBackColor = true;
            ChineseRadioButton.CheckedChanged += new EventHandler(ChineseRadioButton_CheckedChanged);
            // 
            // EnglishRadioButton
            //
            EnglishRadioButton.AutoSize = true;
            EnglishRadioButton.Cursor = Cursors.Hand;
            EnglishRadioButton.ForeColor = Color.IndianRed;
            EnglishRadioButton.Location = new Point(108, 22);
            EnglishRadioButton.Name = StringTable.GetString283();
            EnglishRadioButton.Size = new Size(71, 19);
            EnglishRadioButton.TabIndex = 2;
            EnglishRadioButton.TabStop = true;
            EnglishRadioButton.Text = StringTable.GetString198();
            EnglishRadioButton.UseCompatibleTextRendering = true;
            EnglishRadioButton.UseVisualStyleBackColor = true;
            EnglishRadioButton.CheckedChanged += new EventHandler(EnglishRadioButton_CheckedChanged);
            // 
            // SpanishRadioButton
            //
            SpanishRadioButton.AutoSize = true;
            SpanishRadioButton.Cursor = Cursors.Hand;
            SpanishRadioButton.ForeColor = Color.IndianRed;
            SpanishRadioButton.Location = new Point(24, 22);
            SpanishRadioButton.Name = StringTable.GetString284();
            SpanishRadioButton.Size = new Size(67, 19);
            SpanishRadioButton.TabIndex = 1;
            SpanishRadioButton.TabStop = true;
            SpanishRadioButton.Text = StringTable.GetString197();
            SpanishRadioButton.UseCompatibleTextRendering = true;
            SpanishRadioButton.UseVisualStyleBackColor = true;
            SpanishRadioButton.CheckedChanged += new EventHandler(SpanishRadioButton_CheckedChanged);
            // 
            // Opciones
            //
            AutoScaleMode = AutoScaleMode.None;
            BackgroundImage = GameResources.OptionsBackground;
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = new Size(369, 412);
            Controls.Add(AccountGroup);
            Controls.Add(VideoGroup);
            Controls.Add(AudioGroup);
            Controls.Add(LanguageGroup);
            Controls.Add(OkButton);
            Controls.Add(CancelButton);
            FormBorderStyle = FormBorderStyle.None;
            Icon = ((Icon)(resources.GetObject(StringTable.GetString228())));
            MaximizeBox = false;
            Name = StringTable.GetString168();
            RightToLeft = RightToLeft.No;
            StartPosition = FormStartPosition.CenterParent;
            Text = StringTable.GetString168();
            Load += new EventHandler(Opciones_Load);
            AccountGroup.ResumeLayout(false);
            AccountGroup.PerformLayout();
            VideoGroup.ResumeLayout(false);
            VideoGroup.PerformLayout();
            AudioGroup.ResumeLayout(false);
            AudioGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(VolumeTrackBar)).EndInit();
            LanguageGroup.ResumeLayout(false);
            LanguageGroup.PerformLayout();
            ResumeLayout(false);
        }
        /// <summary>
        /// Callback handed to SettingsStore.AddLanguageChangedHandler; it relabels this form for the given language.
        /// </summary>
        private void OnLanguageChanged(string language)
        {
            LanguageSwitcher.Apply(this, language);
        }

        #endregion

        #region Variables

        // System
        private System.ComponentModel.IContainer components;

        // Componentes
        public Button OkButton;
        /// <summary>
        /// Hides Form.CancelButton with a field. Assigning this field does not set the form's own
        /// CancelButton property.
        /// </summary>
        public new Button CancelButton;
        private GroupBox AccountGroup;
        private Label AccountLabel;
        private TextBox AccountTextBox;
        private GroupBox VideoGroup;
        private ComboBox ResolutionComboBox;
        private CheckBox WindowModeCheckBox;
        private GroupBox AudioGroup;
        private TrackBar VolumeTrackBar;
        private CheckBox MusicCheckBox;
        private CheckBox SoundCheckBox;
        private GroupBox LanguageGroup;
        private RadioButton ChineseRadioButton;
        private RadioButton EnglishRadioButton;
        private RadioButton SpanishRadioButton;

        #endregion
    }
}
