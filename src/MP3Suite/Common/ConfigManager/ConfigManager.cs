/*
 * Reads and writes a per-application text file of key=value lines, at a fixed path in which the
 * app name fills the placeholder. LoadConfig sets the shared app name and resolved path that
 * SaveConfig and GetValue reuse, so one of LoadConfig or SetValue must run before them. Keys are
 * case-insensitive, and SetValue does a full load, change and rewrite.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace MP3Suite.Common.ConfigManager
{
    public static class ConfigManager
    {
        private const string gsConfigPathTemplate = @"c:\MP3Suite\AppName\config.txt";
        private static string gsConfigPath = gsConfigPathTemplate;
        private static string gsAppName;

        public static Dictionary<string, string> LoadConfig(string appName)
        {
            var config = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            gsAppName = appName;
            // For example, appName "Player" gives c:\MP3Suite\Player\config.txt.
            gsConfigPath = gsConfigPathTemplate.Replace("AppName", gsAppName);
            if (!File.Exists(gsConfigPath))
                return config;

            foreach (var line in File.ReadAllLines(gsConfigPath))
            {
                if (string.IsNullOrWhiteSpace(line) || !line.Contains("="))
                    continue;
                // The limit of two parts keeps later '=' signs in the value, so "url=a=b" yields
                // key "url" and value "a=b".
                var parts = line.Split(new[] { '=' }, 2);
                var key = parts[0].Trim();
                var value = parts[1].Trim();
                // For a duplicate key, the first line wins.
                if (!config.ContainsKey(key))
                    config[key] = value;
            }

            return config;
        }

        public static void SaveConfig(Dictionary<string, string> config)
        {
            // Lines skipped on load are not written back.
            var lines = config.Select(kvp => $"{kvp.Key}={kvp.Value}");
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(gsConfigPath)));
            File.WriteAllLines(gsConfigPath, lines);
        }

        public static string GetValue(string key)
        {
            // Rereads the file on every call, for the app most recently loaded; a missing key
            // gives an empty string.
            var config = LoadConfig(gsAppName);
            return config.TryGetValue(key, out var value) ? value : string.Empty;
        }

        public static void SetValue(string appName, string key, string value)
        {
            // This also switches the shared path, so later SaveConfig and GetValue calls target
            // this app.
            var config = LoadConfig(appName);
            config[key] = value;
            SaveConfig(config);
        }
    }
    public static class ConfigExtensions
    {
        public static string GetValue(this Dictionary<string, string> dict, string key, string defaultValue = "")
        {
            return dict.TryGetValue(key, out var value) ? value : defaultValue;
        }
    }
}
