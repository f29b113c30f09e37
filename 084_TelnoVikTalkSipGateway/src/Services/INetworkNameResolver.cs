/*
 * Contract for finding this machine's host name asynchronously and the IP addresses of its network
 * interfaces.
 */
using System.Net;
using System.Net.NetworkInformation;

namespace TelnoVik.Talk.SipGateway.Services;

internal interface INetworkNameResolver
{
    Task<string> ResolveHostName();
    IReadOnlyList<IPAddress> ResolveNetworkInterfaces();
}
