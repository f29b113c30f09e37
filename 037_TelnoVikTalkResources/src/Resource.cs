/*
 * Base record for a resource in a domain, holding its identity, creation, modification and removal
 * audit data, and the ids of users attached to it.
 */
using System;

namespace TelnoVik.Talk.Resources;

public record Resource
{
    public string Key { get; init; } = string.Empty;
    public string Title { get; init; } = string.Empty;
    public string DomainId { get; init; } = string.Empty;

    public ResourceUserRef? CreatedBy { get; init; }
    /// <summary>
    /// Both timestamps default to the UTC time when the record is built, so a record made without
    /// them looks freshly created.
    /// </summary>
    public DateTime CreatedDate { get; init; } = DateTime.UtcNow;
    public ResourceUserRef? ModifiedBy { get; init; }
    public DateTime ModifiedDate { get; init; } = DateTime.UtcNow;
    public ResourceUserRef? RemovedBy { get; init; }
    public DateTime? RemovedDate { get; init; }
    public bool IsRemoved { get; init; }

    public string[] UserIds { get; init; } = [];
}
