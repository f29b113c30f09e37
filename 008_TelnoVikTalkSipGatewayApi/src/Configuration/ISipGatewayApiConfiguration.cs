/*
 * Ports and the internal API key read by the web host and request filter.
 */
namespace TelnoVik.Talk.SipGateway.Api.Configuration;

public interface ISipGatewayApiConfiguration
{
    int HttpPort { get; }
    int HttpsPort { get; }
    string TalkInternalApiKey { get; }
}
