/*
 * Tags an endpoint with the audit event type read back by GetAuditEventType.
 */
using TelnoVik.Talk.AuditLog.Services;

namespace TelnoVik.Talk.AuditLog;

public class AuditLogEventAttribute : Attribute
{
    public AuditLogEventAttribute(AuditLogEventType eventType)
    {
        EventType = eventType;
    }

    public AuditLogEventType EventType { get; set; }
}
