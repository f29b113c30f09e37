/*
 * Holds the same actor details as AuditData except ActorSid. Nothing shown here converts between
 * the two types.
 */
namespace TelnoVik.Talk.AuditLog.Entities
{
    public class AuditLogActorInfo
    {
        public string DomainId { get; init; }
        public string ActorId { get; init; }
        public string ActorType { get; init; }
        public string SessionIdHash { get; init; }
        public string Email { get; init; }
        public string ClientIp { get; init; }
        public string DeviceId { get; init; }
    }
}
