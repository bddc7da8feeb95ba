// Stand-in for SQL Server: the TDS 7.4 side, enough of it for System.Data.SqlClient. PRELOGIN,
// LOGIN7 (any SQL login), SQL batches, sp_executesql RPCs, transaction requests and errors.
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>
/// Serves each database named by a login from a SQLite file of its own, made fresh from
/// SQL_FOLDER/NAME.sql when the server is created; one thread per connection.
/// </summary>
public sealed class TdsServer
{
    readonly TcpListener listener;
    readonly Dictionary<string, Catalog> catalogs = new(StringComparer.OrdinalIgnoreCase);

    public TdsServer(int port, string sqlFolder)
    {
        var folder = Path.Combine(Path.GetTempPath(), $"sqlserver-standin-{port}");
        // Each start deletes the folder and builds every database anew from its script, so no data
        // outlives the process. SQL Server, by contrast, keeps its databases across restarts.
        if (Directory.Exists(folder)) Directory.Delete(folder, true);
        Directory.CreateDirectory(folder);
        foreach (var file in Directory.GetFiles(sqlFolder, "*.sql"))
        {
            var name = Path.GetFileNameWithoutExtension(file);
            catalogs[name] = new Catalog(Path.Combine(folder, name + ".db"), File.ReadAllText(file));
        }
        // Listens on the loopback address only, whereas SQL Server can take connections from other
        // machines.
        listener = new TcpListener(IPAddress.Loopback, port);
    }

    public void Start()
    {
        listener.Start();
        new Thread(() =>
        {
            while (true)
            {
                var client = listener.AcceptTcpClient();
                client.NoDelay = true;
                new Thread(() => new Session(client, catalogs).Run()) { IsBackground = true }.Start();
            }
        }) { IsBackground = true }.Start();
    }
}

/// <summary>One database: its SQLite file, and the declared T-SQL type of each table column.</summary>
sealed class Catalog
{
    readonly string connectionString;
    public readonly Dictionary<string, string> Declared = new(StringComparer.OrdinalIgnoreCase);

    public Catalog(string file, string script)
    {
        connectionString = new SqliteConnectionStringBuilder { DataSource = file }.ToString();
        using var db = Open();
        Session.NonQuery(db, "PRAGMA journal_mode=WAL");
        foreach (var batch in Regex.Split(script, @"^\s*GO\s*$", RegexOptions.Multiline | RegexOptions.IgnoreCase))
            foreach (var statement in TSql.Translate(batch, Declared))
                Session.NonQuery(db, statement);
    }

    public SqliteConnection Open()
    {
        var db = new SqliteConnection(connectionString);
        db.Open();
        // A session that finds another's write lock waits up to 30 seconds and then fails with an
        // error. SQL Server, by default, waits for a lock without limit.
        Session.NonQuery(db, "PRAGMA busy_timeout=30000");
        return db;
    }
}

/// <summary>One client connection, with its own SQLite connection to the login's database.</summary>
sealed class Session
{
    static readonly byte[] Collation = [0x09, 0x04, 0xD0, 0x00, 0x34];
    static long lastTransaction;
    readonly NetworkStream stream;
    readonly Dictionary<string, Catalog> catalogs;
    readonly MemoryStream output = new();
    readonly BinaryWriter w;
    Catalog catalog = null!;
    SqliteConnection? db;
    long transaction;

    public Session(TcpClient client, Dictionary<string, Catalog> catalogs)
    {
        stream = client.GetStream();
        this.catalogs = catalogs;
        w = new BinaryWriter(output);
    }

    public static void NonQuery(SqliteConnection db, string sql)
    {
        using var command = db.CreateCommand();
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, payload) = ReadMessage();
                try
                {
                    if ((status & 0x08) != 0) Reset();
                    switch (type)
                    {
                        case 0x12: PreLogin(); break;
                        case 0x10: Login(payload); break;
                        case 0x01: Batch(payload); break;
                        case 0x03: Rpc(payload); break;
                        case 0x0E: TransactionRequest(payload); break;
                        case 0x06: Done(0xFD, 0x20, 0, 0); break;
                    }
                }
                catch (Exception e) when (e is not IOException)
                {
                    output.SetLength(0);
                    Error(e.Message);
                    Done(0xFD, 0x02, 0, 0);
                }
                Flush();
            }
        }
        catch (IOException) { }
        finally
        {
            db?.Dispose();
            stream.Dispose();
        }
    }

    /// <summary>A whole client message, joined from its packets; the status of its first packet.</summary>
    (byte Type, byte Status, byte[] Payload) ReadMessage()
    {
        var payload = new MemoryStream();
        var header = new byte[8];
        byte type = 0, status = 0;
        for (var first = true; ; first = false)
        {
            stream.ReadExactly(header);
            if (first) (type, status) = (header[0], header[1]);
            var body = new byte[(header[2] << 8 | header[3]) - 8];
            stream.ReadExactly(body);
            payload.Write(body);
            if ((header[1] & 0x01) != 0) return (type, status, payload.ToArray());
        }
    }

    /// <summary>Sends the response built in output as tabular-result packets.</summary>
    void Flush()
    {
        var data = output.ToArray();
        output.SetLength(0);
        const int size = 4096 - 8;
        for (var offset = 0; ; offset += size)
        {
            var length = Math.Min(size, data.Length - offset);
            var last = offset + length >= data.Length;
            stream.Write([0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, (byte)(offset / size + 1), 0]);
            stream.Write(data, offset, length);
            if (last) return;
        }
    }

    void PreLogin()
    {
        // VERSION, ENCRYPTION (2: not supported), INSTOPT and MARS (off), then their data.
        byte[] options = [0, 1, 2, 4], lengths = [6, 1, 1, 1];
        var offset = options.Length * 5 + 1;
        for (var i = 0; i < options.Length; offset += lengths[i++])
            w.Write([options[i], (byte)(offset >> 8), (byte)offset, 0, lengths[i]]);
        w.Write([0xFF, 13, 0, 0x0F, 0xA0, 0, 0, 0x02, 0, 0]);
    }

    void Login(byte[] login)
    {
        // The database name alone picks the catalog, and a name with no script file fails the
        // login. SQL Server would instead fall back to the login's default database when none is
        // named.
        var name = Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, 68), BitConverter.ToUInt16(login, 70) * 2);
        if (!catalogs.TryGetValue(name, out var found))
            throw new InvalidOperationException($"Cannot open database \"{name}\" requested by the login.");
        catalog = found;
        db = catalog.Open();
        EnvChange(1, BVarChar(name), BVarChar("master"));
        EnvChange(7, [5, .. Collation], [0]);
        var program = BVarChar("SQL Server stand-in");
        w.Write((byte)0xAD);
        w.Write((ushort)(1 + 4 + program.Length + 4));
        w.Write([1, 0x74, 0, 0, 4, .. program, 13, 0, 0x0F, 0xA0]);
        Done(0xFD, 0, 0, 0);
    }

    /// <summary>A pooled connection handed out again: what it left open is rolled back.</summary>
    void Reset()
    {
        // A reset here only rolls back the open transaction, whereas SQL Server's reset also
        // clears other session state, such as temporary tables and SET options.
        if (transaction != 0) NonQuery(db!, "ROLLBACK");
        transaction = 0;
        EnvChange(18, [0], [0]);
    }

    void Batch(byte[] payload)
    {
        var headers = BitConverter.ToInt32(payload, 0);
        Execute(Encoding.Unicode.GetString(payload, headers, payload.Length - headers), [], false);
    }

    void Rpc(byte[] payload)
    {
        var r = new BinaryReader(new MemoryStream(payload), Encoding.Unicode);
        r.ReadBytes(r.ReadInt32() - 4);
        var nameLength = r.ReadUInt16();
        var procedure = nameLength == 0xFFFF ? r.ReadUInt16().ToString() : new string(r.ReadChars(nameLength));
        // Only sp_executesql is run; any other procedure fails with an error. SQL Server, by
        // contrast, runs stored procedures by name.
        if (procedure != "10" && !procedure.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            throw new NotSupportedException($"procedure {procedure}");
        r.ReadUInt16();
        var parameters = new List<(string Name, object? Value)>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            var name = new string(r.ReadChars(r.ReadByte()));
            r.ReadByte();
            parameters.Add((name, ReadValue(r)));
        }
        Execute((string)parameters[0].Value!, parameters.Skip(2).ToList(), true);
    }

    /// <summary>A parameter value as SQLite stores it: integer, real, text, or null.</summary>
    static object? ReadValue(BinaryReader r)
    {
        var type = r.ReadByte();
        switch (type)
        {
            case 0x26 or 0x68 or 0x6D: // INTN, BITN, FLTN
            {
                r.ReadByte();
                var b = r.ReadBytes(r.ReadByte());
                if (b.Length == 0) return null;
                if (type == 0x6D) return b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
                return b.Length switch { 1 => b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) };
            }
            case 0x6A or 0x6C: // DECIMALN, NUMERICN
            {
                r.ReadBytes(2);
                var scale = r.ReadByte();
                var b = r.ReadBytes(r.ReadByte());
                if (b.Length == 0) return null;
                var value = (double)new BigInteger(b.AsSpan(1), isUnsigned: true) / Math.Pow(10, scale);
                return b[0] == 1 ? value : -value;
            }
            case 0x6F: // DATETIMN
            {
                r.ReadByte();
                var length = r.ReadByte();
                if (length == 0) return null;
                var day = new DateTime(1900, 1, 1);
                return Text(length == 4 ? day.AddDays(r.ReadUInt16()).AddMinutes(r.ReadUInt16())
                    : day.AddDays(r.ReadInt32()).AddMilliseconds(r.ReadUInt32() * 10 / 3.0));
            }
            case 0x2A: // DATETIME2N: time in units of 10^-scale seconds, then days since 0001-01-01
            {
                var scale = r.ReadByte();
                var b = r.ReadBytes(r.ReadByte());
                if (b.Length == 0) return null;
                long units = 0;
                for (var i = b.Length - 4; i >= 0; i--) units = units << 8 | b[i];
                var days = b[^3] | b[^2] << 8 | b[^1] << 16;
                return Text(DateTime.MinValue.AddDays(days).AddTicks(units * (long)Math.Pow(10, 7 - scale)));
            }
            case 0xE7 or 0xA7: // NVARCHAR, VARCHAR; maximum length 0xFFFF means chunked (PLP)
            {
                var max = r.ReadUInt16();
                r.ReadBytes(5);
                byte[] bytes;
                if (max == 0xFFFF)
                {
                    if (r.ReadUInt64() == ulong.MaxValue) return null;
                    var chunks = new MemoryStream();
                    for (uint length; (length = r.ReadUInt32()) != 0;) chunks.Write(r.ReadBytes((int)length));
                    bytes = chunks.ToArray();
                }
                else
                {
                    var length = r.ReadUInt16();
                    if (length == 0xFFFF) return null;
                    bytes = r.ReadBytes(length);
                }
                return type == 0xE7 ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
            }
            default: throw new NotSupportedException($"parameter type 0x{type:X2}");
        }
    }

    static string Text(DateTime value) => value.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

    /// <summary>Runs each statement of a batch or RPC; a failing one ends it with an ERROR token.</summary>
    void Execute(string sql, List<(string Name, object? Value)> parameters, bool rpc)
    {
        byte done = rpc ? (byte)0xFF : (byte)0xFD;
        ushort status = 0;
        try
        {
            foreach (var statement in TSql.Translate(sql, catalog.Declared))
            {
                using var command = db!.CreateCommand();
                command.CommandText = statement;
                foreach (var (name, value) in parameters) command.Parameters.AddWithValue(name, value ?? DBNull.Value);
                using var reader = command.ExecuteReader();
                if (reader.FieldCount > 0) Done(done, 0x11, 0xC1, Rows(reader));
                else Done(done, (ushort)(reader.RecordsAffected >= 0 ? 0x11 : 0x01), 0xC3, Math.Max(reader.RecordsAffected, 0));
            }
        }
        catch (SqliteException e)
        {
            Error(e.Message);
            status = 0x02;
        }
        if (rpc && status == 0)
        {
            w.Write((byte)0x79);
            w.Write(0);
        }
        Done(rpc ? (byte)0xFE : (byte)0xFD, status, 0, 0);
    }

    /// <summary>Writes a result set: COLMETADATA, then a ROW per row. Returns the row count.</summary>
    long Rows(SqliteDataReader reader)
    {
        var schema = reader.GetSchemaTable();
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[reader.FieldCount];
            reader.GetValues(row);
            rows.Add(row);
        }
        var types = new ColumnType[reader.FieldCount];
        w.Write((byte)0x81);
        w.Write((ushort)types.Length);
        for (var i = 0; i < types.Length; i++)
        {
            var column = $"{schema.Rows[i]["BaseTableName"]}.{schema.Rows[i]["BaseColumnName"]}";
            types[i] = catalog.Declared.TryGetValue(column, out var declared)
                ? ColumnType.Parse(declared) : ColumnType.Infer(rows.Select(row => row[i]));
            w.Write(0);
            w.Write((ushort)0x0009);
            types[i].WriteInfo(w);
            w.Write(BVarChar(reader.GetName(i)));
        }
        foreach (var row in rows)
        {
            w.Write((byte)0xD1);
            for (var i = 0; i < types.Length; i++) types[i].WriteValue(w, row[i]);
        }
        return rows.Count;
    }

    /// <summary>Begin, commit and rollback, onto SQLite transactions; the begin takes the write lock.</summary>
    void TransactionRequest(byte[] payload)
    {
        // Only begin, commit and rollback take effect here. The rest of a begin request, such as
        // its isolation level, is not read, and other requests get only a DONE, whereas SQL Server
        // honours them.
        var request = BitConverter.ToUInt16(payload, BitConverter.ToInt32(payload, 0));
        if (request == 5)
        {
            NonQuery(db!, "BEGIN IMMEDIATE");
            transaction = Interlocked.Increment(ref lastTransaction);
            EnvChange(8, [8, .. BitConverter.GetBytes(transaction)], [0]);
        }
        else if (request is 7 or 8)
        {
            if (transaction != 0) NonQuery(db!, request == 7 ? "COMMIT" : "ROLLBACK");
            EnvChange((byte)(request == 7 ? 9 : 10), [0], [8, .. BitConverter.GetBytes(transaction)]);
            transaction = 0;
        }
        Done(0xFD, 0, 0, 0);
    }

    static byte[] BVarChar(string s) => [(byte)s.Length, .. Encoding.Unicode.GetBytes(s)];

    void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        w.Write((byte)0xE3);
        w.Write((ushort)(1 + newValue.Length + oldValue.Length));
        w.Write(type);
        w.Write(newValue);
        w.Write(oldValue);
    }

    void Done(byte token, ushort status, ushort command, long count)
    {
        w.Write(token);
        w.Write(status);
        w.Write(command);
        w.Write(count);
    }

    void Error(string message)
    {
        var server = BVarChar("stand-in");
        w.Write((byte)0xAA);
        w.Write((ushort)(4 + 1 + 1 + 2 + message.Length * 2 + server.Length + 1 + 4));
        // Every error is sent with one fixed number, state and severity, carrying the SQLite or
        // exception message as its text. SQL Server gives each error its own number.
        w.Write(50000);
        w.Write([1, 16]);
        w.Write((ushort)message.Length);
        w.Write(Encoding.Unicode.GetBytes(message));
        w.Write(server);
        w.Write((byte)0);
        w.Write(0);
    }
}
