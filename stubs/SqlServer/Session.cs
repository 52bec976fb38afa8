// Stand-in for SQL Server: one client connection, spoken in TDS 7.4 (PRELOGIN without encryption,
// LOGIN7, SQL batches, RPC, transaction manager requests, attention) as the published protocol lays it out.
using System.Buffers.Binary;
using System.Text;

namespace SqlServerStandIn;

public sealed class Session(Stream stream, Catalogs catalogs) : IResults
{
    private const byte Result = 0x04;
    private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    private int _packetSize = 4096;
    private Sql _sql;
    private Microsoft.Data.Sqlite.SqliteConnection _db;
    private string _catalog = "master";
    private long _transactionId;
    private readonly MemoryStream _out = new();
    private bool _inProc;

    public void Run()
    {
        try
        {
            while (true)
            {
                (byte type, byte status, byte[] data) = ReadMessage();
                if (type == 0) break;
                // On the reset-connection bit this stub only rolls back an open transaction and
                // sends the reset ENVCHANGE, while SQL Server also restores the rest of the
                // session state, such as SET options and temporary tables.
                if ((status & 0x08) != 0) Reset();
                switch (type)
                {
                    case 0x12: PreLogin(); break;
                    case 0x10: Login(data); break;
                    case 0x01: Guarded(() => Batch(data)); break;
                    case 0x03: Guarded(() => Rpc(data)); break;
                    case 0x0E: Guarded(() => TransactionRequest(data)); break;
                    // Attention gets a DONE with the attention bit, but nothing is cancelled,
                    // since each request here has run to completion before the next message is
                    // read; SQL Server stops the running batch.
                    case 0x06: Done(0xFD, 0x20, 0, 0); break;
                }
                Flush();
            }
        }
        catch (IOException) { }
        finally
        {
            _db?.Dispose();
            stream.Dispose();
        }
    }

    #region Packets

    private (byte, byte, byte[]) ReadMessage()
    {
        var data = new MemoryStream();
        byte type = 0, status = 0, first = 0;
        var header = new byte[8];
        while (true)
        {
            if (!ReadAll(header)) return (0, 0, null);
            type = header[0];
            status = header[1];
            if (data.Length == 0) first = status;
            var body = new byte[BinaryPrimitives.ReadUInt16BigEndian(header.AsSpan(2)) - 8];
            if (!ReadAll(body)) return (0, 0, null);
            data.Write(body);
            if ((status & 0x01) != 0) return (type, first, data.ToArray());
        }
    }

    private bool ReadAll(byte[] buffer)
    {
        int read = 0;
        while (read < buffer.Length)
        {
            int n = stream.Read(buffer, read, buffer.Length - read);
            if (n == 0) return false;
            read += n;
        }
        return true;
    }

    private void Flush()
    {
        byte[] data = _out.ToArray();
        _out.SetLength(0);
        int offset = 0, id = 1;
        do
        {
            int size = Math.Min(_packetSize - 8, data.Length - offset);
            // Header bytes 4 and 5, the SPID, stay zero here; SQL Server fills in the session's
            // id.
            var header = new byte[8];
            header[0] = Result;
            header[1] = (byte)(offset + size >= data.Length ? 1 : 0);
            BinaryPrimitives.WriteUInt16BigEndian(header.AsSpan(2), (ushort)(size + 8));
            header[6] = (byte)id++;
            stream.Write(header);
            stream.Write(data, offset, size);
            offset += size;
        } while (offset < data.Length);
        stream.Flush();
    }

    #endregion

    #region Writing tokens

    private void B(byte value) => _out.WriteByte(value);
    private void U16(int value) { Span<byte> b = stackalloc byte[2]; BinaryPrimitives.WriteUInt16LittleEndian(b, (ushort)value); _out.Write(b); }
    private void I32(int value) { Span<byte> b = stackalloc byte[4]; BinaryPrimitives.WriteInt32LittleEndian(b, value); _out.Write(b); }
    private void I64(long value) { Span<byte> b = stackalloc byte[8]; BinaryPrimitives.WriteInt64LittleEndian(b, value); _out.Write(b); }
    private void BVarChar(string s) { B((byte)s.Length); _out.Write(Encoding.Unicode.GetBytes(s)); }
    private void UsVarChar(string s) { U16(s.Length); _out.Write(Encoding.Unicode.GetBytes(s)); }

    private void EnvChange(byte type, byte[] newValue, byte[] oldValue)
    {
        B(0xE3);
        U16(1 + 1 + newValue.Length + 1 + oldValue.Length);
        B(type);
        B((byte)newValue.Length); _out.Write(newValue);
        B((byte)oldValue.Length); _out.Write(oldValue);
    }

    private void EnvChange(byte type, string newValue, string oldValue)
    {
        B(0xE3);
        U16(1 + 1 + newValue.Length * 2 + 1 + oldValue.Length * 2);
        B(type);
        BVarChar(newValue);
        BVarChar(oldValue);
    }

    private void Done(byte token, int status, int curCmd, long count)
    {
        B(token);
        U16(status);
        U16(curCmd);
        I64(count);
    }

    public void Done(int curCmd, long count, bool hasCount)
    {
        Done(_inProc ? (byte)0xFF : (byte)0xFD, 0x01 | (hasCount ? 0x10 : 0), curCmd, count);
    }

    private void Error(int number, string message)
    {
        var text = Encoding.Unicode.GetBytes(message);
        B(0xAA);
        U16(4 + 1 + 1 + 2 + text.Length + 1 + 1 + 4);
        I32(number);
        B(1);
        B(16);
        U16(message.Length); _out.Write(text);
        B(0);
        B(0);
        I32(1);
    }

    public void Rows(string[] names, ColumnType[] types, List<object[]> rows)
    {
        B(0x81);
        U16(names.Length);
        for (int i = 0; i < names.Length; i++)
        {
            I32(0);
            U16(0x01);
            TypeInfo(types[i]);
            BVarChar(names[i]);
        }
        foreach (object[] row in rows)
        {
            B(0xD1);
            for (int i = 0; i < row.Length; i++) Value(types[i], row[i]);
        }
    }

    private void TypeInfo(ColumnType type)
    {
        switch (type.Kind)
        {
            case SqlKind.Int: B(0x26); B(4); break;
            case SqlKind.BigInt: B(0x26); B(8); break;
            case SqlKind.SmallInt: B(0x26); B(2); break;
            case SqlKind.Bit: B(0x68); B(1); break;
            case SqlKind.Float: B(0x6D); B(8); break;
            case SqlKind.DateTime: B(0x6F); B(8); break;
            case SqlKind.Decimal: B(0x6A); B(17); B(type.Precision); B(type.Scale); break;
            default: B(0xE7); U16(0xFFFF); _out.Write(Collation); break;
        }
    }

    private void Value(ColumnType type, object value)
    {
        if (value is null or DBNull)
        {
            if (type.Kind == SqlKind.NVarChar) I64(-1); else B(0);
            return;
        }
        switch (type.Kind)
        {
            case SqlKind.Int: B(4); I32(Convert.ToInt32(value)); break;
            case SqlKind.BigInt: B(8); I64(Convert.ToInt64(value)); break;
            case SqlKind.SmallInt: B(2); U16(Convert.ToInt16(value)); break;
            case SqlKind.Bit: B(1); B((byte)(Convert.ToDouble(value) != 0 ? 1 : 0)); break;
            case SqlKind.Float: B(8); I64(BitConverter.DoubleToInt64Bits(Convert.ToDouble(value))); break;
            case SqlKind.DateTime:
                DateTime date = value is DateTime d ? d : DateTime.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
                B(8);
                I32((date.Date - new DateTime(1900, 1, 1)).Days);
                I32((int)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
                break;
            case SqlKind.Decimal:
                decimal scaled = Math.Round(Convert.ToDecimal(value, System.Globalization.CultureInfo.InvariantCulture), type.Scale);
                for (int i = 0; i < type.Scale; i++) scaled *= 10;
                int[] bits = decimal.GetBits(decimal.Truncate(scaled));
                B(17);
                B((byte)(scaled < 0 ? 0 : 1));
                I32(bits[0]); I32(bits[1]); I32(bits[2]); I32(0);
                break;
            default:
                byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
                I64(text.Length);
                if (text.Length > 0) { I32(text.Length); _out.Write(text); }
                I32(0);
                break;
        }
    }

    #endregion

    #region Requests

    /// <summary>
    /// The client's PRELOGIN options are not read, and the same fixed reply goes out whatever was
    /// asked; SQL Server negotiates from the client's values.
    /// </summary>
    private void PreLogin()
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, then the terminator.
        byte[][] options = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, Array.Empty<byte>(), new byte[] { 0 } };
        int offset = options.Length * 5 + 1;
        for (int i = 0; i < options.Length; i++)
        {
            B((byte)i);
            B((byte)(offset >> 8)); B((byte)offset);
            B(0); B((byte)options[i].Length);
            offset += options[i].Length;
        }
        B(0xFF);
        foreach (byte[] option in options) _out.Write(option);
    }

    private void Login(byte[] data)
    {
        // Only the packet size and database name are taken from LOGIN7; user name and password are
        // never checked, whereas SQL Server authenticates the login.
        _packetSize = Math.Clamp(BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(8)), 512, 32767);
        int offset = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(68)), length = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(70));
        if (length > 0) _catalog = Encoding.Unicode.GetString(data, offset, length * 2);
        try
        {
            _db = catalogs.Open(_catalog);
            _sql = new Sql(_db);
        }
        catch (Exception e)
        {
            Error(4060, $"Cannot open database \"{_catalog}\" requested by the login. {e.Message}");
            Done(0xFD, 0x02, 0, 0);
            return;
        }
        EnvChange(1, _catalog, "master");
        EnvChange(7, Collation, Array.Empty<byte>());
        EnvChange(4, _packetSize.ToString(), "4096");
        const string program = "SQL Server stand-in";
        B(0xAD);
        U16(1 + 4 + 1 + program.Length * 2 + 4);
        B(1);
        B(0x74); B(0x00); B(0x00); B(0x04);
        BVarChar(program);
        B(16); B(0); B(0); B(0);
        Done(0xFD, 0, 0, 0);
    }

    private void Reset()
    {
        if (_sql != null && _sql.InTransaction) _sql.Transaction('r');
        EnvChange(18, Array.Empty<byte>(), Array.Empty<byte>());
    }

    private void Guarded(Action run)
    {
        try
        {
            run();
        }
        catch (SqlError e)
        {
            Error(e.Number, e.Message);
            Done(_inProc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
        }
        catch (Exception e)
        {
            Error(50000, e.Message);
            Done(_inProc ? (byte)0xFE : (byte)0xFD, 0x02, 0, 0);
        }
        _inProc = false;
    }

    /// <summary>
    /// ALL_HEADERS are skipped unread, so the transaction descriptor sent with each request is
    /// ignored; SQL Server checks it against the active transaction.
    /// </summary>
    private static int SkipHeaders(byte[] data) => BinaryPrimitives.ReadInt32LittleEndian(data);

    private void Batch(byte[] data)
    {
        int start = SkipHeaders(data);
        string sql = Encoding.Unicode.GetString(data, start, data.Length - start);
        long before = _out.Length;
        _sql.Execute(sql, new Dictionary<string, object>(), this);
        if (_out.Length == before) Done(0, 0, false);
        FinalDone(before);
    }

    /// <summary>The last DONE of a request has no "more" bit.</summary>
    private void FinalDone(long before)
    {
        if (_out.Length - before >= 13)
        {
            byte[] buffer = _out.GetBuffer();
            int at = (int)_out.Length - 13;
            if (buffer[at] == 0xFD || buffer[at] == 0xFE) buffer[at + 1] &= 0xFE;
        }
    }

    private void Rpc(byte[] data)
    {
        int p = SkipHeaders(data);
        int nameLength = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(p)); p += 2;
        string name;
        if (nameLength == 0xFFFF)
        {
            int id = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(p)); p += 2;
            // Only procedure id 10 gets its name; other well-known ids reach Procedure as "proc
            // N", while SQL Server runs each of them, such as sp_prepare and sp_execute.
            name = id == 10 ? "sp_executesql" : "proc " + id;
        }
        else
        {
            name = Encoding.Unicode.GetString(data, p, nameLength * 2); p += nameLength * 2;
        }
        p += 2;
        var parameters = new List<Param>();
        while (p < data.Length && data[p] != 0x80 && data[p] != 0xFF) parameters.Add(ReadParam(data, ref p));
        long before = _out.Length;
        _inProc = true;
        if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            var values = parameters.Skip(2).ToDictionary(x => x.Name, x => x.Value, StringComparer.OrdinalIgnoreCase);
            _sql.Execute(parameters[0].Value as string, values, this);
        }
        else
        {
            _sql.Procedure(name, parameters, this);
        }
        B(0x79); I32(0);
        for (int i = 0; i < parameters.Count; i++)
        {
            if (parameters[i].Output) ReturnValue(i, parameters[i]);
        }
        Done(0xFE, 0, 0, 0);
        FinalDone(before);
    }

    private void ReturnValue(int ordinal, Param parameter)
    {
        B(0xAC);
        U16(ordinal);
        BVarChar(parameter.Name);
        B(1);
        I32(0);
        U16(0);
        ColumnType type = parameter.Type switch
        {
            0x26 or 0x38 => new ColumnType(parameter.Length == 8 ? SqlKind.BigInt : parameter.Length == 2 ? SqlKind.SmallInt : SqlKind.Int),
            0x68 => new ColumnType(SqlKind.Bit),
            0x6A or 0x6C => new ColumnType(SqlKind.Decimal, parameter.Precision, parameter.Scale),
            0x6F => new ColumnType(SqlKind.DateTime),
            0x6D => new ColumnType(SqlKind.Float),
            _ => new ColumnType(SqlKind.NVarChar)
        };
        TypeInfo(type);
        Value(type, parameter.Value);
    }

    private static Param ReadParam(byte[] data, ref int p)
    {
        var parameter = new Param();
        int nameLength = data[p++];
        parameter.Name = Encoding.Unicode.GetString(data, p, nameLength * 2); p += nameLength * 2;
        parameter.Output = (data[p++] & 0x01) != 0;
        byte type = parameter.Type = data[p++];
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E:
                {
                    parameter.Length = data[p++];
                    int length = data[p++];
                    parameter.Value = length == 0 ? null : Fixed(type, data.AsSpan(p, length));
                    p += length;
                    break;
                }
            case 0x6A: case 0x6C:
                {
                    parameter.Length = data[p++];
                    parameter.Precision = data[p++];
                    parameter.Scale = data[p++];
                    int length = data[p++];
                    if (length > 0)
                    {
                        var bits = new int[3];
                        for (int i = 0; i < Math.Min(3, (length - 1) / 4); i++) bits[i] = BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(p + 1 + i * 4));
                        parameter.Value = new decimal(bits[0], bits[1], bits[2], data[p] == 0, parameter.Scale);
                    }
                    p += length;
                    break;
                }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                {
                    int max = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(p)); p += 2;
                    if (type != 0xA5 && type != 0xAD) p += 5;
                    byte[] bytes = max == 0xFFFF ? Plp(data, ref p) : Short(data, ref p);
                    parameter.Value = bytes == null ? null : type is 0xA5 or 0xAD ? bytes : type is 0xE7 or 0xEF ? Encoding.Unicode.GetString(bytes) : Encoding.Latin1.GetString(bytes);
                    break;
                }
            case 0x63: case 0x23:
                {
                    p += 4 + 5;
                    int length = BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(p)); p += 4;
                    parameter.Value = length < 0 ? null : type == 0x63 ? Encoding.Unicode.GetString(data, p, length) : Encoding.Latin1.GetString(data, p, length);
                    p += Math.Max(0, length);
                    break;
                }
            default:
                // Types outside this list, such as uniqueidentifier or datetime2 parameters, fail
                // here with error 8009, where SQL Server accepts them.
                throw new SqlError(8009, $"The stand-in does not take parameters of TDS type 0x{type:X2} ({parameter.Name}).");
        }
        return parameter;
    }

    private static byte[] Short(byte[] data, ref int p)
    {
        int length = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(p)); p += 2;
        if (length == 0xFFFF) return null;
        byte[] bytes = data.AsSpan(p, length).ToArray();
        p += length;
        return bytes;
    }

    private static byte[] Plp(byte[] data, ref int p)
    {
        long total = BinaryPrimitives.ReadInt64LittleEndian(data.AsSpan(p)); p += 8;
        if (total == -1) return null;
        var bytes = new MemoryStream();
        while (true)
        {
            int chunk = BinaryPrimitives.ReadInt32LittleEndian(data.AsSpan(p)); p += 4;
            if (chunk == 0) return bytes.ToArray();
            bytes.Write(data, p, chunk);
            p += chunk;
        }
    }

    private static object Fixed(byte type, ReadOnlySpan<byte> v) => type switch
    {
        0x26 => v.Length switch { 1 => v[0], 2 => BinaryPrimitives.ReadInt16LittleEndian(v), 4 => BinaryPrimitives.ReadInt32LittleEndian(v), _ => (object)BinaryPrimitives.ReadInt64LittleEndian(v) },
        0x68 => v[0] != 0,
        0x6D => v.Length == 4 ? BitConverter.Int32BitsToSingle(BinaryPrimitives.ReadInt32LittleEndian(v)) : BitConverter.Int64BitsToDouble(BinaryPrimitives.ReadInt64LittleEndian(v)),
        0x6F => v.Length == 4
            ? new DateTime(1900, 1, 1).AddDays(BinaryPrimitives.ReadUInt16LittleEndian(v)).AddMinutes(BinaryPrimitives.ReadUInt16LittleEndian(v.Slice(2)))
            : new DateTime(1900, 1, 1).AddDays(BinaryPrimitives.ReadInt32LittleEndian(v)).AddMilliseconds(Math.Round(BinaryPrimitives.ReadUInt32LittleEndian(v.Slice(4)) / 0.3)),
        _ => v.Length == 4 ? BinaryPrimitives.ReadInt32LittleEndian(v) / 10000m
            : ((long)BinaryPrimitives.ReadInt32LittleEndian(v) << 32 | BinaryPrimitives.ReadUInt32LittleEndian(v.Slice(4))) / 10000m
    };

    private void TransactionRequest(byte[] data)
    {
        int p = SkipHeaders(data);
        int request = BinaryPrimitives.ReadUInt16LittleEndian(data.AsSpan(p));
        byte[] descriptor = BitConverter.GetBytes(_transactionId);
        // Only begin, commit and rollback change anything: the isolation level and name in a begin
        // request are ignored, and other requests, such as a save point, just get a DONE, unlike
        // in SQL Server.
        switch (request)
        {
            case 5:
                _sql.Transaction('b');
                descriptor = BitConverter.GetBytes(++_transactionId);
                EnvChange(8, descriptor, Array.Empty<byte>());
                break;
            case 7:
                _sql.Transaction('c');
                EnvChange(9, Array.Empty<byte>(), descriptor);
                break;
            case 8:
                _sql.Transaction('r');
                EnvChange(10, Array.Empty<byte>(), descriptor);
                break;
        }
        Done(0xFD, 0, 0, 0);
    }

    #endregion
}
