/*
 * Resolves a configuration address to a case-insensitive map of service names to URIs, caching
 * each map per address for a set time. A fresh entry is returned directly. Otherwise a shared
 * client fetches the map again, and if that fetch fails an expired entry is still returned before
 * any exception is thrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using Portal.ClientEx.Valdavo;
using Vostok.Logging.Abstractions;

namespace Portal.Common
{
    internal static class ExternalTopologyFactory
    {
        internal static readonly ConcurrentDictionary<string, UriCache> cache = new ConcurrentDictionary<string, UriCache>();
        private static readonly TimeSpan defaultTimeout = TimeSpan.FromSeconds(5);
        internal static TimeSpan expireTimeout = TimeSpan.FromMinutes(30);
        internal static IValdavoClient valdavoClient;

        internal class UriCache
        {
            public Dictionary<string, string> Uri { get; set; }
            public DateTime ExpiredAt { get; set; }
        }

        public static async Task<Dictionary<string,string>> GetExternalTopology(string uri, ILog log)
        {
            if (cache.TryGetValue(uri, out var value) && value.ExpiredAt > DateTime.UtcNow)
                return value.Uri;

            // Built once, with the log of the first call that gets here.
            if (valdavoClient == null)
                valdavoClient = ValdavoClient.StartBuilder()
                    .WithLog(log)
                    .Build();

            var topologyUris = await valdavoClient.GetExternalTopologyUris(uri, defaultTimeout).ConfigureAwait(false);
            if (topologyUris.IsSuccessful())
            {
                // Keys ignore case under the current culture, so "fias" finds "Fias"; keys that
                // differ only by case make Add throw.
                var topology = new Dictionary<string, string>(StringComparer.CurrentCultureIgnoreCase);
                foreach (var topologyUri in topologyUris.Response)
                {
                    topology.Add(topologyUri.Key, topologyUri.Value);
                }

                cache.AddOrUpdate(uri, SetUri(topology), (_, __) => SetUri(topology));
            }

            // After a failed fetch this still returns an expired entry if one exists.
            if (cache.TryGetValue(uri, out var uriCache))
                return uriCache.Uri;
            
            throw new PortalClientException(topologyUris);
        }

        private static UriCache SetUri(Dictionary<string, string> uri)
        {
            return new UriCache
            {
                ExpiredAt = DateTime.UtcNow.Add(expireTimeout),
                Uri = uri
            };
        }
    }
}
