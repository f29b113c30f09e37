using System;
using System.Collections.Concurrent;
using System.Linq;

namespace TelnoVik.Billy.Core.Serialization.CustomSerialization
{
    /// <summary>
    /// Types that carry a discriminator property (one marked with an attribute whose name ends in
    /// "DiscriminatorAttribute"); the answer is cached per type.
    /// </summary>
    public static class CustomSerializationTypeCache
    {
        public static bool Exists(Type type) =>
            cache.GetOrAdd(type, t => t.GetProperties().Any(p => p.GetCustomAttributes(true).Any(a => a.GetType().Name.EndsWith("DiscriminatorAttribute", StringComparison.Ordinal))));

        private static readonly ConcurrentDictionary<Type, bool> cache = new();
    }
}
