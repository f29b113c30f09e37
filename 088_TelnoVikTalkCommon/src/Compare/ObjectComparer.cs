/*
 * Compares two object graphs and returns a tree of diffs, or null when nothing differs. Each
 * recursive step picks the first registered type comparer that accepts both runtime types and
 * passes that same step to it. Nested properties and items therefore go back through the same
 * selection. A per-thread depth counter bounds the recursion.
 */
using System.Collections.Generic;

using TelnoVik.Talk.Common.Compare.Exception;
using TelnoVik.Talk.Common.Compare.Model;
using TelnoVik.Talk.Common.Compare.TypeComparers;

namespace TelnoVik.Talk.Common.Compare;

public class ObjectComparer : IObjectComparer
{
    public ObjectComparer()
    {
        // Order matters: the first comparer whose CanCompare accepts wins, and DefaultComparer
        // accepts everything, so it must stay last.
        _typeComparers.AddRange(new List<TypeComparerBase>
            {
                new PrimitiveComparer(),
                new PlainObjectComparer(),
                new CollectionComparer(),
                new DefaultComparer()
            });
    }

    public Diff Compare(object? before, object? after, CompareOptions? compareOptions = null)
    {
        // Resetting here stops a depth left raised by an exception in an earlier call from
        // carrying over.
        _compareDepth = 0;
        if (compareOptions == null)
            compareOptions = BuildDefaultOptions();
        return CompareInternal(before, after, compareOptions);
    }

    private Diff CompareInternal(object? before, object? after, CompareOptions compareOptions)
    {
        _compareDepth++;
        // The top-level call is depth 1, so a cyclic graph such as A.Next = B, B.Next = A ends
        // with this exception at depth 129.
        if (_compareDepth > MaxCompareDepth)
            throw new LimitCompareDepthException("Достигнута максимальная глубина сравнения.");

        var comparer = _typeComparers.First(c => c.CanCompare(before?.GetType(), after?.GetType()));
        var result = comparer.Compare(before, after, compareOptions, CompareInternal);

        _compareDepth--;
        return result;
    }

    private CompareOptions BuildDefaultOptions()
    {
        var compareOptions = new CompareOptions();
        compareOptions.NonComparablePropertyAttributes =
            [typeof(NonComparablePropertyAttribute)];
        return compareOptions;
    }

    private readonly List<TypeComparerBase> _typeComparers = new();

    private const int MaxCompareDepth = 128;

    /// <summary>
    /// Static per thread, so instances on one thread share the counter while separate threads count
    /// independently.
    /// </summary>
    [ThreadStatic]
    private static int _compareDepth;
}
