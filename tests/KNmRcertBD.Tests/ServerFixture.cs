using System;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using AppServer;
using KNmRcertBD;
using Xunit;

namespace KNmRcertBD.Tests
{
    /// <summary>
    /// The stand-in server, opened in this process on a free loopback port, a new one for each
    /// test: Mono's net.tcp listener can drop a connection that it accepts while another session
    /// of the same host is closing.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public const string User = "demo";
        public const string Password = "secret";
        public readonly int Port = FreePort();
        private ServiceHost host;

        public ServerFixture()
        {
            host = AppServerService.Open(Port, User, Password);
        }

        /// <summary>Closes the host and opens a new one on the same port: every session is lost.</summary>
        public void Restart(string password)
        {
            host.Close();
            host = AppServerService.Open(Port, User, password);
        }

        /// <summary>A client bound to the server and logged in, as a COM client does it.</summary>
        public KNmRcert Connect()
        {
            KNmRcert client = new KNmRcert();
            client.Set_Appserver("localhost", Port.ToString());
            object dataOut;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { User, Password }, out dataOut, out error));
            return client;
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            host.Close();
        }
    }
}
