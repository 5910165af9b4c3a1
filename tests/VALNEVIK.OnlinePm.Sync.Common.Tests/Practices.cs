/*
 * Shared fixtures for the common tests: fixed practice ids, a database server seeded from Data/
 * and started lazily, connection strings to it, and a logger backed by a fresh memory target. The
 * server starts at most once per process, on the first ConnectionString call.
 */
using System;
using System.IO;
using NLog;
using NLog.Config;
using NLog.Targets;
using VALNEVIK.OnlinePm.Sync.Common.Constants;
using VALNEVIK.OnlinePm.Sync.Common.Logging;

namespace VALNEVIK.OnlinePm.Sync.Common.Tests
{
    /// <summary>
    /// The practice databases of Data/, served by the SQL Server stand-in on the port that
    /// Lookup.xml names, and a sync logger whose lines a memory target keeps.
    /// </summary>
    internal static class Practices
    {
        public static readonly Guid Practice1 = new Guid("11111111-1111-1111-1111-111111111111");
        public static readonly Guid Practice3 = new Guid("33333333-3333-3333-3333-333333333333");

        private static readonly Lazy<string> Server = new Lazy<string>(() =>
        {
            var data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            // Runs the schema script first, then the three practice scripts.
            return SqlServer.Program.Start(14331, Path.Combine(data, "PracticeSchema.sql"), new[] { Path.Combine(data, "Practice1.sql"), Path.Combine(data, "Practice2.sql"), Path.Combine(data, "Practice3.sql") });
        });

        public static string ConnectionString(string database)
        {
            // Reading Value forces the single server start. The result itself is unused.
            var started = Server.Value;
            return "Data Source=127.0.0.1,14331;Initial Catalog=" + database + ";User ID=sync;Password=sync";
        }

        public static SyncClientLogger Logger(out MemoryTarget lines)
        {
            // The tests compare log lines against this level|message|Application format.
            lines = new MemoryTarget { Layout = "${level}|${message}|${event-properties:Application}" };
            var config = new LoggingConfiguration();
            config.AddRuleForAllLevels(lines);
            // Replaces the global configuration, so targets from earlier calls stop receiving
            // lines.
            LogManager.Configuration = config;
            return new SyncClientLogger(new SyncClientContext(ApplicationNames.ClientStatusApp));
        }
    }
}
