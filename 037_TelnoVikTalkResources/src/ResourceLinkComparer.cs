/*
 * Decides equality of resource links from five properties: target type and key, source type and
 * key, and domain id. No other link property takes part, so links differing elsewhere still count
 * as equal.
 */
using System;
using System.Collections.Generic;

using TelnoVik.Talk.Resources.Entities;

namespace TelnoVik.Talk.Resources;

public sealed class ResourceLinkComparer : IEqualityComparer<ResourceLink>
{
    public bool Equals(ResourceLink? x, ResourceLink? y)
    {
        //Same instance, including nulls
        if (ReferenceEquals(x, y))
            return true;
        //Equal by value, including nulls
        if (x is null && y is null)
            return true;
        //One is null
        if (x is null || y is null)
            return false;
        return x.TargetType == y.TargetType && x.TargetKey == y.TargetKey && x.SourceType == y.SourceType && x.SourceKey == y.SourceKey && x.DomainId == y.DomainId;
    }

    public int GetHashCode(ResourceLink obj)
    {
        // Hashes the same five properties Equals compares, so links that Equals treats as equal
        // hash alike.
        return HashCode.Combine(obj.TargetType, obj.TargetKey, obj.SourceType, obj.SourceKey, obj.DomainId);
    }

    /// <summary>
    /// The comparer holds no state, so this one shared instance can be reused everywhere.
    /// </summary>
    public static readonly ResourceLinkComparer Instance = new();
}
