/*
 * Wraps another URI getter and keeps each resolved URI in a memory cache keyed by rels path. A
 * repeated lookup of the same path can then return the stored URI instead of walking the chain of
 * description requests again.
 */
using System;
using KELite.Common.Tools.Caching;
using JetBrains.Annotations;

namespace Kontur.KELite.Api.Client.ServiceDescriptions
{
    public class CachedServiceDescriptionUriGetter : IServiceDescriptionUriGetter
    {
        public CachedServiceDescriptionUriGetter([NotNull] IServiceDescriptionUriGetter uriGetter)
        {
            this.uriGetter = uriGetter ?? throw new ArgumentNullException(nameof(uriGetter));
        }

        public Uri Get(string relsPath)
        {
            // Null and whitespace paths are all turned into one empty key, so they share a single
            // cache entry and the inner getter receives the empty string.
            if (string.IsNullOrWhiteSpace(relsPath))
                relsPath = string.Empty;

            var key = new UriCacheKey(relsPath);
            // The inner getter runs only when the cache has no entry for this key.
            return cache.GetOrAdd(key, () => uriGetter.Get(relsPath));
        }

        private readonly IServiceDescriptionUriGetter uriGetter;
        private readonly MemoryCache<UriCacheKey, Uri> cache = new MemoryCache<UriCacheKey, Uri>("Uri", TimeSpan.FromMinutes(5));

        private class UriCacheKey : ICacheKey
        {
            public UriCacheKey(string relsPath)
            {
                Value = relsPath;
            }

            public string Value { get; }
        }
    }
}
