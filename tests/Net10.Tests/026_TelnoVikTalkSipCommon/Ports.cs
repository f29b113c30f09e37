using System.Net;
using System.Net.Sockets;

namespace Tests.TelnoVikTalkSipCommon;

/// <summary>Ports for the SIP tests' servers.</summary>
public static class Ports
{
    /// <summary>A port free for both UDP and TCP: a SIP server binds both on its port, and its HTTP ports are TCP.</summary>
    public static int Free()
    {
        while (true)
        {
            var tcp = new TcpListener(IPAddress.Any, 0);
            tcp.Start();
            var port = ((IPEndPoint)tcp.LocalEndpoint).Port;
            try
            {
                using var udp = new UdpClient(new IPEndPoint(IPAddress.Any, port));
                return port;
            }
            catch (SocketException)
            {
            }
            finally
            {
                tcp.Stop();
            }
        }
    }
}
