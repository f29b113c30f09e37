/*
 * Captures the upgrade request's headers, host, geolocation and remote IP once per connection. The
 * middleware builds it and hands it with every message to the connection handler, which puts it
 * into each WsRequest.
 */
using Microsoft.AspNetCore.Http;

using TelnoVik.Talk.Common;
using TelnoVik.Talk.Common.Extensions;

namespace TelnoVik.Talk.WebSockets;

public class WsHttpContextInfo
{
    public static WsHttpContextInfo CreateFromHttpContext(HttpContext context)
    {
        return new WsHttpContextInfo
        {
            Headers = context.Request.Headers,
            Host = context.Request.Host.Value,
            GeoLocation = context.GetGeoLocation(),
            IpAddress = context.Connection.RemoteIpAddress?.ToString()
        };
    }

    public string? Host { get; private set; }

    public IHeaderDictionary? Headers { get; private set; }

    public GeoLocation? GeoLocation { get; private set; }

    public string? IpAddress { get; private set; }
}
