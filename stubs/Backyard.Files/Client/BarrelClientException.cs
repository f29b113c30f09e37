// Stand-in for Backyard.Barrel.Client.BarrelClientException (not served by any registry): a request to the file
// storage failed; StatusCode says how, in HTTP terms (404 no such file, 409 exists, 416 range outside the file).
using System.Net;

namespace Backyard.Barrel.Client;

public class BarrelClientException : Exception
{
    public BarrelClientException(HttpStatusCode statusCode, string message)
        : base(message)
    {
        StatusCode = statusCode;
    }

    public HttpStatusCode StatusCode { get; }
}
