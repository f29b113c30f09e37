/*
 * Wraps an IdentityModel discovery response together with its raw body, status code, headers and
 * content type, all read once when the wrapper is created.
 */
using System.Net;
using System.Net.Http.Headers;

using IdentityModel.Client;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class OidcDiscoveryDocument
{
    public DiscoveryDocumentResponse DiscoveryDocumentResponse { get; }

    public string Body { get; private set; }

    public HttpResponseHeaders Headers { get; }

    public HttpStatusCode StatusCode { get; }

    public string ContentType { get; }

    /// <summary>
    /// This factory is async because reading the body must be awaited, which the private
    /// constructor cannot do. Body is set afterwards through its private setter and stays empty
    /// when there is no response content.
    /// </summary>
    public static async Task<OidcDiscoveryDocument> CreateOidcDiscoveryDocument(DiscoveryDocumentResponse response)
    {
        var body = string.Empty;
        if (response.HttpResponse?.Content != null)
            body = await response.HttpResponse.Content.ReadAsStringAsync();

        return new OidcDiscoveryDocument(response)
        {
            Body = body
        };
    }

    private OidcDiscoveryDocument(DiscoveryDocumentResponse response)
    {
        DiscoveryDocumentResponse = response;
        // Without an HTTP response, StatusCode is 0, Headers is null and ContentType is empty.
        StatusCode = response.HttpResponse?.StatusCode ?? (HttpStatusCode)0;
        Headers = response.HttpResponse?.Headers!;
        ContentType = response.HttpResponse?.Content.Headers.ContentType?.MediaType ?? string.Empty;
    }
}
