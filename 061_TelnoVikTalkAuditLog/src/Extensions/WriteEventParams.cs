/*
 * Holds an event type, an optional domain id that overrides the context's, and the data
 * dictionary, which starts empty but can be replaced through init.
 */
using TelnoVik.Talk.AuditLog.Services;

namespace TelnoVik.Talk.AuditLog.Extensions;

public class WriteEventParams
{
    public AuditLogEventType AuditLogEventType { get; }
    public string? DomainId { get; }
    public Dictionary<string, object> UserDataEvent { get; init; }

    public WriteEventParams(AuditLogEventType auditLogEventTyp, string? domainId = null)
    {
        AuditLogEventType = auditLogEventTyp;
        DomainId = domainId;
        UserDataEvent = new Dictionary<string, object>();
    }
}
