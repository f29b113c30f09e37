/*
 * Snapshots the current audit context into a plain object, so an event can be written later with
 * the actor, session and time captured now. The AuditLogInfo overloads of WriteSuccessEvent and
 * WriteFailedEvent consume the snapshot.
 */
using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.AuditLog;

public class AuditLogInfo
{
    public DateTime Timestamp { get; set; }
    public string? DomainId { get; set; }
    public string? SessionId { get; set; }
    public string? ActorType { get; set; }
    public string? ActorId { get; set; }
    public string? Email { get; set; }
    public string? ActorIp { get; set; }
    public string? DeviceId { get; set; }

    public static AuditLogInfo Create(ILogger logger)
    {
        var context = Context.AuditContextScope.Current;
        // With no context the error is logged with a stack trace and an empty instance is
        // returned, so events are still written, with null fields and a default Timestamp.
        if (context is null)
        {
            logger.LogError("Не задан контекст для аудит-логирования. {StackTrace}", Environment.StackTrace);
            return new AuditLogInfo();
        }

        return new AuditLogInfo
        {
            Timestamp = DateTime.UtcNow,
            DomainId = context.DomainId,
            SessionId = context.SessionIdHash,
            ActorId = context.ActorId,
            ActorType = context.ActorType,
            Email = context.Email,
            ActorIp = context.ClientIp,
            DeviceId = context.DeviceId,
        };
    }
}
