/*
 * Carries the acting user's details: domain, actor ids and type, email, session hash, client IP
 * and device. AuditContextScope exposes these ambiently.
 */
namespace TelnoVik.Talk.AuditLog.Context
{
    public class AuditData
    {
        public string DomainId { get; init; }
        public string ActorId { get; init; }
        public string ActorSid { get; init; }
        public string ActorType { get; init; }
        public string Email { get; init; }
        public string SessionIdHash { get; init; }
        public string ClientIp { get; init; }
        public string DeviceId { get; init; }
    }
}
