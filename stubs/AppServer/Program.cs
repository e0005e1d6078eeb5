// Stand-in for the remote application server: starts its host and serves until the process ends.
using System;
using System.Threading;

namespace AppServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("usage: AppServer.exe <port> <user> <password>");
                Environment.Exit(2);
            }
            AppServerService.Open(int.Parse(args[0]), args[1], args[2]);
            Console.WriteLine("AppServer listening on net.tcp://localhost:" + args[0] + "/KNmRcertWCF");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
