/*
 * Appends timestamped lines to a separate log file for each application and day, under that app's
 * logs folder. A single global lock serializes all writes in the process, whatever the app.
 */
using System;
using System.Collections.Concurrent;
using System.IO;

namespace MP3Suite.Common.Logging
{
    public static class Logger
    {
        private static readonly object _lock = new object();
        private static readonly string baseDir = @"C:\MP3Suite\AppName\logs";
        private static readonly string sessionStamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
        private static readonly ConcurrentDictionary<string, string> appLogFiles =
            new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // Per-application daily log file (rolls over each day)
        private static string GetDailyLogFile(string appName, DateTime now)
        {
            // For example, "Player" gives C:\MP3Suite\Player\logs.
            string appDir = baseDir.Replace("AppName", appName);
            Directory.CreateDirectory(appDir);

            string datePart = now.ToString("yyyyMMdd");
            return Path.Combine(appDir, $"{appName}_Log_{datePart}.txt");
        }

        public static void Log(string appName, string message, LogSeverity severity)
        {
            // Stops concurrent appends from interleaving within this process.
            lock (_lock)
            {
                // One reading of the clock picks both the file and the line's timestamp, so each
                // line lands in the file for its own day.
                DateTime now = DateTime.Now;
                string logFile = GetDailyLogFile(appName, now);
                File.AppendAllText(
                    logFile,
                    $"{now:yyyy-MM-dd HH:mm:ss} [{severity}] - {message}{Environment.NewLine}"
                );
            }
        }
    }

}
