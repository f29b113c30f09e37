/*
 * Validates and holds the timing and size limits for FailoverCache.
 */
using System;

namespace Portal.ClientEx.Common.Caching
{
    internal class FailoverCacheSettings
    {
        public FailoverCacheSettings(
            TimeSpan warmDuration,
            TimeSpan aliveDuration,
            uint maxCacheEntries = 10_000,
            TimeSpan? collectionInterval = null,
            double trimFraction = 0.2)
        {
            // A missing collection interval becomes one second before it is validated.
            collectionInterval = collectionInterval ?? TimeSpan.FromSeconds(1);

            // Warm time must be positive. Alive time may be zero, in which case an entry dies the
            // moment it stops being warm. The interval must be positive.
            if (warmDuration <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(warmDuration));
            }

            if (aliveDuration < TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(aliveDuration));
            }

            if (collectionInterval <= TimeSpan.Zero)
            {
                throw new ArgumentOutOfRangeException(nameof(collectionInterval));
            }

            // In Trim, a fraction of 0 would remove no entry and a fraction of 1 every entry; both
            // are rejected.
            if (trimFraction <= 0 || trimFraction >= 1)
            {
                throw new ArgumentOutOfRangeException(nameof(trimFraction), "Expected value to be in range (0, 1)");
            }

            WarmDuration = warmDuration;
            AliveDuration = aliveDuration;
            MaxCacheEntries = maxCacheEntries;
            TrimFraction = trimFraction;
            CollectionInterval = collectionInterval.Value;
        }

        public TimeSpan WarmDuration { get; }

        public TimeSpan AliveDuration { get; }

        public uint MaxCacheEntries { get; }

        public double TrimFraction { get; }

        public TimeSpan CollectionInterval { get; }
    }
}
