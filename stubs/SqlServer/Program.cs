// Stand-in for SQL Server, not SQL Server itself: a small TDS 7.4 responder for the part of the
// protocol that System.Data.SqlClient uses (PRELOGIN without encryption, LOGIN7, SQL batch and RPC
// sp_executesql with VARCHAR, NVARCHAR and DATETIMN parameters). Each statement is run, with its
// parameters, by SQLite, whose in-memory database is attached under the schema name dbo; every
// result column is answered as NVARCHAR(max), and a statement SQLite refuses as an ERROR token.
// Usage: mono SqlServer.exe PORT SCHEMA.sql
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public static class Program
    {
        public const int PacketSize = 4096;
        private static SqliteConnection database;

        public static void Main(string[] args)
        {
            database = new SqliteConnection("Data Source=:memory:");
            database.Open();
            new SqliteCommand("ATTACH DATABASE ':memory:' AS dbo", database).ExecuteNonQuery();
            new SqliteCommand(File.ReadAllText(args[1]), database).ExecuteNonQuery();
            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private static void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                try
                {
                    byte type;
                    byte[] message;
                    while ((message = ReadMessage(stream, out type)) != null)
                    {
                        Tokens reply = new Tokens();
                        switch (type)
                        {
                            case 0x12: reply.PreLogin(); break;
                            // The user name and password in LOGIN7 are not checked in this stub;
                            // SQL Server refuses a failed login with an error.
                            case 0x10: reply.Login(message); break;
                            case 0x01: Batch(message, reply); break;
                            case 0x03: Rpc(message, reply); break;
                            // An attention is only answered with a DONE marked attention; SQL
                            // Server also cancels the request in progress.
                            default: reply.Done(0xFD, 0x20, 0, 0); break; // attention: acknowledged
                        }
                        Send(stream, reply.ToArray());
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        /// <summary>
        /// Reads the packets of one message, up to the one whose status has END_OF_MESSAGE; null when the client is gone.
        /// </summary>
        private static byte[] ReadMessage(Stream stream, out byte type)
        {
            MemoryStream message = new MemoryStream();
            byte[] header = new byte[8];
            type = 0;
            do
            {
                if (!ReadFully(stream, header))
                {
                    return null;
                }
                type = header[0];
                byte[] payload = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadFully(stream, payload))
                {
                    return null;
                }
                message.Write(payload, 0, payload.Length);
            }
            while ((header[1] & 0x01) == 0);
            return message.ToArray();
        }

        private static bool ReadFully(Stream stream, byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
            {
                if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Sends a reply as tabular-result packets of at most the negotiated packet size.
        /// </summary>
        private static void Send(Stream stream, byte[] data)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int size = Math.Min(data.Length - offset, PacketSize - 8);
                int length = size + 8;
                byte status = (byte)(offset + size == data.Length ? 1 : 0);
                stream.Write(new byte[] { 0x04, status, (byte)(length >> 8), (byte)length, 0, 0, packetId++, 0 }, 0, 8);
                stream.Write(data, offset, size);
                offset += size;
            }
            while (offset < data.Length);
        }

        private static void Batch(byte[] message, Tokens reply)
        {
            int headers = BitConverter.ToInt32(message, 0);
            string sql = Encoding.Unicode.GetString(message, headers, message.Length - headers);
            Execute(sql, new List<SqliteParameter>(), reply, false);
        }

        /// <summary>
        /// sp_executesql: the statement, the parameter declarations, then the command's own parameters.
        /// </summary>
        private static void Rpc(byte[] message, Tokens reply)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
            reader.BaseStream.Position = reader.ReadInt32();
            ushort nameLength = reader.ReadUInt16();
            string procedure = nameLength == 0xFFFF ? "#" + reader.ReadUInt16() : new string(reader.ReadChars(nameLength));
            reader.ReadUInt16(); // option flags
            object statement = null;
            List<SqliteParameter> parameters = new List<SqliteParameter>();
            for (int index = 0; reader.BaseStream.Position < message.Length; index++)
            {
                string name = new string(reader.ReadChars(reader.ReadByte()));
                reader.ReadByte(); // status flags
                object value = ReadValue(reader);
                if (index == 0)
                {
                    statement = value;
                }
                else if (index > 1)
                {
                    parameters.Add(new SqliteParameter(name, value));
                }
            }
            // Only sp_executesql, by name or as procedure id 10, is run here; SQL Server runs any
            // stored procedure that exists.
            if (procedure != "#10" && procedure.ToLowerInvariant() != "sp_executesql")
            {
                reply.Error("Could not find stored procedure '" + procedure + "'.");
                reply.Done(0xFE, 0x02, 0, 0);
                return;
            }
            Execute((string)statement, parameters, reply, true);
        }

        private static object ReadValue(BinaryReader reader)
        {
            byte type = reader.ReadByte();
            switch (type)
            {
                case 0xA7: // VARCHAR
                case 0xE7: // NVARCHAR
                    ushort maxLength = reader.ReadUInt16();
                    byte[] collation = reader.ReadBytes(5);
                    byte[] data = maxLength == 0xFFFF ? ReadPlp(reader) : ReadShortLength(reader);
                    if (data == null)
                    {
                        return DBNull.Value;
                    }
                    if (type == 0xE7)
                    {
                        return Encoding.Unicode.GetString(data);
                    }
                    int lcid = collation[0] | (collation[1] << 8) | ((collation[2] & 0x0F) << 16);
                    return Encoding.GetEncoding(new CultureInfo(lcid).TextInfo.ANSICodePage).GetString(data);
                case 0x6F: // DATETIMN: days since 1900-01-01, then 1/300 seconds
                    reader.ReadByte();
                    if (reader.ReadByte() == 0)
                    {
                        return DBNull.Value;
                    }
                    int days = reader.ReadInt32();
                    uint ticks = reader.ReadUInt32();
                    return new DateTime(1900, 1, 1).AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0));
                default:
                    // This stub accepts only VARCHAR, NVARCHAR and DATETIMN parameters, and the
                    // IOException drops the connection on any other type. SqlClient sends other
                    // types, such as INTN or BIT, for other .NET values.
                    throw new IOException("Parameter type 0x" + type.ToString("X2") + " is not handled by this stand-in.");
            }
        }

        private static byte[] ReadShortLength(BinaryReader reader)
        {
            ushort length = reader.ReadUInt16();
            return length == 0xFFFF ? null : reader.ReadBytes(length);
        }

        private static byte[] ReadPlp(BinaryReader reader)
        {
            if (reader.ReadUInt64() == ulong.MaxValue)
            {
                return null;
            }
            MemoryStream data = new MemoryStream();
            for (uint chunk; (chunk = reader.ReadUInt32()) != 0; )
            {
                data.Write(reader.ReadBytes((int)chunk), 0, (int)chunk);
            }
            return data.ToArray();
        }

        /// <summary>
        /// Runs the statements in SQLite and answers their result sets, then the count of rows changed.
        /// </summary>
        private static void Execute(string sql, List<SqliteParameter> parameters, Tokens reply, bool rpc)
        {
            byte done = rpc ? (byte)0xFF : (byte)0xFD;
            Tokens results = new Tokens();
            try
            {
                lock (database)
                {
                    using (SqliteCommand command = new SqliteCommand(sql, database))
                    {
                        command.Parameters.AddRange(parameters.ToArray());
                        using (SqliteDataReader reader = command.ExecuteReader())
                        {
                            do
                            {
                                if (reader.FieldCount > 0)
                                {
                                    results.ColumnMetadata(reader);
                                    long rows = 0;
                                    for (; reader.Read(); rows++)
                                    {
                                        results.Row(reader);
                                    }
                                    results.Done(done, 0x11, 0xC1, rows);
                                }
                            }
                            while (reader.NextResult());
                            reader.Close();
                            results.Done(done, (ushort)(rpc ? 0x11 : 0x10), 0, Math.Max(reader.RecordsAffected, 0));
                        }
                    }
                }
            }
            catch (SqliteException e)
            {
                reply.Error(e.Message.Replace("\r", string.Empty).Replace('\n', ' '));
                reply.Done(rpc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
                return;
            }
            reply.Append(results);
            if (rpc)
            {
                reply.ReturnStatus();
                reply.Done(0xFE, 0, 0, 0);
            }
        }
    }

    /// <summary>
    /// The tokens of one reply, little-endian as TDS has them.
    /// </summary>
    internal class Tokens
    {
        private readonly MemoryStream buffer = new MemoryStream();
        private readonly BinaryWriter writer;
        // Chinese_PRC_CI_AS: LCID 0x0804 (code page 936), the collation the site's VARCHAR values are sent in.
        private static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };

        public Tokens()
        {
            writer = new BinaryWriter(buffer, Encoding.Unicode);
        }

        public byte[] ToArray()
        {
            writer.Flush();
            return buffer.ToArray();
        }

        public void Append(Tokens other)
        {
            writer.Write(other.ToArray());
        }

        /// <summary>
        /// VERSION, ENCRYPTION = not supported (so no TLS follows), INSTOPT, THREADID (empty), MARS = off.
        /// </summary>
        public void PreLogin()
        {
            byte[] options = { 0x00, 0, 26, 0, 6, 0x01, 0, 32, 0, 1, 0x02, 0, 33, 0, 1, 0x03, 0, 34, 0, 0, 0x04, 0, 34, 0, 1, 0xFF };
            writer.Write(options);
            writer.Write(new byte[] { 11, 0, 0x08, 0x4C, 0, 0, 0x02, 0x00, 0x00 });
        }

        /// <summary>
        /// LOGINACK for TDS 7.4, then the database (the one the client asked for), collation and packet size.
        /// </summary>
        public void Login(byte[] login7)
        {
            int offset = BitConverter.ToUInt16(login7, 68), length = BitConverter.ToUInt16(login7, 70);
            string database = Encoding.Unicode.GetString(login7, offset, length * 2);
            const string program = "SQL Server stand-in";
            writer.Write((byte)0xAD);
            writer.Write((ushort)(1 + 4 + 1 + program.Length * 2 + 4));
            writer.Write(new byte[] { 1, 0x74, 0x00, 0x00, 0x04 });
            WriteBVarChar(program);
            writer.Write(new byte[] { 11, 0, 0x08, 0x4C });
            EnvChange(1, database, "master");
            writer.Write((byte)0xE3);
            writer.Write((ushort)(1 + 1 + Collation.Length + 1));
            writer.Write(new byte[] { 7, (byte)Collation.Length });
            writer.Write(Collation);
            writer.Write((byte)0);
            // The packet size is always 4096, whatever LOGIN7 asked for; SQL Server takes the size
            // the client requests.
            EnvChange(4, Program.PacketSize.ToString(), Program.PacketSize.ToString());
            Done(0xFD, 0, 0, 0);
        }

        private void EnvChange(byte type, string newValue, string oldValue)
        {
            writer.Write((byte)0xE3);
            writer.Write((ushort)(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2));
            writer.Write(type);
            WriteBVarChar(newValue);
            WriteBVarChar(oldValue);
        }

        /// <summary>
        /// Every column as a nullable NVARCHAR(max).
        /// </summary>
        public void ColumnMetadata(SqliteDataReader reader)
        {
            // Every column is described as NVARCHAR(max) whatever its type, so readers get
            // strings; SQL Server sends each column's own type.
            writer.Write((byte)0x81);
            writer.Write((ushort)reader.FieldCount);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                writer.Write(0u);
                writer.Write((ushort)0x0001);
                writer.Write((byte)0xE7);
                writer.Write((ushort)0xFFFF);
                writer.Write(Collation);
                WriteBVarChar(reader.GetName(i));
            }
        }

        /// <summary>
        /// One ROW token; each value as a PLP string in UTF-16, or PLP NULL.
        /// </summary>
        public void Row(SqliteDataReader reader)
        {
            writer.Write((byte)0xD1);
            for (int i = 0; i < reader.FieldCount; i++)
            {
                if (reader.IsDBNull(i))
                {
                    writer.Write(ulong.MaxValue);
                    continue;
                }
                byte[] value = Encoding.Unicode.GetBytes(Convert.ToString(reader.GetValue(i), CultureInfo.InvariantCulture));
                writer.Write((ulong)value.Length);
                if (value.Length > 0)
                {
                    writer.Write((uint)value.Length);
                    writer.Write(value);
                }
                writer.Write(0u);
            }
        }

        /// <summary>
        /// DONE (0xFD), DONEINPROC (0xFF) or DONEPROC (0xFE).
        /// </summary>
        public void Done(byte token, ushort status, ushort command, long rows)
        {
            writer.Write(token);
            writer.Write(status);
            writer.Write(command);
            writer.Write((ulong)rows);
        }

        public void ReturnStatus()
        {
            writer.Write((byte)0x79);
            // The return status is always 0 here; SQL Server gives the procedure's return value.
            writer.Write(0);
        }

        /// <summary>
        /// ERROR of class 16, which the client raises as a SqlException.
        /// </summary>
        public void Error(string message)
        {
            const string server = "127.0.0.1";
            writer.Write((byte)0xAA);
            writer.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4));
            writer.Write(50000);
            writer.Write((byte)1);
            writer.Write((byte)16);
            writer.Write((ushort)message.Length);
            writer.Write(Encoding.Unicode.GetBytes(message));
            WriteBVarChar(server);
            WriteBVarChar(string.Empty);
            writer.Write(1);
        }

        private void WriteBVarChar(string value)
        {
            writer.Write((byte)value.Length);
            writer.Write(Encoding.Unicode.GetBytes(value));
        }
    }
}
