using System;
using System.IO;
using System.Linq;
using StructureMap;

namespace VALNEVIK.OnlinePm.Sync.Client.Status.Tests
{
    /// <summary>
    /// The program's sample practices: the SQL Server and sign-in/Sync API stand-ins on the ports
    /// of the program's configuration, seeded with its sample data.
    /// </summary>
    internal static class Samples
    {
        public static readonly Guid Synced = new Guid("a1a1a1a1-0000-4000-8000-000000000001");
        public static readonly Guid Pending = new Guid("a1a1a1a1-0000-4000-8000-000000000002");
        public static readonly Guid Error = new Guid("a1a1a1a1-0000-4000-8000-000000000003");
        public static readonly Guid Stale = new Guid("a1a1a1a1-0000-4000-8000-000000000005");
        public static readonly Guid New = new Guid("a1a1a1a1-0000-4000-8000-000000000006");

        public static readonly string Folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SampleData");

        private static readonly Lazy<string> Databases = new Lazy<string>(() =>
        {
            SyncApi.Program.Start(5080, Path.Combine(Folder, "SyncApi.json"));
            var schema = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/SqlServer/PracticeSchema.sql");
            return SqlServer.Program.Start(14330, schema, Directory.GetFiles(Folder, "Practice*.sql"));
        });

        /// <summary>
        /// Starts the stand-ins once; returns the folder of the database files.
        /// </summary>
        public static string Start() => Databases.Value;

        public static IContainer Container() => new Container(Ioc.Bootstrap);
    }
}
