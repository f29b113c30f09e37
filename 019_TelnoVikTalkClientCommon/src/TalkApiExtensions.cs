/*
 * Copies audit log records property by property between the AuditLogInfo entity and the
 * TalkApiAuditLogInfo API type, in both directions. Only the eight listed properties are carried
 * across, so any other property is left at its default.
 */
using TelnoVik.Talk.Client.Common.Entities;
using TelnoVik.Talk.Common;

namespace TelnoVik.Talk.Client.Common;

public static class TalkApiExtensions
{
    /// <summary>
    /// A null auditLogInfo throws NullReferenceException on the first property read, since an
    /// extension method can be called on null.
    /// </summary>
    public static TalkApiAuditLogInfo ToApi(this AuditLogInfo auditLogInfo)
    {
        return new TalkApiAuditLogInfo
               {
                   Timestamp = auditLogInfo.Timestamp,
                   DomainId = auditLogInfo.DomainId,
                   SessionId = auditLogInfo.SessionId,
                   ActorType = auditLogInfo.ActorType,
                   ActorId = auditLogInfo.ActorId,
                   Email = auditLogInfo.Email,
                   ActorIp = auditLogInfo.ActorIp,
                   DeviceId = auditLogInfo.DeviceId
               };
    }

    /// <summary>
    /// Inverse of ToApi over the same eight properties, so both lists must change together when
    /// either type gains a field.
    /// </summary>
    public static AuditLogInfo ToEntity(this TalkApiAuditLogInfo apiAuditLogInfo)
    {
        return new AuditLogInfo
               {
                   Timestamp = apiAuditLogInfo.Timestamp,
                   DomainId = apiAuditLogInfo.DomainId,
                   SessionId = apiAuditLogInfo.SessionId,
                   ActorType = apiAuditLogInfo.ActorType,
                   ActorId = apiAuditLogInfo.ActorId,
                   ActorIp = apiAuditLogInfo.ActorIp,
                   Email = apiAuditLogInfo.Email,
                   DeviceId = apiAuditLogInfo.DeviceId
               };
    }
}
