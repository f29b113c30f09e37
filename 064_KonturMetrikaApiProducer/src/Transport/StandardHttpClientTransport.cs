/*
 * ClusterClient transport that sends requests through a given HttpClient, converting the request
 * to an HTTP message and the reply, with its body fully read, back into a ClusterClient response.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Vostok.Clusterclient.Core.Model;
using Vostok.Clusterclient.Core.Transport;

namespace Kontur.Metrika.Api.Producer.Transport;

internal class StandardHttpClientTransport : ITransport
{
    private readonly HttpClient httpClient;
    private readonly RequestConverter requestConverter;
    private readonly ResponseConverter responseConverter;

    public StandardHttpClientTransport(HttpClient httpClient)
        : this(httpClient, new RequestConverter(), new ResponseConverter())
    {
    }

    private StandardHttpClientTransport(HttpClient httpClient, RequestConverter requestConverter, ResponseConverter responseConverter)
    {
        this.requestConverter = requestConverter;
        this.responseConverter = responseConverter;
        this.httpClient = httpClient;
    }

    public TransportCapabilities Capabilities => TransportCapabilities.None;

    public async Task<Response> SendAsync(Request request, TimeSpan? connectionTimeout, TimeSpan timeout, CancellationToken cancellationToken)
    {
        // The request timeout is enforced by a token source that cancels once it elapses, linked
        // with the caller's token so either one aborts the call.
        using var timeoutCancellationTokenSource = new CancellationTokenSource(timeout);
        using var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(timeoutCancellationTokenSource.Token, cancellationToken);

        var message = requestConverter.Convert(request);
        // Returning once headers arrive lets the body be read separately below, still under the
        // same linked token, so the timeout also covers the download.
        var response = await httpClient.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, cancellationTokenSource.Token).ConfigureAwait(false);
        var content = await response.Content.ReadAsByteArrayAsync(cancellationTokenSource.Token).ConfigureAwait(false);
        return responseConverter.Convert(response, response.Content.Headers, content);
    }
}
