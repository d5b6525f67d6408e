/*
 * Hands the CloudHostsProcess base constructor a loopback port that the operating system has just
 * reported as unused.
 */
using System.Net;
using System.Net.Sockets;
using StorageHosts;

namespace DORRIVIK.Tests.Storage
{
    /// <summary>stubs/StorageHosts' CloudHostsProcess on a free port, shared by a test class.</summary>
    public class CloudHostsFixture : CloudHostsProcess
    {
        public CloudHostsFixture() : base(FreePort())
        {
        }

        static int FreePort()
        {
            // Port 0 lets the operating system pick the number, which is read back after Start and
            // released by Stop.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
