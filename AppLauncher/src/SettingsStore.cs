using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace App.Launcher
{
    /// <summary>
    /// The player's saved options; a value never saved is null.
    /// </summary>
    public class UserSettings
    {
        public int? Resolution { get; set; }
        public bool? WindowMode { get; set; }
        public bool? Sound { get; set; }
        public bool? Music { get; set; }
        public int? Volume { get; set; }
        public string Account { get; set; }
        public string Language { get; set; }
    }

    /// <summary>
    /// Loads and saves the settings file beside the program and tells the windows when the
    /// language changes.
    /// </summary>
    public class SettingsStore
    {
        public const string FileName = "settings.json";

        /// <summary>
        /// The constructor reads the file when the type is first used, so a read or JSON error
        /// there surfaces as a TypeInitializationException.
        /// </summary>
        public static readonly SettingsStore Instance = new SettingsStore();

        private readonly List<Action<string>> languageChangedHandlers = new List<Action<string>>();

        private SettingsStore()
        {
            // A file holding the JSON literal null also yields empty settings.
            this.Current = File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<UserSettings>(File.ReadAllText(FilePath)) ?? new UserSettings()
                : new UserSettings();
        }

        public static string FilePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName); }
        }

        public UserSettings Current { get; private set; }

        public void AddLanguageChangedHandler(Action<string> handler)
        {
            this.languageChangedHandlers.Add(handler);
        }

        public void RemoveLanguageChangedHandler(Action<string> handler)
        {
            this.languageChangedHandlers.Remove(handler);
        }

        public void SetLanguage(string language)
        {
            // This does not write to disk; Save must be called separately.
            this.Current.Language = language;
            // Looping over a copy lets a handler add or remove handlers while the loop runs.
            foreach (var handler in this.languageChangedHandlers.ToArray())
            {
                handler(language);
            }
        }

        public void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(this.Current, Formatting.Indented));
        }
    }
}
