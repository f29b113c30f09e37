/*
 * Result for two collections: one entry per differing index, with equal positions left out.
 */
using System.Collections.Generic;

namespace TelnoVik.Talk.Common.Compare.Model;

public class CollectionDiff : Diff
{
    public CollectionDiff(IReadOnlyList<CollectionItemDiff> items)
    {
        Items = items;
    }

    public IReadOnlyList<CollectionItemDiff> Items { get; }
}
