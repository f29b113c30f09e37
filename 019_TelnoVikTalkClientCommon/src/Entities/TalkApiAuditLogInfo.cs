/*
 * Plain settable record of an audit entry's time, domain, session, actor and device fields; the
 * non-nullable strings hold null until they are assigned.
 */
namespace TelnoVik.Talk.Client.Common.Entities;

public class TalkApiAuditLogInfo
{
    public DateTime Timestamp { get; set; }
    public string DomainId { get; set; } = null!;
    public string? SessionId { get; set; }
    public string ActorType { get; set; } = null!;
    public string ActorId { get; set; } = null!;
    public string Email { get; set; } = null!;
    public string? ActorIp { get; set; }
    public string? DeviceId { get; set; }
}
