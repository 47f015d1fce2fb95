using System;
using System.Collections.Concurrent;
using System.IO;

namespace MP3Suite.Common.Logging
{
    /// <summary>
    /// Writes each application's messages to its own file under a per-app folder, one file per
    /// calendar day.
    /// </summary>
    public static class Logger
    {
        private static readonly object _lock = new object();
        private static readonly string baseDir = @"C:\MP3Suite\AppName\logs";
        static string appDir = string.Empty;
        private static readonly string sessionStamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
        private static readonly ConcurrentDictionary<string, string> appLogFiles =
            new ConcurrentDictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        // Per-application daily log file (rolls over each day)
        private static string GetDailyLogFile(string appName)
        {
            // Rebuilt on every call from the app name, so the shared field only holds the folder
            // of the most recent caller.
            appDir  = baseDir.Replace("AppName", appName);
            Directory.CreateDirectory(appDir);

            // The date is read before the lock, so a message logged around midnight can land in
            // the previous day's file.
            string datePart = DateTime.Now.ToString("yyyyMMdd");
            return Path.Combine(appDir, $"{appName}_Log_{datePart}.txt");
        }

        public static void Log(string appName, string message, LogSeverity severity)
        {
            string logFile = GetDailyLogFile(appName);

            // One lock for all apps keeps concurrent appends to the same file from interleaving.
            lock (_lock)
            {
                File.AppendAllText(
                    logFile,
                    $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{severity}] - {message}{Environment.NewLine}"
                );
            }
        }
    }

}
