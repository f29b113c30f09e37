/*
 * Turns a configured server address into a SIP endpoint. It tries a full SIP URI first, then a
 * bare IP endpoint, then a host name with a dummy user, and resolves URIs through SIPSorcery DNS.
 * When disableTcp is set, a TCP transport is swapped for UDP.
 */
using System.Net;
using SIPSorcery.SIP;

using System.Threading.Tasks;

namespace TelnoVik.Talk.Sip.Common.Sip;

public static class SipEndpointParser
{
    /// <summary>
    /// Convenience overload that keeps TCP allowed.
    /// </summary>
    public static async Task<SIPEndPoint?> GetSipEndPoint(string? serverAddress)
        => await GetSipEndPoint(serverAddress, false);

    // Получаем IP-адрес SIP-сервера
    public static async Task<SIPEndPoint?> GetSipEndPoint(string? serverAddress, bool disableTcp)
    {
        if (SIPURI.TryParse(serverAddress, out var uri))
        {
            if (disableTcp && uri.Protocol == SIPProtocolsEnum.tcp)
            {
                // The parsed URI is copied before its protocol is switched to UDP, so the original
                // parsed object is not modified.
                var updatedUri = uri.CopyOf();
                updatedUri.Protocol = SIPProtocolsEnum.udp;
                uri = updatedUri;
            }

            return await SIPDns.ResolveAsync(uri, false, CancellationToken.None);
        }

        var scheme = SIPSchemesEnum.sip;
        if (serverAddress.StartsWith("sip:"))
            serverAddress = serverAddress[4..];
        else if (serverAddress.StartsWith("sips:"))
        {
            serverAddress = serverAddress[5..];
            scheme = SIPSchemesEnum.sips;
        }

        if (IPEndPoint.TryParse(serverAddress, out var endpoint))
        {
            if (endpoint.Port == 0)
                endpoint.Port = scheme == SIPSchemesEnum.sips ? SIPConstants.DEFAULT_TLS_PORT : SIPConstants.DEFAULT_SIP_PORT;

            var protocol = scheme == SIPSchemesEnum.sips ? SIPProtocolsEnum.tls : SIPProtocolsEnum.udp;
            if (disableTcp && protocol == SIPProtocolsEnum.tcp)
                protocol = SIPProtocolsEnum.udp;
            return new SIPEndPoint(protocol, endpoint);
        }

        // Фиктивного пользователя подставляем только для того, чтобы распарсился уже готовый SIP endpoint 
        if (SIPURI.TryParse(scheme + ":1@" + serverAddress, out uri))
        {
            if (disableTcp && uri.Protocol == SIPProtocolsEnum.tcp)
            {
                var updatedUri = uri.CopyOf();
                updatedUri.Protocol = SIPProtocolsEnum.udp;
                uri = updatedUri;
            }

            return await SIPDns.ResolveAsync(uri, false, CancellationToken.None);
        }

        throw new ApplicationException("The destination was not recognised as a valid SIP URI.");
    }
}
