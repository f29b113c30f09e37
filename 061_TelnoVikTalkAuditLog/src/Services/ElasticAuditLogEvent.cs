/*
 * Defines the document shape written to and read from the Elasticsearch audit index: the timestamp
 * sits at the top level and the audit data under "fields". Each Nested Name gives the field's name
 * in the stored document.
 */
using Nest;

namespace TelnoVik.Talk.AuditLog.Services;

internal class ElasticAuditLogEvent
{
    public Guid Id { get; set; }

    [Nested(Name = "@timestamp")]
    public DateTime Timestamp { get; set; }

    [Nested(Name = "fields")]
    public ElasticAuditLogField? Fields { get; set; }
}

internal class ElasticAuditLogField
{
    /// <summary>
    /// Set to true on every write; the search matches on it to select audit documents in the index.
    /// </summary>
    [Nested(Name = "AuditLog")]
    public bool AuditLog { get; set; }

    [Nested(Name = "data")]
    public Dictionary<string, object>? Data { get; set; }

    [Nested(Name = "externalActorId")]
    public string? ActorId { get; set; }

    [Nested(Name = "externalActorType")]
    public string? ActorType { get; set; }

    [Nested(Name = "email")]
    public string? Email { get; set; }

    [Nested(Name = "product")]
    public string? Product { get; set; }

    /// <summary>
    /// Read only as a fallback when eventTypeString is empty; writes leave it at its default.
    /// </summary>
    [Obsolete("Осталось для обратной совместимости со старыми логами")]
    [Nested(Name = "eventType")]
    public AuditLogEventType EventType { get; set; }

    [Nested(Name = "eventTypeString")]
    public string? EventTypeString { get; set; }

    [Nested(Name = "domainId")]
    public string? DomainId { get; set; }

    [Nested(Name = "UserRealIP")]
    public string? UserRealIp { get; set; }

    [Nested(Name = "DeviceId")]
    public string? DeviceId { get; set; }

    [Nested(Name = "SessionId")]
    public string? SessionId { get; set; }
}
