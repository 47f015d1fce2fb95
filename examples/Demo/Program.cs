using System;
using MP3Suite.Common.ConfigManager;
using MP3Suite.Common.Logging;

namespace MP3Suite.Demo
{
    /// <summary>
    /// Usage: Demo &lt;app&gt; &lt;key&gt; &lt;value&gt;. Sets the value in the app's config, prints the
    /// app's config and logs one line for the app.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string appName = args[0], key = args[1], value = args[2];
            ConfigManager.SetValue(appName, key, value);
            foreach (var kvp in ConfigManager.LoadConfig(appName))
                Console.WriteLine($"{kvp.Key}={kvp.Value}");
            Logger.Log(appName, $"Set {key}={value}", LogSeverity.Info);
        }
    }
}
