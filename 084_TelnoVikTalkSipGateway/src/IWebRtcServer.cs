/*
 * Contract for a WebRTC server that starts asynchronously, reports success as a bool and is
 * disposed asynchronously.
 */
namespace TelnoVik.Talk.SipGateway;

internal interface IWebRtcServer : IAsyncDisposable
{
    Task<bool> Start();
}
