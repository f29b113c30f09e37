/*
 * Fields recorded for an audit entry. They are init-only, so they are fixed once the object is
 * built, and every field may be null.
 */
namespace TelnoVik.Talk.Common.Audit
{
    public class AuditData
    {
        public string? DomainId { get; init; }
        public string? ActorId { get; init; }
        public string? ActorType { get; init; }
        public string? Email { get; init; }
        public string? SessionIdHash { get; init; }
        public string? ClientIp { get; init; }
        public string? DeviceId { get; init; }
    }
}
