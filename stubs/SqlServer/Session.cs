// One client connection of the SQL Server stand-in: reads TDS messages and answers them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;

namespace SqlServer
{
    internal class Session
    {
        private const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, Login7 = 0x10, TransactionManager = 0x0E, PreLogin = 0x12;
        private const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttention = 0x20;
        private const int PacketSize = 4096;
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        private readonly TcpClient _client;
        private readonly NetworkStream _stream;
        private readonly string _folder;
        private TSql _database;
        private long _transaction;

        public Session(TcpClient client, string folder)
        {
            _client = client;
            _stream = client.GetStream();
            _folder = folder;
        }

        public void Run()
        {
            try
            {
                byte type;
                byte[] message;
                while (ReadMessage(out type, out message))
                {
                    var reply = new Writer();
                    try
                    {
                        Answer(type, message, reply);
                    }
                    catch (Exception ex)
                    {
                        reply = new Writer();
                        WriteError(reply, ex is TSql.SqlError ? ((TSql.SqlError)ex).Number : 50000, ex.Message);
                        WriteDone(reply, 0xFD, DoneError, 0);
                    }

                    if (type != Attention || reply.Length > 0)
                    {
                        Send(reply.ToArray());
                    }
                }
            }
            catch (IOException)
            {
            }
            finally
            {
                _database?.Dispose();
                _client.Close();
            }
        }

        private void Answer(byte type, byte[] message, Writer reply)
        {
            switch (type)
            {
                case PreLogin:
                    // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, terminator.
                    var options = new[] { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
                    var offset = options.Length * 5 + 1;
                    for (var i = 0; i < options.Length; i++)
                    {
                        reply.Byte((byte)i).UShortBE((ushort)offset).UShortBE((ushort)options[i].Length);
                        offset += options[i].Length;
                    }

                    reply.Byte(0xFF);
                    foreach (var option in options) reply.Bytes(option);
                    break;
                case Login7:
                    // The login's user name and password are never read, so any credentials
                    // connect, whereas SQL Server rejects an unknown login. Here only a missing
                    // database file fails, with error 4060.
                    var database = Text(message, BitConverter.ToUInt16(message, 68), BitConverter.ToUInt16(message, 70));
                    var file = Path.Combine(_folder, database + ".db");
                    if (!File.Exists(file)) throw new TSql.SqlError(4060, "Cannot open database \"" + database + "\" requested by the login. The login failed.");
                    _database = new TSql(file);
                    WriteEnvChange(reply, 1, database, "master");
                    WriteEnvChange(reply, 2, "us_english", "");
                    WriteEnvChange(reply, 4, PacketSize.ToString(), PacketSize.ToString());
                    var collation = new Writer().Byte(7).Byte(5).Bytes(Collation).Byte(0);
                    reply.Byte(0xE3).UShort((ushort)collation.Length).Bytes(collation.ToArray());
                    var ack = new Writer().Byte(1).Bytes(new byte[] { 0x74, 0, 0, 4 }).BVarChar("Microsoft SQL Server").Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
                    reply.Byte(0xAD).UShort((ushort)ack.Length).Bytes(ack.ToArray());
                    WriteDone(reply, 0xFD, 0, 0);
                    break;
                case SqlBatch:
                    var skip = BitConverter.ToInt32(message, 0);
                    WriteResults(reply, _database.Execute(Encoding.Unicode.GetString(message, skip, message.Length - skip), new Dictionary<string, object>()), false);
                    break;
                case Rpc:
                    RunProcedure(new Reader(message), reply);
                    break;
                case TransactionManager:
                    var request = new Reader(message);
                    request.Position = request.Int();
                    var kind = request.UShort();
                    var old = BitConverter.GetBytes(_transaction);
                    if (kind == 5)
                    {
                        // The isolation level in the begin request is not read, so a snapshot
                        // transaction runs like any other here; SQL Server applies the requested
                        // level.
                        _database.Transaction("BEGIN");
                        _transaction = DateTime.UtcNow.Ticks;
                        reply.Byte(0xE3).UShort(11).Byte(8).Byte(8).Bytes(BitConverter.GetBytes(_transaction)).Byte(0);
                    }
                    else if (kind == 7 || kind == 8)
                    {
                        _database.Transaction(kind == 7 ? "COMMIT" : "ROLLBACK");
                        _transaction = 0;
                        reply.Byte(0xE3).UShort(11).Byte((byte)(kind == 7 ? 9 : 10)).Byte(0).Byte(8).Bytes(old);
                    }
                    else
                    {
                        // Only begin, commit and rollback are handled. Other transaction manager
                        // requests, such as save points, fail here, though SQL Server supports
                        // them.
                        throw new TSql.SqlError(50000, "Transaction request " + kind + " is not supported.");
                    }

                    WriteDone(reply, 0xFD, 0, 0);
                    break;
                case Attention:
                    // Nothing is cancelled, since each request has finished before the attention
                    // is read; SQL Server stops a running request.
                    WriteDone(reply, 0xFD, DoneAttention, 0);
                    break;
                default:
                    throw new TSql.SqlError(50000, "TDS message type " + type + " is not supported.");
            }
        }

        /// <summary>
        /// Runs sp_executesql (procedure id 10 or by name): the statement, the parameter
        /// declarations, then the parameter values.
        /// </summary>
        private void RunProcedure(Reader request, Writer reply)
        {
            request.Position = request.Int();
            var nameLength = request.UShort();
            var name = nameLength == 0xFFFF ? (request.UShort() == 10 ? "sp_executesql" : "?") : request.Unicode(nameLength);
            // Only sp_executesql runs; any other procedure fails with 2812, where SQL Server would
            // run it.
            if (!name.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase)) throw new TSql.SqlError(2812, "Could not find stored procedure '" + name + "'.");
            request.UShort();
            var values = new List<KeyValuePair<string, object>>();
            while (request.Position < request.Length)
            {
                var parameter = request.Unicode(request.Byte());
                request.Byte();
                values.Add(new KeyValuePair<string, object>(parameter, request.Value()));
            }

            var statement = (string)values[0].Value;
            var parameters = values.Skip(2).ToDictionary(v => v.Key, v => v.Value, StringComparer.OrdinalIgnoreCase);
            WriteResults(reply, _database.Execute(statement, parameters), true);
            reply.Byte(0x79).Int(0);
            WriteDone(reply, 0xFE, 0, 0);
        }

        private static void WriteResults(Writer reply, List<TSql.Result> results, bool inProcedure)
        {
            for (var i = 0; i < results.Count; i++)
            {
                var result = results[i];
                if (result.Columns != null)
                {
                    reply.Byte(0x81).UShort((ushort)result.Columns.Count);
                    foreach (var column in result.Columns)
                    {
                        reply.Int(0).UShort(1);
                        WriteTypeInfo(reply, column.Type);
                        reply.BVarChar(column.Name);
                    }

                    foreach (var row in result.Rows)
                    {
                        reply.Byte(0xD1);
                        for (var c = 0; c < row.Length; c++) WriteValue(reply, result.Columns[c].Type, row[c]);
                    }
                }

                var more = inProcedure || i < results.Count - 1 ? DoneMore : (ushort)0;
                WriteDone(reply, inProcedure ? (byte)0xFF : (byte)0xFD, (ushort)(DoneCount | more), result.Columns != null ? result.Rows.Count : result.RowsAffected);
            }

            if (results.Count == 0 && !inProcedure) WriteDone(reply, 0xFD, 0, 0);
        }

        private static void WriteTypeInfo(Writer writer, TSql.ColumnType type)
        {
            switch (type)
            {
                case TSql.ColumnType.Int: writer.Byte(0x26).Byte(4); break;
                case TSql.ColumnType.BigInt: writer.Byte(0x26).Byte(8); break;
                case TSql.ColumnType.Bit: writer.Byte(0x68).Byte(1); break;
                case TSql.ColumnType.Float: writer.Byte(0x6D).Byte(8); break;
                case TSql.ColumnType.Guid: writer.Byte(0x24).Byte(16); break;
                case TSql.ColumnType.DateTime: writer.Byte(0x6F).Byte(8); break;
                case TSql.ColumnType.Binary: writer.Byte(0xA5).UShort(0xFFFF); break;
                default: writer.Byte(0xE7).UShort(0xFFFF).Bytes(Collation); break;
            }
        }

        private static void WriteValue(Writer writer, TSql.ColumnType type, object value)
        {
            if (value == null || value is DBNull)
            {
                if (type == TSql.ColumnType.Text || type == TSql.ColumnType.Binary) writer.Long(-1);
                else writer.Byte(0);
                return;
            }

            switch (type)
            {
                case TSql.ColumnType.Int: writer.Byte(4).Int(Convert.ToInt32(value)); break;
                case TSql.ColumnType.BigInt: writer.Byte(8).Long(Convert.ToInt64(value)); break;
                case TSql.ColumnType.Bit: writer.Byte(1).Byte((byte)(Convert.ToInt64(value) != 0 ? 1 : 0)); break;
                case TSql.ColumnType.Float: writer.Byte(8).Bytes(BitConverter.GetBytes(Convert.ToDouble(value))); break;
                case TSql.ColumnType.Guid: writer.Byte(16).Bytes((value is byte[] ? new Guid((byte[])value) : Guid.Parse(value.ToString())).ToByteArray()); break;
                case TSql.ColumnType.DateTime:
                    var time = value is DateTime ? (DateTime)value : DateTime.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
                    writer.Byte(8).Int((time.Date - new DateTime(1900, 1, 1)).Days).Int((int)Math.Round(time.TimeOfDay.TotalMilliseconds * 0.3));
                    break;
                default:
                    var bytes = value as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                    writer.Long(bytes.Length);
                    if (bytes.Length > 0) writer.Int(bytes.Length).Bytes(bytes);
                    writer.Int(0);
                    break;
            }
        }

        private static void WriteEnvChange(Writer writer, byte type, string newValue, string oldValue)
        {
            var change = new Writer().Byte(type).BVarChar(newValue).BVarChar(oldValue);
            writer.Byte(0xE3).UShort((ushort)change.Length).Bytes(change.ToArray());
        }

        private static void WriteError(Writer writer, int number, string message)
        {
            // Every error is sent with state 1 and severity 16 whatever its number, unlike SQL
            // Server, whose severity varies by error.
            var error = new Writer().Int(number).Byte(1).Byte(16).UShort((ushort)message.Length).Bytes(Encoding.Unicode.GetBytes(message)).BVarChar("127.0.0.1").BVarChar("").Int(1);
            writer.Byte(0xAA).UShort((ushort)error.Length).Bytes(error.ToArray());
        }

        private static void WriteDone(Writer writer, byte token, ushort status, long count)
        {
            writer.Byte(token).UShort(status).UShort(0).Long(count);
        }

        private static string Text(byte[] data, int offset, int characters) => Encoding.Unicode.GetString(data, offset, characters * 2);

        private bool ReadMessage(out byte type, out byte[] message)
        {
            var body = new MemoryStream();
            var header = new byte[8];
            type = 0;
            do
            {
                if (!ReadExactly(header, 8))
                {
                    message = null;
                    return false;
                }

                type = header[0];
                var data = new byte[(header[2] << 8 | header[3]) - 8];
                if (!ReadExactly(data, data.Length))
                {
                    message = null;
                    return false;
                }

                body.Write(data, 0, data.Length);
            }
            while ((header[1] & 0x01) == 0);

            message = body.ToArray();
            return true;
        }

        private bool ReadExactly(byte[] buffer, int count)
        {
            for (var read = 0; read < count;)
            {
                var n = _stream.Read(buffer, read, count - read);
                if (n == 0) return false;
                read += n;
            }

            return true;
        }

        private void Send(byte[] reply)
        {
            byte packet = 1;
            var offset = 0;
            do
            {
                var size = Math.Min(PacketSize - 8, reply.Length - offset);
                var last = offset + size >= reply.Length;
                var header = new byte[] { Reply, (byte)(last ? 1 : 0), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, packet++, 0 };
                _stream.Write(header, 0, 8);
                _stream.Write(reply, offset, size);
                offset += size;
            }
            while (offset < reply.Length);
        }
    }
}
