/*
 * Looks up the AuditLogEventAttribute on the request's matched endpoint; the result is null when
 * no endpoint matched or the endpoint has no such attribute.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;

using TelnoVik.Talk.AuditLog.Services;

namespace TelnoVik.Talk.AuditLog.Extensions;

public static class AuditEventExtensions
{
    public static AuditLogEventType? GetAuditEventType(this HttpContext httpContext)
    {
        var auditLogEvent = httpContext.Features.Get<IEndpointFeature>()?.Endpoint?.Metadata.GetMetadata<AuditLogEventAttribute>();
        return auditLogEvent?.EventType;
    }
}
