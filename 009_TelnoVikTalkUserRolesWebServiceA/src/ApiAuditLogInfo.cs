/*
 * Holds who made an audited call and from where; every field except the non-nullable Timestamp may
 * be null.
 */
namespace TelnoVik.Talk.UserRoles.WebService.Api;

public class ApiAuditLogInfo
{
    public DateTime Timestamp { get; set; }
    public string? DomainId { get; set; }
    public string? SessionId { get; set; }
    public string? ActorType { get; set; }
    public string? ActorId { get; set; }
    public string? Email { get; set; }
    public string? ActorIp { get; set; }
    public string? DeviceId { get; set; }
}
