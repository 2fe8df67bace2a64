using System.Collections.Generic;
using System.Windows.Forms;
using App.Resources;

namespace App.Launcher
{
    public static class OptionCatalog
    {
        /// <summary>
        /// The game's screen resolutions by the number the game stores.
        /// </summary>
        public static readonly Dictionary<int, string> Resolutions = new Dictionary<int, string>
        {
            { 1, "800x600" },
            { 2, "1024x768" },
            { 3, "1280x720" },
            { 4, "1280x1024" },
            { 5, "1366x768" },
            { 6, "1600x900" },
            { 7, "1920x1080" },
        };

        /// <summary>
        /// The texts of every translation key, by language; the default language uses the designer's
        /// default texts.
        /// </summary>
        public static readonly Dictionary<string, Dictionary<string, string>> Languages = new Dictionary<string, Dictionary<string, string>>
        {
            {
                StringTable.GetString88(), new Dictionary<string, string>
                {
                    { StringTable.GetString92(), StringTable.GetString166() },
                    { StringTable.GetString94(), StringTable.GetString167() },
                    { StringTable.GetString96(), StringTable.GetString168() },
                    { StringTable.GetString36(), StringTable.GetString168() },
                    { StringTable.GetString102(), StringTable.GetString170() },
                    { StringTable.GetString104(), StringTable.GetString171() },
                    { StringTable.GetString106(), StringTable.GetString172() },
                    { StringTable.GetString110(), StringTable.GetString174() },
                    { StringTable.GetString112(), StringTable.GetString175() },
                    { StringTable.GetString114(), StringTable.GetString176() },
                    { StringTable.GetString116(), StringTable.GetString177() },
                    { StringTable.GetString120(), StringTable.GetString178() },
                    { StringTable.GetString124(), StringTable.GetString180() },
                    { StringTable.GetString140(), StringTable.GetString188() },
                    { StringTable.GetString126(), "Abriendo la sesión de actualización..." },
                    { StringTable.GetString128(), "Descargando la lista de archivos..." },
                    { StringTable.GetString130(), "Comprobando los archivos..." },
                    { StringTable.GetString134(), "Descargando {0} archivos..." },
                    { StringTable.GetString138(), "Archivos al día." },
                    { StringTable.GetString142(), "Reparación terminada." },
                    { global::Launcher.Messages.uq(), "{0} - {1} - quedan {2}" },
                }
            },
            {
                StringTable.GetString91(), new Dictionary<string, string>
                {
                    { StringTable.GetString92(), "Play" },
                    { StringTable.GetString94(), "Exit" },
                    { StringTable.GetString96(), "Options" },
                    { StringTable.GetString36(), "Options" },
                    { StringTable.GetString102(), "Account" },
                    { StringTable.GetString104(), "User:" },
                    { StringTable.GetString106(), "Video" },
                    { StringTable.GetString110(), "Window mode" },
                    { StringTable.GetString112(), "Audio" },
                    { StringTable.GetString114(), "Sound" },
                    { StringTable.GetString116(), "Music" },
                    { StringTable.GetString120(), "Language" },
                    { StringTable.GetString124(), "OK" },
                    { StringTable.GetString140(), "Repair files" },
                    { StringTable.GetString126(), "Opening the update session..." },
                    { StringTable.GetString128(), "Downloading the file list..." },
                    { StringTable.GetString130(), "Checking the files..." },
                    { StringTable.GetString134(), "Downloading {0} files..." },
                    { StringTable.GetString138(), "Files up to date." },
                    { StringTable.GetString142(), "Repair finished." },
                    { global::Launcher.Messages.uq(), "{0} - {1} - {2} left" },
                }
            },
            {
                StringTable.GetString144(), new Dictionary<string, string>
                {
                    { StringTable.GetString92(), "开始游戏" },
                    { StringTable.GetString94(), "退出" },
                    { StringTable.GetString96(), "选项" },
                    { StringTable.GetString36(), "选项" },
                    { StringTable.GetString102(), "账号" },
                    { StringTable.GetString104(), "用户名:" },
                    { StringTable.GetString106(), "视频" },
                    { StringTable.GetString110(), "窗口模式" },
                    { StringTable.GetString112(), "音频" },
                    { StringTable.GetString114(), "音效" },
                    { StringTable.GetString116(), "音乐" },
                    { StringTable.GetString120(), "语言" },
                    { StringTable.GetString124(), "确定" },
                    { StringTable.GetString140(), "修复文件" },
                    { StringTable.GetString126(), "正在打开更新会话..." },
                    { StringTable.GetString128(), "正在下载文件列表..." },
                    { StringTable.GetString130(), "正在检查文件..." },
                    { StringTable.GetString134(), "正在下载 {0} 个文件..." },
                    { StringTable.GetString138(), "文件已是最新。" },
                    { StringTable.GetString142(), "修复完成。" },
                    { global::Launcher.Messages.uq(), "{0} - {1} - 剩余 {2}" },
                }
            },
        };
    }

    public static class LanguageSwitcher
    {
        /// <summary>
        /// The key's text in the language (null: the default language), formatted with args; an
        /// unknown key gives the key itself.
        /// </summary>
        public static string Translate(string key, string language, params object[] args)
        {
            Dictionary<string, string> texts;
            if (language == null || !OptionCatalog.Languages.TryGetValue(language, out texts))
            {
                texts = OptionCatalog.Languages[StringTable.GetString88()];
            }
            string text;
            if (key == null || !texts.TryGetValue(key, out text))
            {
                return key;
            }
            return args == null || args.Length == 0 ? text : string.Format(text, args);
        }

        /// <summary>
        /// Relabels the control and every child whose Tag is a translation key.
        /// </summary>
        public static void Apply(Control control, string language)
        {
            string key = control.Tag as string;
            if (key != null && OptionCatalog.Languages[StringTable.GetString88()].ContainsKey(key))
            {
                control.Text = Translate(key, language);
            }
            foreach (Control child in control.Controls)
            {
                Apply(child, language);
            }
        }
    }
}
