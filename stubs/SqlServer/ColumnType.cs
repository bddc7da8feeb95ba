// Stand-in for SQL Server: the SQL Server type of a result column, and its TDS encoding.
using System.Globalization;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

/// <summary>int, bigint, bit, decimal(p,s), float, datetime or nvarchar.</summary>
readonly record struct ColumnType(string Name, byte Precision = 0, byte Scale = 0)
{
    static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

    /// <summary>The type a table column was declared with.</summary>
    public static ColumnType Parse(string declared)
    {
        var m = Regex.Match(declared.ToLowerInvariant(), @"^(\w+)\s*(?:\(\s*(\d+)\s*(?:,\s*(\d+)\s*)?\))?");
        return m.Groups[1].Value switch
        {
            "int" or "smallint" or "tinyint" => new("int"),
            "bigint" or "bit" or "float" => new(m.Groups[1].Value),
            "real" => new("float"),
            "decimal" or "numeric" => new("decimal", byte.Parse(m.Groups[2].Success ? m.Groups[2].Value : "18"),
                byte.Parse(m.Groups[3].Success ? m.Groups[3].Value : "0")),
            "datetime" or "datetime2" or "date" or "smalldatetime" => new("datetime"),
            _ => new("nvarchar"),
        };
    }

    /// <summary>The type of an expression with no declared type (COUNT, SUM), from its values.</summary>
    public static ColumnType Infer(IEnumerable<object> values)
    {
        var present = values.Where(v => v is not DBNull).ToList();
        // An expression with no rows, or only nulls, is typed nvarchar here, whereas SQL Server
        // types COUNT as int whatever the rows.
        if (present.Count == 0 || present.Any(v => v is not long and not double)) return new("nvarchar");
        if (present.Any(v => v is double)) return new("float");
        return new(present.All(v => (long)v is >= int.MinValue and <= int.MaxValue) ? "int" : "bigint");
    }

    public void WriteInfo(BinaryWriter w)
    {
        switch (Name)
        {
            case "int": w.Write([0x26, 4]); break;
            case "bigint": w.Write([0x26, 8]); break;
            case "bit": w.Write([0x68, 1]); break;
            case "float": w.Write([0x6D, 8]); break;
            case "datetime": w.Write([0x6F, 8]); break;
            case "decimal": w.Write([0x6A, 17, Precision, Scale]); break;
            default: w.Write([0xE7, 0xFF, 0xFF, 0x09, 0x04, 0xD0, 0x00, 0x34]); break;
        }
    }

    public void WriteValue(BinaryWriter w, object value)
    {
        if (value is DBNull)
        {
            if (Name == "nvarchar") w.Write(ulong.MaxValue);
            else w.Write((byte)0);
            return;
        }
        switch (Name)
        {
            case "int": w.Write((byte)4); w.Write(Convert.ToInt32(value, Invariant)); break;
            case "bigint": w.Write((byte)8); w.Write(Convert.ToInt64(value, Invariant)); break;
            case "bit": w.Write([1, (byte)(Convert.ToInt64(value, Invariant) != 0 ? 1 : 0)]); break;
            case "float": w.Write((byte)8); w.Write(Convert.ToDouble(value, Invariant)); break;
            case "datetime":
                var time = DateTime.Parse(Convert.ToString(value, Invariant)!, Invariant);
                w.Write((byte)8);
                w.Write((time.Date - new DateTime(1900, 1, 1)).Days);
                w.Write((uint)Math.Round(time.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond));
                break;
            case "decimal":
                var number = Math.Round(Convert.ToDecimal(value, Invariant), Scale);
                var magnitude = new byte[16];
                new BigInteger(Math.Abs(number) * (decimal)Math.Pow(10, Scale)).ToByteArray(isUnsigned: true).CopyTo(magnitude, 0);
                w.Write([17, (byte)(number < 0 ? 0 : 1), .. magnitude]);
                break;
            default:
                var bytes = Encoding.Unicode.GetBytes(Convert.ToString(value, Invariant)!);
                w.Write((ulong)bytes.Length);
                if (bytes.Length > 0)
                {
                    w.Write(bytes.Length);
                    w.Write(bytes);
                }
                w.Write(0);
                break;
        }
    }
}
