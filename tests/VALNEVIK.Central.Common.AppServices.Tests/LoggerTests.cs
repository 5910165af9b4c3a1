/*
 * Checks the Logger singleton and two of its observers. LogToNLog forwards events to NLog, which
 * these tests redirect to an in-memory target. LogToEventLog writes to an event log that Mono
 * keeps as files in a temporary folder. Logger.Instance, its Severity and the NLog configuration
 * are process-wide, so each test attaches its observer and sets the severity, then detaches it and
 * resets the severity to Error in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using NLog;
using NLog.Config;
using NLog.Targets;
using VALNEVIK.Central.Common.AppServices;
using Xunit;

namespace VALNEVIK.Central.Common.AppServices.Tests
{
    public class LoggerTests
    {
        private static string TempFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        /// <summary>
        /// Only loggers named "nlog" are routed to memory. Each line holds the level, message,
        /// ProductName property and exception.
        /// </summary>
        private static MemoryTarget UseNLogMemory()
        {
            var memory = new MemoryTarget { Layout = "${level}|${message}|${event-properties:ProductName}|${exception}" };
            var config = new LoggingConfiguration();
            config.AddRule(NLog.LogLevel.Trace, NLog.LogLevel.Fatal, memory, "nlog");
            LogManager.Configuration = config;
            return memory;
        }

        [Fact]
        public void Logger_hands_events_at_or_above_its_severity_to_NLog()
        {
            var memory = UseNLogMemory();
            var observer = new LogToNLog(Path.Combine(TempFolder(), "logs", "app.log"));
            Logger.Instance.Attach(observer);
            try
            {
                // With severity Warning the Info call is dropped, so exactly two events reach
                // NLog.
                Logger.Instance.Severity = LogSeverity.Warning;

                Logger.Instance.Info("ignored");
                Logger.Instance.Warning("Payroll", "disk nearly full", null);
                Logger.Instance.Error("failed", new InvalidOperationException("inner problem"));

                Assert.Equal(2, memory.Logs.Count);
                // The message starts with a fixed prefix. The product name travels as the
                // ProductName property and also appears in brackets next to the text.
                Assert.StartsWith("Warn|LogToNlog - Filling Attributes in to LogFile parameters|Payroll|", memory.Logs[0]);
                Assert.Contains("[Payroll]", memory.Logs[0]);
                Assert.Contains("disk nearly full", memory.Logs[0]);
                Assert.StartsWith("Error|", memory.Logs[1]);
                Assert.Contains("inner problem", memory.Logs[1]);
                // Fatal is above Warning so it is enabled, and Info is below it so it is not.
                Assert.True(Logger.Instance.IsFatalEnabled);
                Assert.False(Logger.Instance.IsInfoEnabled);
            }
            finally
            {
                Logger.Instance.Detach(observer);
                Logger.Instance.Severity = LogSeverity.Error;
            }
        }

        [Fact]
        public void Log_file_header_is_written_and_a_failed_open_goes_to_the_internal_log()
        {
            var folder = TempFolder();
            var file = Path.Combine(folder, "header.log");
            var errors = new StringWriter();
            var original = Console.Error;

            // A file path gets the header written. A path ending in a separator names a folder, so
            // the open fails and the internal log reports it on standard error.
            new LogToNLog(file).WriteHeader();
            // Standard error is captured only around the failing call, and finally restores it so
            // later output goes to the real stream.
            Console.SetError(errors);
            try
            {
                new LogToNLog(Path.Combine(folder, "logs") + "/").WriteHeader();
            }
            finally
            {
                Console.SetError(original);
            }

            Assert.Contains("Current UI Culture:", File.ReadAllText(file));
            Assert.Contains("InernalLog:ERROR Failed to open file", errors.ToString());
        }

        [Fact]
        public void Event_log_observer_writes_entries_except_debug()
        {
            // With "local:" and a folder, Mono stores the event log as files in that folder.
            Environment.SetEnvironmentVariable("MONO_EVENTLOG_TYPE", "local:" + TempFolder());
            using (var log = Registry.LocalMachine.CreateSubKey(@"SYSTEM\CurrentControlSet\Services\EventLog\VALNEVIK"))
            {
                // CustomSD is removed first, so the later assertion shows the observer writes it.
                log.DeleteValue("CustomSD", false);
            }
            var observer = new LogToEventLog();
            Logger.Instance.Attach(observer);
            try
            {
                Logger.Instance.Severity = LogSeverity.Debug;

                // Severity Debug lets both calls through the Logger, so the missing Debug entry
                // shows that the event log observer itself skips Debug.
                Logger.Instance.Debug("TestProduct", "not written", null);
                Logger.Instance.Warning("TestProduct", "written as warning", null);

                var entries = new EventLog("VALNEVIK").Entries.Cast<EventLogEntry>().ToList();
                var entry = Assert.Single(entries);
                Assert.Equal("written as warning", entry.Message);
                Assert.Equal(EventLogEntryType.Warning, entry.EntryType);
                // The product name becomes the event source.
                Assert.Equal("TestProduct", entry.Source);
                var customSD = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Services\EventLog\VALNEVIK", "CustomSD", null);
                // Only the prefix and the last access entry of the stored security descriptor are
                // checked.
                Assert.StartsWith("O:BAG:SYD:", customSD);
                Assert.EndsWith("(A;;0x0002;;;AU)", customSD);
            }
            finally
            {
                Logger.Instance.Detach(observer);
                Logger.Instance.Severity = LogSeverity.Error;
            }
        }
    }
}
