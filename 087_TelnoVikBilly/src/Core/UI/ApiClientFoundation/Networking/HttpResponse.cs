/*
 * Plain holder for a response's body bytes, status code and headers, without logic.
 */
using System.Net;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking
{
    public class HttpResponse
    {
        public byte[] Body { get; set; }
        public HttpStatusCode StatusCode { get; set; }
        public WebHeaderCollection Headers { get; set; }
    }
}
