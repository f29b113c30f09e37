/*
 * Compares two primitive-like values with Equals, returning Changed when they differ and null when
 * they are equal.
 */
using System;

using TelnoVik.Talk.Common.Compare.Model;

namespace TelnoVik.Talk.Common.Compare.TypeComparers;

internal class PrimitiveComparer : TypeComparerBase
{
    public override bool CanCompare(Type? typeBefore, Type? typeAfter)
    {
        return IsPrimitive(typeBefore) && IsPrimitive(typeAfter);
    }

    public override Diff? Compare(
        object? before,
        object? after,
        CompareOptions compareOptions,
        Func<object?, object?, CompareOptions, Diff?> objectComparer)
    {
        // Boxed values of different types differ even when numerically equal: int 1 against long 1
        // yields Changed.
        if (before != null && !before.Equals(after))
        {
            return new ValueDiff(ValueDiffType.Changed, before, after);
        }

        return null;
    }
}
