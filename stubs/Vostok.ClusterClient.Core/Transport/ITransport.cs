// Stand-in for Vostok.ClusterClient.Core (not served by any registry): the transport that sends one
// request to one replica (the url given is absolute).
namespace Vostok.Clusterclient.Core.Transport;

using Vostok.Clusterclient.Core.Model;

[Flags]
public enum TransportCapabilities
{
    None = 0,
    RequestStreaming = 1,
    ResponseStreaming = 2
}

public interface ITransport
{
    TransportCapabilities Capabilities { get; }

    Task<Response> SendAsync(Request request, TimeSpan? connectionTimeout, TimeSpan timeout, CancellationToken cancellationToken);
}
