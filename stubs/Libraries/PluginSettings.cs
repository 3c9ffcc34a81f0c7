// Stand-in for Plugin.Settings (Xam.Plugins.Settings), which no registry serves: the app's
// settings kept as text in settings.json, in the folder that the phone host gives.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Only the string, bool and DateTime overloads are here, while the ISettings of
    /// Plugin.Settings also has overloads for other types, such as numbers and Guid, and has
    /// Remove, Clear and Contains.
    /// </summary>
    public interface ISettings
    {
        string GetValueOrDefault(string key, string defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        DateTime GetValueOrDefault(string key, DateTime defaultValue);
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, bool value);
        bool AddOrUpdateValue(string key, DateTime value);
    }
}

namespace Plugin.Settings
{
    using Plugin.Settings.Abstractions;

    public static class CrossSettings
    {
        static SettingsFile current;

        /// <summary>The folder of the settings file; the phone host sets it.</summary>
        public static string Folder { get; set; } = AppContext.BaseDirectory;

        public static ISettings Current
        {
            get
            {
                var path = Path.Combine(Folder, "settings.json");
                lock (typeof(CrossSettings))
                {
                    if (current == null || current.Path != path)
                        current = new SettingsFile(path);
                    return current;
                }
            }
        }

        class SettingsFile : ISettings
        {
            public readonly string Path;
            readonly Dictionary<string, string> values;

            public SettingsFile(string path)
            {
                Path = path;
                values = File.Exists(path)
                    ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path))
                    : new Dictionary<string, string>();
            }

            string Get(string key)
            {
                lock (values)
                    return values.TryGetValue(key, out var value) ? value : null;
            }

            bool Set(string key, string value)
            {
                lock (values)
                {
                    values[key] = value;
                    File.WriteAllText(Path, JsonConvert.SerializeObject(values, Formatting.Indented));
                }
                return true;
            }

            public string GetValueOrDefault(string key, string defaultValue) => Get(key) ?? defaultValue;

            public bool GetValueOrDefault(string key, bool defaultValue) => Get(key) is string value ? bool.Parse(value) : defaultValue;

            public DateTime GetValueOrDefault(string key, DateTime defaultValue) =>
                Get(key) is string value ? DateTime.Parse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind) : defaultValue;

            public bool AddOrUpdateValue(string key, string value) => Set(key, value);

            public bool AddOrUpdateValue(string key, bool value) => Set(key, value.ToString());

            public bool AddOrUpdateValue(string key, DateTime value) => Set(key, value.ToString("o", CultureInfo.InvariantCulture));
        }
    }
}
