// Stand-in for Microsoft SQL Server, which does not run here: a console program listening on
// 127.0.0.1 that speaks enough TDS 7.4 to Mono's SqlConnection (prelogin without encryption,
// login7, SQL batches, RPC sp_executesql with typed parameters, transaction requests, attention)
// and runs each statement against one SQLite database per database name, after rewriting the
// T-SQL forms this project sends (see TSql.cs). Any login is accepted.
//   usage: SqlServer.exe <port> <schema.sql> <data.sql>...
// Each data file seeds a database named after the file (Practice1.sql gives Practice1): the schema
// file runs first, then the data file. The databases are files in a fresh folder, printed at start,
// so that they can be changed while the stand-in runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: SqlServer.exe <port> <schema.sql> <data.sql>...");
                Environment.Exit(2);
            }

            var folder = Start(int.Parse(args[0]), args[1], args.Skip(2));
            Console.WriteLine("SqlServer stand-in listening on 127.0.0.1:" + args[0] + ", databases in " + folder);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Seeds the databases, starts listening on its own thread and returns the databases'
        /// folder.
        /// </summary>
        public static string Start(int port, string schemaFile, IEnumerable<string> dataFiles)
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "sqlserver-stand-in-" + port + "-" + Guid.NewGuid().ToString("N"))).FullName;
            var schema = File.ReadAllText(schemaFile);
            foreach (var dataFile in dataFiles)
            {
                var name = Path.GetFileNameWithoutExtension(dataFile);
                using (var database = new TSql(Path.Combine(folder, name + ".db")))
                {
                    database.Execute(schema, new Dictionary<string, object>());
                    database.Execute(File.ReadAllText(dataFile), new Dictionary<string, object>());
                }
            }

            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => new Session(client, folder).Run()) { IsBackground = true }.Start();
                }
            }) { IsBackground = true }.Start();
            return folder;
        }
    }
}
