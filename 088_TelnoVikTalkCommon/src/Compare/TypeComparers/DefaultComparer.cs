/*
 * Fallback for any pair no other comparer takes, such as a null side or mismatched kinds; it
 * reports Changed unless both values are null.
 */
using System;

using TelnoVik.Talk.Common.Compare.Model;

namespace TelnoVik.Talk.Common.Compare.TypeComparers;

internal class DefaultComparer : TypeComparerBase
{
    public override bool CanCompare(Type? typeBefore, Type? typeAfter)
    {
        return true;
    }

    public override Diff? Compare(
        object? before,
        object? after,
        CompareOptions compareOptions,
        Func<object?, object?, CompareOptions, Diff?> objectComparer)
    {
        if (before == null && after == null)
            return null;

        // Example: a null before and a string after yields Changed, not Added.
        return new ValueDiff(
            ValueDiffType.Changed,
            before,
            after);
    }
}
