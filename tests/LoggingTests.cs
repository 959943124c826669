/*
 * Checks that Log writes to a file named by the current date in the folder it is given, leaves out
 * debug text unless debug is turned on, and deletes dated log files past the storage period while
 * keeping recent files and files with other names. Each Log is built from a LogConfiguration
 * pushed into a fresh ConfigurationManager. Every test uses its own temporary folder, so one
 * test's files never reach another.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Garrino.DALVOBEX.Aggregator.Configuration;
using Garrino.DALVOBEX.Aggregator.Logging;
using Garrino.DALVOBEX.Aggregator.Public.Configurations;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>
    /// xUnit runs test classes in the same named collection one at a time, so these tests never
    /// overlap with others in the "Configuration file" collection.
    /// </summary>
    [Collection("Configuration file")]
    public class LoggingTests
    {
        private static Log CreateLog(string folder, bool debug = false, bool deleteOld = false)
        {
            var manager = new ConfigurationManager();
            // The settings must be in the manager before the Log is built from it below. The
            // deletion test relies on LogFileTime being 7.
            manager.GetConverter().UpdateConfigurationManager(new LogConfiguration
            {
                UseFileLog = true,
                LogCatalog = folder,
                LogDebugInfo = debug,
                DeleteLogFile = deleteOld,
                LogFileTime = 7
            });
            return new Log(manager);
        }

        private static string ReadLog(string folder)
        {
            // The file is named by today's local date, so it must be read on the same day the
            // message was written.
            return File.ReadAllText(Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd") + ".log"));
        }

        [Fact]
        public void LoggerWritesMessagesAndErrorsToItsDailyFile()
        {
            var folder = TestFolders.NewTemp();
            var log = CreateLog(folder);

            log.WriteToLog("news pass started");
            log.WriteToLog(new InvalidOperationException("outer", new IOException("disk full")), "while saving");
            log.LogDebug("debug detail");

            var text = ReadLog(folder);
            Assert.Contains("Информация: news pass started", text);
            Assert.Contains("outer", text);
            Assert.Contains("disk full", text);
            Assert.Contains("while saving", text);
            // CreateLog turns debug off by default, so this text must not reach the file.
            Assert.DoesNotContain("debug detail", text);
        }

        [Fact]
        public void WarningsAreWrittenToTheDailyFile()
        {
            var folder = TestFolders.NewTemp();
            CreateLog(folder).WriteToLog("printer queue is slow", TraceEventType.Warning);

            // A warning is expected to carry the same prefix that a plain message gets.
            Assert.Contains("Информация: printer queue is slow", ReadLog(folder));
        }

        [Fact]
        public void DebugTextIsWrittenOnlyWhenTurnedOn()
        {
            var folder = TestFolders.NewTemp();
            CreateLog(folder, debug: true).LogDebug("debug detail");

            Assert.Contains("debug detail", ReadLog(folder));
        }

        [Fact]
        public void OldDatedLogFilesAreDeletedAndOthersKept()
        {
            var folder = TestFolders.NewTemp();
            var old = Path.Combine(folder, "2000-01-01.log");
            var recent = Path.Combine(folder, DateTime.Now.AddDays(-2).ToString("yyyy-MM-dd") + ".log");
            var other = Path.Combine(folder, "notes.log");
            foreach (var file in new[] { old, recent, other })
            {
                File.WriteAllText(file, "x");
            }

            CreateLog(folder, deleteOld: true);
            // The test doesn't assume the deletion has finished when the constructor returns. It
            // polls up to 50 times at 100 ms, about five seconds, before asserting.
            for (int i = 0; i < 50 && File.Exists(old); i++)
            {
                Thread.Sleep(100);
            }

            Assert.False(File.Exists(old));
            // With LogFileTime 7, a file dated two days back is inside the period, and notes.log
            // has no date in its name, so both stay.
            Assert.True(File.Exists(recent));
            Assert.True(File.Exists(other));
        }
    }
}
