// Stand-in for Microsoft SQL Server, which can't be had on these machines.
// It is not SQL Server: a small TDS 7.4 server (enough of the protocol for System.Data.SqlClient)
// that turns the T-SQL that Pump.Otomasyon.Servis and db/PumpOtomasyon.sql use into SQLite,
// runs it through Microsoft.Data.Sqlite on one in-memory database behind a lock, and answers
// with what SQLite computed.
//
//   dotnet SqlServer.dll PORT [script.sql ...]
//
// It listens on 127.0.0.1:PORT, accepts any login, and runs the scripts named on its command line
// first (batches split on GO lines), so that one command gives a ready database.
using System.Net;
using System.Net.Sockets;

namespace SqlServerStandIn;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1 || !int.TryParse(args[0], out int port))
        {
            Console.Error.WriteLine("usage: SqlServer PORT [script.sql ...]");
            return 2;
        }
        var motor = new Motor();
        foreach (string dosya in args.Skip(1))
        {
            foreach (string batch in Motor.GoBol(File.ReadAllText(dosya)))
            {
                try
                {
                    motor.Calistir(batch, null, new Sonuclar(), false);
                }
                catch (SqlHata e)
                {
                    Console.Error.WriteLine($"{dosya}: {e.Message}\n{batch}");
                    return 1;
                }
            }
        }
        var dinleyici = new TcpListener(IPAddress.Loopback, port);
        dinleyici.Start();
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}");
        while (true)
        {
            TcpClient istemci = dinleyici.AcceptTcpClient();
            var oturum = new TdsOturum(istemci, motor);
            new Thread(oturum.Calis) { IsBackground = true }.Start();
        }
    }
}
