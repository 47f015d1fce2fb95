/*
 * Tests the config manager and the logger through files they create in the current directory. The
 * constructor switches to a fresh temp folder and Dispose switches back and deletes it. Config
 * tests write files directly, call ConfigManager, and read the files back to check parsing,
 * case-insensitive keys and which app each call touches. Log tests read the daily log files,
 * including after several threads have logged at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;

namespace MP3Suite.Common.Tests
{
    using MP3Suite.Common.ConfigManager;
    using MP3Suite.Common.Logging;
    using ConfigManager = MP3Suite.Common.ConfigManager.ConfigManager;

    // On Linux the library's Windows paths are names in the current directory, so each test
    // works in a fresh temp folder; tests of one class never run in parallel.
    public class CommonTests : IDisposable
    {
        private readonly string previousDir = Directory.GetCurrentDirectory();
        private readonly string workDir = Directory.CreateTempSubdirectory("MP3SuiteTests").FullName;

        /// <summary>
        /// Every path the library builds lands under workDir, so tests see no files left by earlier
        /// runs.
        /// </summary>
        public CommonTests() => Directory.SetCurrentDirectory(workDir);

        public void Dispose()
        {
            Directory.SetCurrentDirectory(previousDir);
            Directory.Delete(workDir, true);
        }

        private static string ConfigFile(string appName) => $@"c:\MP3Suite\{appName}\config.txt";

        [Fact]
        public void LoadConfig_ReadsKeyValueLines()
        {
            // With no file yet, loading yields an empty dictionary rather than throwing.
            Assert.Empty(ConfigManager.LoadConfig("App"));

            File.WriteAllLines(ConfigFile("App"), new[]
            {
                "  Name = Player  ", "", "no equals sign", "url=a=b", "NAME=second", "empty=",
            });
            var config = ConfigManager.LoadConfig("App");

            // Trace: the blank line and the line without '=' are dropped, and "url=a=b" splits at
            // its first '='. "NAME=second" matches "name" case-insensitively and does not replace
            // it, so name, url and empty remain: 3 keys.
            Assert.Equal(3, config.Count);
            Assert.Equal("Player", config["name"]);
            Assert.Equal("a=b", config["url"]);
            Assert.Equal("", config["empty"]);
        }

        [Fact]
        public void SaveConfig_WritesToLastLoadedApp()
        {
            ConfigManager.LoadConfig("First");
            ConfigManager.LoadConfig("Second");
            // SaveConfig takes no app name, so it targets "Second", the app loaded most recently.
            ConfigManager.SaveConfig(new Dictionary<string, string> { ["a"] = "1", ["b"] = "x=y" });

            Assert.Equal(new[] { "a=1", "b=x=y" }, File.ReadAllLines(ConfigFile("Second")));
            // Loading "First" alone created no file for it.
            Assert.False(File.Exists(ConfigFile("First")));
        }

        [Fact]
        public void GetValue_RereadsLastLoadedApp()
        {
            ConfigManager.LoadConfig("App");
            // The file is written after the load, so the value 7 can only come from GetValue
            // reading the file again.
            File.WriteAllText(ConfigFile("App"), "volume=7");

            Assert.Equal("7", ConfigManager.GetValue("Volume"));
            Assert.Equal(string.Empty, ConfigManager.GetValue("missing"));
        }

        [Fact]
        public void SetValue_SetsOneKeyAndKeepsOthers()
        {
            File.WriteAllLines(ConfigFile("App"), new[] { "a=1", "b=2" });
            // "B" replaces "b" but the line keeps the file's lowercase key. The new key "c" is
            // appended after the existing lines.
            ConfigManager.SetValue("App", "B", "3");
            ConfigManager.SetValue("App", "c", "4");

            Assert.Equal(new[] { "a=1", "b=3", "c=4" }, File.ReadAllLines(ConfigFile("App")));
        }

        [Fact]
        public void ConfigExtensionsGetValue_FallsBackToDefault()
        {
            var config = new Dictionary<string, string> { ["a"] = "1" };

            Assert.Equal("1", config.GetValue("a", "d"));
            Assert.Equal("d", config.GetValue("b", "d"));
            // Leaving out the default gives an empty string.
            Assert.Equal("", config.GetValue("b"));
        }

        [Fact]
        public void Log_AppendsToEachAppsDailyFile()
        {
            string day = DateTime.Now.ToString("yyyyMMdd");
            Logger.Log("Alpha", "first", LogSeverity.Warn);
            Logger.Log("Alpha", "second", LogSeverity.Debug);
            Logger.Log("Beta", "other", LogSeverity.Error);

            var alpha = File.ReadAllLines(Path.Combine(@"C:\MP3Suite\Alpha\logs", $"Alpha_Log_{day}.txt"));
            Assert.Equal(2, alpha.Length);
            // Line format is "yyyy-MM-dd HH:mm:ss [Severity] - message".
            Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d \[Warn\] - first$", alpha[0]);
            Assert.EndsWith(" [Debug] - second", alpha[1]);
            Assert.Equal(new[] { Path.Combine(@"C:\MP3Suite\Beta\logs", $"Beta_Log_{day}.txt") },
                Directory.GetFiles(@"C:\MP3Suite\Beta\logs"));
        }

        [Fact]
        public void Log_KeepsAppsApartWhenLoggingInParallel()
        {
            // Even indexes log to Alpha and odd ones to Beta, so 4 threads × 500 messages give
            // 2000 lines per app.
            var threads = new Thread[8];
            for (int t = 0; t < threads.Length; t++)
            {
                // Declared inside the loop so each lambda captures its own app.
                string app = t % 2 == 0 ? "Alpha" : "Beta";
                threads[t] = new Thread(() =>
                {
                    for (int i = 0; i < 500; i++)
                        Logger.Log(app, $"m{i}", LogSeverity.Info);
                });
                threads[t].Start();
            }
            // Every thread is joined before any file is read.
            foreach (var thread in threads)
                thread.Join();

            foreach (var app in new[] { "Alpha", "Beta" })
            {
                // Each app must have exactly one log file, with no lines written to the other
                // app's file.
                var file = Assert.Single(Directory.GetFiles($@"C:\MP3Suite\{app}\logs"));
                Assert.StartsWith($"{app}_Log_", Path.GetFileName(file));
                Assert.Equal(2000, File.ReadAllLines(file).Length);
            }
        }
    }
}
