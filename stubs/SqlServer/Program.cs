// Stand-in for SQL Server (not the product): listens on 127.0.0.1, speaks TDS 7.4 to SqlClient and
// runs each catalog as its own SQLite database, made from sql/schema.sql in a fresh folder.
// Usage: dotnet SqlServer.dll <port> <schema.sql> [data folder]
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.Error.WriteLine("usage: SqlServer <port> <schema.sql> [data folder]");
            return 2;
        }
        int port = int.Parse(args[0]);
        string folder = args.Length > 2 ? args[2] : Path.Combine(Path.GetTempPath(), "sqlserver-standin-" + Guid.NewGuid().ToString("N"));
        var catalogs = new Catalogs(Path.GetFullPath(args[1]), folder);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, data in {folder}");
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            client.NoDelay = true;
            new Thread(() => new Session(client.GetStream(), catalogs).Run()) { IsBackground = true }.Start();
        }
    }
}
