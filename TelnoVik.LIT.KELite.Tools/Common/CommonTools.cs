// KELite.Common.Tools (+ .Extensions, .Exceptions, .Caching): the common helpers the desktop program and its API
// client share: string/Guid extensions, argument exceptions and an in-memory cache with expiry.
using System;
using System.Collections.Concurrent;

namespace KELite.Common.Tools
{
    /// <summary>Argument checks.</summary>
    public static class Guard
    {
        /// <summary>
        /// Returns the value itself, so a check can sit inside an assignment or a constructor call;
        /// the exception carries the parameter's name.
        /// </summary>
        public static T NotNull<T>(T value, string name) where T : class => value ?? throw new ArgumentNullException(name);

        /// <summary>
        /// Null, empty and all-white-space strings throw ArgumentNullOrWhitespaceException, which
        /// is an ArgumentException. Any other string is returned unchanged, with its white space
        /// kept.
        /// </summary>
        public static string NotNullOrWhiteSpace(string value, string name) =>
            string.IsNullOrWhiteSpace(value) ? throw new Exceptions.ArgumentNullOrWhitespaceException(name) : value;
    }
}

namespace KELite.Common.Tools.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// When no separators are given, string.Split splits on white space. Called on a null
        /// string it throws, because Split is invoked on it.
        /// </summary>
        public static string[] SplitRemovingEmptyEntries(this string value, params char[] separators) =>
            value.Split(separators, StringSplitOptions.RemoveEmptyEntries);

        /// <summary>
        /// The comparison is ordinal, not culture-aware: two nulls are equal, but null and an empty
        /// string are not.
        /// </summary>
        public static bool EqualsIgnoreCase(this string value, string other) => string.Equals(value, other, StringComparison.OrdinalIgnoreCase);

        public static bool IsNullOrWhiteSpace(this string value) => string.IsNullOrWhiteSpace(value);
    }

    public static class GuidExtensions
    {
        /// <summary>The 32 hex digits without dashes ("N" format).</summary>
        public static string ToNString(this Guid value) => value.ToString("N");

        /// <summary>
        /// Returns null for a null Guid? rather than an empty string.
        /// </summary>
        public static string ToNString(this Guid? value) => value?.ToString("N");
    }
}

namespace KELite.Common.Tools.Exceptions
{
    public class ArgumentNullOrWhitespaceException : ArgumentException
    {
        public ArgumentNullOrWhitespaceException(string paramName)
            : base("Value cannot be null, empty or white space.", paramName)
        {
        }
    }
}

namespace KELite.Common.Tools.Caching
{
    /// <summary>
    /// The cache compares keys only by Value, so two key objects with the same Value share one
    /// entry.
    /// </summary>
    public interface ICacheKey
    {
        string Value { get; }
    }

    /// <summary>Values by key (the key's Value), each kept for the given time after it was made.</summary>
    public class MemoryCache<TKey, TValue> where TKey : ICacheKey
    {
        /// <summary>
        /// Entries are stored under the key's string Value, not under the key object.
        /// </summary>
        private readonly ConcurrentDictionary<string, Entry> entries = new ConcurrentDictionary<string, Entry>();
        /// <summary>
        /// Added to the creation time of each entry to get its expiry; it is fixed for the life of
        /// the cache.
        /// </summary>
        private readonly TimeSpan timeToLive;

        public MemoryCache(string name, TimeSpan timeToLive)
        {
            Name = name;
            this.timeToLive = timeToLive;
        }

        public string Name { get; }

        /// <summary>
        /// A live entry is returned as it is. A missing or expired entry is made with create and
        /// stored, replacing the old one. Example: with a five-minute life, a value made at 10:00
        /// is returned until just before 10:05 and is made anew on the first call from then on. Two
        /// callers that miss at the same moment each call create, and the entry written last is the
        /// one kept.
        /// </summary>
        public TValue GetOrAdd(TKey key, Func<TValue> create)
        {
            var now = DateTime.UtcNow;
            // Expiry is strict: an entry counts as stale at its ExpiresAt itself.
            if (entries.TryGetValue(key.Value, out var entry) && entry.ExpiresAt > now) return entry.Value;
            var fresh = new Entry(create(), now + timeToLive);
            entries[key.Value] = fresh;
            return fresh.Value;
        }

        /// <summary>
        /// Removing a key that is not held does nothing.
        /// </summary>
        public void Remove(TKey key) => entries.TryRemove(key.Value, out _);

        private sealed class Entry
        {
            public Entry(TValue value, DateTime expiresAt)
            {
                Value = value;
                ExpiresAt = expiresAt;
            }

            public TValue Value { get; }
            public DateTime ExpiresAt { get; }
        }
    }
}
