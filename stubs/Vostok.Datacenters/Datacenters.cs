// Stand-in for Vostok.Datacenters and Vostok.Datacenters.Kontur (not served by any registry): tells which
// datacenter a host is in, which datacenter is local and which are active, from settings (host-name or
// address prefixes per datacenter).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Vostok.Datacenters
{
    public interface IDatacenters
    {
        /// <summary>The datacenter of this machine, or null if unknown.</summary>
        string GetLocalDatacenter();

        /// <summary>The datacenter of the given host name or address, or null if unknown.</summary>
        string GetDatacenter(string hostname);

        IReadOnlyCollection<string> GetActiveDatacenters();
    }

    public class DatacentersSettings
    {
        /// <summary>Datacenter name by the host-name or address prefixes of its machines.</summary>
        public IDictionary<string, string[]> HostPrefixes { get; set; } = new Dictionary<string, string[]>();

        /// <summary>Datacenters taking traffic; null means every datacenter named in <see cref="HostPrefixes"/>.</summary>
        public ICollection<string> ActiveDatacenters { get; set; }

        public string LocalHostname { get; set; } = Dns.GetHostName();
    }

    public class Datacenters : IDatacenters
    {
        private readonly DatacentersSettings settings;

        public Datacenters(DatacentersSettings settings)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public string GetLocalDatacenter() => GetDatacenter(settings.LocalHostname);

        public string GetDatacenter(string hostname)
        {
            if (string.IsNullOrEmpty(hostname))
                return null;
            foreach (var pair in settings.HostPrefixes)
                if (pair.Value != null && pair.Value.Any(prefix => hostname.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)))
                    return pair.Key;
            return null;
        }

        public IReadOnlyCollection<string> GetActiveDatacenters()
            => (settings.ActiveDatacenters ?? settings.HostPrefixes.Keys).ToArray();
    }
}

namespace Vostok.Datacenters.Kontur
{
    public static class KonturDatacentersProvider
    {
        private static volatile IDatacenters instance;

        /// <summary>The process-wide datacenters; unless configured, one that knows no datacenter.</summary>
        public static IDatacenters Get() => instance ?? (instance = new Datacenters(new DatacentersSettings()));

        public static void Configure(IDatacenters datacenters) => instance = datacenters ?? throw new ArgumentNullException(nameof(datacenters));
    }
}
