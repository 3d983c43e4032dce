// Stand-in for the SQL Server that holds the retail database; not part of the library.
using System;
using System.Threading;

namespace SqlServerStandIn
{
    /// <summary>
    /// Starts the stand-in on 127.0.0.1 at the port given as the first argument and serves until
    /// the process is stopped. The documents live in memory for as long as it runs.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length != 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: dotnet run --project stubs/SqlServerStandIn -- PORT");
                Environment.ExitCode = 2;
                return;
            }

            TdsServer server = new TdsServer(new RetailDatabase());
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + server.Start(port));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
