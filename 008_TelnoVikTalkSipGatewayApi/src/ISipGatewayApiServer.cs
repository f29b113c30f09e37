/*
 * Runnable, disposable HTTP API host; Run completes when the host stops.
 */
namespace TelnoVik.Talk.SipGateway.Api;

public interface ISipGatewayApiServer : IDisposable
{
    Task Run();
}
