/*
 * Abstract base record for stored resources. It carries a key, a title, the domain, who created,
 * modified and removed it with their timestamps, a removed flag and a list of user ids. By
 * default, the creator or any listed user can access it.
 */
using System;

namespace TelnoVik.Talk.Resources.Entities;

public abstract record Resource : IResource
{
    public string Key { get; init; } = string.Empty;
    public string Title { get; init; } = string.Empty;
    public string DomainId { get; init; } = string.Empty;
    public ResourceUserRef? CreatedBy { get; init; }
    /// <summary>
    /// Defaults to the UTC time at which the record is constructed, unless an initializer sets it.
    /// </summary>
    public DateTime CreatedDate { get; init; } = DateTime.UtcNow;

    public ResourceUserRef? ModifiedBy { get; init; }
    public DateTime ModifiedDate { get; init; } = DateTime.UtcNow;

    public ResourceUserRef? RemovedBy { get; init; }
    public DateTime? RemovedDate { get; init; }

    public bool IsRemoved { get; init; }

    public string[] UserIds { get; init; } = [];

    public virtual bool IsAccessibleToUser(string? userId)
    {
        // The creator check runs first, so UserIds is scanned only for non-creators. CreatedBy
        // must be set before this is called.
        return CreatedBy!.Id == userId || UserIds.Contains(userId);
    }

    /// <summary>
    /// Copies each field, and record with-expressions use it. UserIds is assigned by reference, so
    /// the copy and the original share one array.
    /// </summary>
    protected Resource(Resource original)
    {
        Key = original.Key;
        Title = original.Title;
        DomainId = original.DomainId;
        CreatedBy = original.CreatedBy;
        CreatedDate = original.CreatedDate;
        ModifiedBy = original.ModifiedBy;
        ModifiedDate = original.ModifiedDate;
        RemovedBy = original.RemovedBy;
        RemovedDate = original.RemovedDate;
        IsRemoved = original.IsRemoved;
        UserIds = original.UserIds;
    }

    protected Resource()
    {
    }
}
