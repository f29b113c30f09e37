/*
 * Compares two enumerables position by position, recursing into each pair of items and reporting
 * surplus items as deletions or additions at their indexes. Items are never matched by key or
 * content, so an insertion near the front shifts every later item.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using TelnoVik.Talk.Common.Compare.Model;

namespace TelnoVik.Talk.Common.Compare.TypeComparers;

internal class CollectionComparer : TypeComparerBase
{
    public override bool CanCompare(Type? typeBefore, Type? typeAfter)
    {
        return IsCollection(typeBefore) && IsCollection(typeAfter);
    }

    public override Diff? Compare(
        object? before,
        object? after,
        CompareOptions compareOptions,
        Func<object?, object?, CompareOptions, Diff?> objectComparer)
    {
        // CanCompare admits only non-null types, so both values are non-null here. Strings never
        // arrive because they count as primitives, and dictionaries are enumerated as key-value
        // pairs in their own order.
        var beforeList = ToList(before!);
        var afterList = ToList(after!);

        var itemDiffs = new List<CollectionItemDiff>();

        var minSize = Math.Min(beforeList.Count, afterList.Count);

        // Example: before [a, b], after [x, a, b] gives index 0 a→x, index 1 b→a and index 2 Added
        // b.
        for (var i = 0; i < minSize; i++)
        {
            var itemDiff = objectComparer(beforeList[i], afterList[i], compareOptions);
            if (itemDiff != null)
                itemDiffs.Add(new CollectionItemDiff(i, itemDiff));
        }

        // minSize equals one of the two counts, so at most one of these tail loops runs.
        if (beforeList.Count > minSize)
        {
            for (var i = minSize; i < beforeList.Count; i++)
            {
                itemDiffs.Add(new CollectionItemDiff(i, new ValueDiff(ValueDiffType.Deleted, beforeList[i], null)));
            }
        }
        else if (afterList.Count > minSize)
        {
            for (var i = minSize; i < afterList.Count; i++)
            {
                itemDiffs.Add(new CollectionItemDiff(i, new ValueDiff(ValueDiffType.Added, null, afterList[i])));
            }
        }

        // Null tells the caller that the collections are equal item by item.
        return itemDiffs.Count == 0 ? null : new CollectionDiff(itemDiffs);
    }

    private List<object?> ToList(object before)
    {
        return ((IEnumerable)before).Cast<object?>().ToList();
    }
}
