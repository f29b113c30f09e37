/*
 * Compares resource link references by type and key alone. Two refs that differ only in LinkedDate
 * count as equal here, although the record's own built-in equality would tell them apart.
 */
using System;
using System.Collections.Generic;

namespace TelnoVik.Talk.Resources;

public sealed class ResourceLinkRefComparer : IEqualityComparer<ResourceLinkRef>
{
    public bool Equals(ResourceLinkRef? x, ResourceLinkRef? y)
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
        return x.Type == y.Type && x.Key == y.Key;
    }

    public int GetHashCode(ResourceLinkRef obj)
    {
        // LinkedDate stays out of the hash to stay consistent with Equals.
        return HashCode.Combine(obj.Type, obj.Key);
    }

    public static readonly ResourceLinkRefComparer Instance = new();
}
