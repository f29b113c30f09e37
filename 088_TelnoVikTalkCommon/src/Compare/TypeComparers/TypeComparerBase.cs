/*
 * Base for the type comparers: each one reports whether it accepts a pair of runtime types and
 * compares them, receiving the recursive step for nested values. The helpers sort types into three
 * exclusive kinds: primitive, collection and plain object. A null type belongs to none of them,
 * which leaves null sides to DefaultComparer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using TelnoVik.Talk.Common.Compare.Model;

namespace TelnoVik.Talk.Common.Compare.TypeComparers;

internal abstract class TypeComparerBase
{
    public abstract bool CanCompare(Type? typeBefore, Type? typeAfter);

    public abstract Diff? Compare(
        object? before,
        object? after,
        CompareOptions compareOptions,
        Func<object?, object?, CompareOptions, Diff?> objectComparer);

    protected bool IsPrimitive(Type? type)
    {
        if (type == null)
            return false;
        // Nullable<T> is unwrapped so that int? counts like int.
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            type = type.GetGenericArguments().First();
        return type.IsPrimitive ||
               type.IsEnum ||
               KnownPrimitiveTypes.Contains(type);
    }

    protected bool IsPlainObject(Type? type)
    {
        return type != null && !IsPrimitive(type) && !IsCollection(type);
    }

    protected bool IsCollection(Type? type)
    {
        // Excluding primitives keeps string, which is IEnumerable, a single value rather than a
        // sequence of characters.
        return type != null && !IsPrimitive(type) && typeof(IEnumerable).IsAssignableFrom(type);
    }

    private static readonly HashSet<Type> KnownPrimitiveTypes =
        new HashSet<Type> {typeof(decimal), typeof(string), typeof(Guid), typeof(DateTime), typeof(TimeSpan)};
}
