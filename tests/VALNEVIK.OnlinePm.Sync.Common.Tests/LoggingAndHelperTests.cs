/*
 * Covers logging and small helpers from the common library. The sync logger writes through NLog
 * and echoes to the console. LogCentralTarget posts to a local TestListener, and
 * LoggerConfigurator adds or removes a lower-level rule. LogHelper lets a key through once per
 * interval, XmlHelper reads a single node, and TaskHelper.Delay is timed. These tests replace
 * global state (Console.Out, LogManager.Configuration), so the console is restored in finally.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using NLog;
using NLog.Config;
using NLog.Targets;
using VALNEVIK.OnlinePm.Sync.Common.Constants;
using VALNEVIK.OnlinePm.Sync.Common.Helpers;
using VALNEVIK.OnlinePm.Sync.Common.Logging;
using VALNEVIK.Tests;
using Xunit;

namespace VALNEVIK.OnlinePm.Sync.Common.Tests
{
    public class LoggingAndHelperTests
    {
        [Fact]
        public void Sync_logger_logs_with_its_context_and_echoes_to_the_console()
        {
            MemoryTarget lines;
            var logger = Practices.Logger(out lines);
            var console = new StringWriter();
            var original = Console.Out;
            // Captures the echo. The finally block restores the console even if a log call throws.
            Console.SetOut(console);
            try
            {
                logger.Trace("tracing");
                logger.Warn("warning");
                logger.Error(new InvalidOperationException("failed", new Exception("cause")));
            }
            finally
            {
                Console.SetOut(original);
            }

            // The memory target keeps only the outer exception message. The console line at the
            // end also shows the inner cause.
            Assert.Equal(new[] { "Trace|tracing|VALNEVIK Client Status", "Warn|warning|VALNEVIK Client Status", "Error|Exception: failed|VALNEVIK Client Status" }, lines.Logs);
            Assert.Contains(": TRACE: tracing", console.ToString());
            // The padding after "WARN:" is part of the expected console format.
            Assert.Contains(": WARN:  warning", console.ToString());
            Assert.Contains("System.Exception: cause", console.ToString());
        }

        [Fact]
        public void Log_central_target_posts_the_event_and_lower_levels_switch_on_and_off()
        {
            using (var listener = new TestListener())
            {
                var config = new LoggingConfiguration();
                var target = new LogCentralTarget { Name = "LogCentral", Host = listener.Url, DevKey = "dev", QueueName = "sync-logs", Layout = "${message}" };
                // Only Warn to Fatal reaches the target, so "not sent" at Info level is dropped.
                config.AddRule(LogLevel.Warn, LogLevel.Fatal, target);
                LogManager.Configuration = config;
                var logger = new SyncClientLogger(new SyncClientContext(ApplicationNames.ClientStatusApp) { DataSetId = Practices.Practice1 });
                var configurator = new LoggerConfigurator(logger);

                logger.Info("not sent");
                configurator.ConfigureLowerLevelLogs(true);
                // Enabling twice still leaves two rules, not three. Disabling then leaves only the
                // original rule.
                configurator.ConfigureLowerLevelLogs(true);
                var rules = LogManager.Configuration.LoggingRules.Count;
                logger.Info("sent");
                configurator.ConfigureLowerLevelLogs(false);
                // Polls for up to 100 × 50 ms = 5 s, since the post may arrive after Info returns.
                for (var i = 0; i < 100 && listener.Requests.IsEmpty; i++) Thread.Sleep(50);

                Assert.Equal(2, rules);
                Assert.Single(LogManager.Configuration.LoggingRules);
                // Exactly one request: the Info before enabling produced none.
                var request = listener.Requests.Single();
                Assert.Equal("dev", request.Headers["x-api-key"]);
                Assert.Contains("\"logQueue\":\"sync-logs\"", request.Body);
                // TenantId in the body comes from the context's DataSetId.
                Assert.Contains("\"TenantId\":\"" + Practices.Practice1 + "\"", request.Body);
                Assert.Contains("\"Message\":\"sent\"", request.Body);
            }
        }

        [Fact]
        public void Log_helper_lets_one_line_a_key_through_per_interval()
        {
            var helper = new LogHelper();

            // ShouldLog before Init throws.
            Assert.Throws<InvalidOperationException>(() => helper.ShouldLog("early"));
            helper.Init();
            // Fresh Guid suffixes keep each key unused before this call.
            Assert.True(helper.ShouldLog("sync-" + Guid.NewGuid()));
            var key = "retry-" + Guid.NewGuid();
            Assert.True(helper.ShouldLog(key));
            // A repeated key within the interval is refused.
            Assert.False(helper.ShouldLog(key));
        }

        [Fact]
        public void Xml_helper_reads_one_node()
        {
            var xml = new XmlHelper(new ConsoleLogger());

            // A leading "?" before the root element is tolerated.
            Assert.Equal("crypt", xml.GetSingleNodeValue("?<PracticeSettings><Token>crypt</Token></PracticeSettings>", "Token"));
            // A missing element raises ApplicationException naming that element.
            Assert.Equal("ClientCode element missing or duplicated", Assert.Throws<ApplicationException>(() => xml.GetSingleNodeValue("<a><Token/></a>", "ClientCode")).Message);
            // Whitespace-only input raises ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => xml.GetSingleNodeValue(" ", "Token"));
        }

        [Fact]
        public void Task_delay_completes_after_its_time()
        {
            var watch = Stopwatch.StartNew();

            TaskHelper.Delay(200).Wait();

            // The wide range allows for timer resolution and slow test machines.
            Assert.InRange(watch.ElapsedMilliseconds, 150, 5000);
            // A zero delay returns an already completed task.
            Assert.True(TaskHelper.Delay(0).IsCompleted);
        }
    }
}
