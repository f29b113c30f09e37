/*
 * Builds audit log records from the ambient audit context, capturing domain, session, actor,
 * email, client IP and device with a UTC timestamp. Create reads AuditContextScope.Current. When
 * no context is set, it logs an error with the current stack trace instead of throwing, so callers
 * always get an instance, possibly one with all fields left at their defaults.
 */
using System;

using TelnoVik.Talk.Common.Audit;

using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Common
{
    public class AuditLogInfo
    {
        public DateTime Timestamp { get; set; }
        public string DomainId { get; set; }
        public string SessionId { get; set; }
        public string? ActorType { get; set; }
        public string ActorId { get; set; }
        public string Email { get; set; }
        public string ActorIp { get; set; }
        public string? DeviceId { get; set; }

        public static AuditLogInfo Create(ILogger logger)
        {
            var auditContext = AuditContextScope.Current;
            if (auditContext == null)
            {
                logger.LogError("Не задан контекст для аудит-логирования. {StackTrace}", Environment.StackTrace);
                // The fallback instance has Timestamp equal to default(DateTime), not the current
                // time, and all of its strings are null.
                return new AuditLogInfo();
            }

            return new AuditLogInfo
                   {
                       Timestamp = DateTime.UtcNow,
                       DomainId = auditContext.DomainId,
                       SessionId = auditContext.SessionIdHash,
                       ActorId = auditContext.ActorId,
                       ActorType = auditContext.ActorType,
                       Email = auditContext.Email,
                       ActorIp = auditContext.ClientIp,
                       DeviceId = auditContext.DeviceId,
                   };
        }
    }
}
