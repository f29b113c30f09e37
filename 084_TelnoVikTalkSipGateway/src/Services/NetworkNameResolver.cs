/*
 * Collects the local host's IPv4 addresses once, at construction, and serves them as the list of
 * network interfaces. A host name is derived by reverse DNS lookup of the first address, falling
 * back to the machine name.
 */
using System.Net;
using System.Net.Sockets;

namespace TelnoVik.Talk.SipGateway.Services;

internal class NetworkNameResolver : INetworkNameResolver
{
    public NetworkNameResolver(ILogger<NetworkNameResolver> logger)
    {
        var entry = Dns.GetHostEntry(Dns.GetHostName());
        foreach (var ipAddress in entry.AddressList)
        {
            if (ipAddress.AddressFamily != AddressFamily.InterNetwork)
                continue;

            _addresses.Add(ipAddress);
        }

        logger.LogInformation("Сетевые интерфейсы: {address}", _addresses.Select(x => x.ToString()));
    }

    public async Task<string> ResolveHostName()
    {
        var networkInterfaces = ResolveNetworkInterfaces();
        foreach (var iPAddress in networkInterfaces)
        {
            if (iPAddress.AddressFamily == AddressFamily.InterNetwork)
            {
                // The list holds only IPv4 addresses, so the first entry is reverse-resolved. When
                // the list is empty, the machine name is used, and an exception is thrown if that
                // is also empty.
                var entry = await Dns.GetHostEntryAsync(iPAddress);
                return entry.HostName;
            }
        }

        if (!string.IsNullOrEmpty(Environment.MachineName))
            return Environment.MachineName;

        throw new Exception("Не удалось зарезолвить hostName");
    }

    public IReadOnlyList<IPAddress> ResolveNetworkInterfaces()
    {
        return _addresses;
    }

    private readonly List<IPAddress> _addresses = [];
}
