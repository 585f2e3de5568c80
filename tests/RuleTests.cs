/*
 * Checks the utility rules directly in this process, without starting the program. Logger keeps
 * its settings in static properties, so each test that uses it first points it at a new temporary
 * folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

using Sollenix.Commons.Utils;
using Sollenix.Global;
using Xunit;

namespace JalroNor.Tests
{
    /// <summary>
    /// The rules that the jobs rest on. Logger is static, so only this class sets it.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void LoggerDropsEntriesAboveItsLevelAndHoldsTheRestUntilFlush()
        {
            Logger.Location = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Logger.BaseFileName = "level.log";
            Logger.AutoFlush = false;
            // TraceLevel orders Error 1, Warning 2, Info 3, so at Warning the Info entry (3 > 2)
            // is dropped while Warn (2) and Fatal, which logs at Error (1), are kept.
            Logger.Level = TraceLevel.Warning;
            string file = Path.Combine(Logger.Location, Logger.BaseFileName);

            Logger.Info("info {0}", 1);
            Logger.Warn("warn {0}", 2);
            Logger.Fatal("fatal {0}", 3);
            // With AutoFlush off nothing is written yet; the folder itself is only made by Flush.
            Assert.False(File.Exists(file));

            Logger.Flush();
            string[] lines = File.ReadAllLines(file);
            Assert.Equal(2, lines.Length);
            Assert.EndsWith("WARN warn 2", lines[0]);
            Assert.EndsWith("FATAL fatal 3", lines[1]);
        }

        [Fact]
        public void ClearLogsKeepsTheNewestLogFilesOnly()
        {
            Logger.Location = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            // Write times rise with the day, so 5.log is newest and 1.log oldest.
            for (int day = 1; day <= 5; day++)
            {
                string file = Path.Combine(Logger.Location, day + ".log");
                File.WriteAllText(file, "");
                File.SetLastWriteTimeUtc(file, new DateTime(2026, 1, day));
            }
            File.WriteAllText(Path.Combine(Logger.Location, "other.txt"), "");

            // Sorted newest first, Skip(3) leaves 2.log and 1.log to delete; other.txt does not
            // match *.log and stays.
            Logger.ClearLogs(3);

            Assert.Equal(new[] { "3.log", "4.log", "5.log", "other.txt" },
                Directory.GetFiles(Logger.Location).Select(Path.GetFileName).OrderBy(name => name));
        }

        [Fact]
        public void StartupFlagsSetConsoleModeOnlyForTheConsoleFlagInAnyCase()
        {
            StartupFlags.Initialize(new[] { "-other", "-CONSOLE" });
            Assert.True(StartupFlags.ConsoleMode);

            // Initialize assigns rather than adds, so a second call without the flag turns console
            // mode off again.
            StartupFlags.Initialize(new[] { "-other" });
            Assert.False(StartupFlags.ConsoleMode);
        }

        [Fact]
        public void StringUtilsJoinGivesAnEmptyStringForNull()
        {
            Assert.Equal(string.Empty, StringUtils.Join(", ", null));
        }
    }
}
