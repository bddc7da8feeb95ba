// Stand-in for SQL Server (not SQL Server itself): serves the databases of sql/*.sql over TDS on
// 127.0.0.1 and hands every statement, translated, to SQLite.
// Usage: dotnet run --project stubs/SqlServer -- PORT SQL_FOLDER
namespace SqlServerStandIn;

public static class Program
{
    public static void Main(string[] args)
    {
        new TdsServer(int.Parse(args[0]), args[1]).Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{args[0]}");
        Thread.Sleep(Timeout.Infinite);
    }
}
