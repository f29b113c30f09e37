// Stand-in for Backyard.Extentions (sic; not served by any registry): DeepClone as 025 and 077 call it on
// domain features and feature limits: a full copy of the object graph (fields of every depth, derived
// types kept, shared references and cycles copied once), so changes to the copy never reach the original.
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Backyard.Extentions;

public static class ObjectExtensions
{
    public static T DeepClone<T>(this T source)
    {
        return (T)Clone(source, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
    }

    private static object Clone(object source, Dictionary<object, object> copies)
    {
        if (source == null)
            return null;
        var type = source.GetType();
        if (IsImmutable(type))
            return source;
        if (copies.TryGetValue(source, out var existing))
            return existing;

        if (source is Array array)
        {
            var arrayCopy = (Array)array.Clone();
            copies[source] = arrayCopy;
            if (!IsImmutable(type.GetElementType()!))
            {
                var indices = new int[array.Rank];
                CloneArrayElements(array, arrayCopy, 0, indices, copies);
            }
            return arrayCopy;
        }

        var copy = RuntimeHelpers.GetUninitializedObject(type);
        copies[source] = copy;
        for (var t = type; t != null; t = t.BaseType)
        {
            foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                field.SetValue(copy, Clone(field.GetValue(source), copies));
        }
        return copy;
    }

    private static void CloneArrayElements(Array source, Array target, int dimension, int[] indices, Dictionary<object, object> copies)
    {
        for (var i = source.GetLowerBound(dimension); i <= source.GetUpperBound(dimension); i++)
        {
            indices[dimension] = i;
            if (dimension + 1 < source.Rank)
                CloneArrayElements(source, target, dimension + 1, indices, copies);
            else
                target.SetValue(Clone(source.GetValue(indices), copies), indices);
        }
    }

    private static bool IsImmutable(Type type)
    {
        return type.IsPrimitive || type.IsEnum || type.IsPointer || type == typeof(string) || type == typeof(decimal)
               || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Guid)
               || type == typeof(DateOnly) || type == typeof(TimeOnly)
               || typeof(Type).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)
               || typeof(MemberInfo).IsAssignableFrom(type);
    }
}
