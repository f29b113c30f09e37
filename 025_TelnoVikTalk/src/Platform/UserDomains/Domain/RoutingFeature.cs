/*
 * Holds routing settings: the two flags, a premium switch, a regions switch and private cluster
 * ids. The ids are kept both as an obsolete single id and as an array. Create(limit, options)
 * fills only the array, while CreateOptions merges the array and the single id through
 * GetRoutingClusterIds, so data with only the single id still reaches the options.
 */
using System.Text.Json.Serialization;

using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class RoutingFeatureOptions : FeatureOptions, IFeatureOptions<RoutingFeatureOptions>
    {
        public RoutingFeatureOptions(bool enabled)
            : base(enabled)
        {
        }

        /// <summary>
        /// The full constructor, used by CreateOptions. The one-argument constructor leaves
        /// IsPremium and UseRegions false and the ids null.
        /// </summary>
        public RoutingFeatureOptions(bool enabled, bool isPremium, bool useRegions, string[] privateClustersIds)
            : base(enabled)
        {
            IsPremium = isPremium;
            UseRegions = useRegions;
            PrivateClustersIds = privateClustersIds;
        }

        public bool IsPremium { get; set; }
        public bool UseRegions { get; set; }
        public string[]? PrivateClustersIds { get; init; }

        public static RoutingFeatureOptions CreateDefault()
        {
            return new RoutingFeatureOptions(true);
        }
    }

    [FeatureIdentity(FeatureType.Routing, ProductType.Vcs)]
    public class RoutingFeatureSettings : FeatureSettings, IFeatureSettings<RoutingFeatureSettings, RoutingFeatureLimit, RoutingFeatureOptions>
    {
        private RoutingFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
            IsPremium = false;
        }

        /// <summary>
        /// Sets the legacy single id and makes the feature available and enabled. A null id passed
        /// through Create leaves it null.
        /// </summary>
        private RoutingFeatureSettings(bool isPremium, string privateClusterId)
            : base(true, true)
        {
            IsPremium = isPremium;
            PrivateClusterId = privateClusterId;
        }

        private RoutingFeatureSettings(bool isPremium, string[] privateClustersIds)
            : base(true, true)
        {
            IsPremium = isPremium;
            PrivateClustersIds = privateClustersIds;
        }

        /// <summary>
        /// Parameterless JSON constructor. JsonInclude lets the serializer set the ids through
        /// their private setters.
        /// </summary>
        [JsonConstructor]
        internal RoutingFeatureSettings()
        {
        }

        public bool IsPremium { get; set; } = false;

        public bool UseRegions { get; set; } = false;

        /// <summary>
        /// The legacy single cluster id, marked obsolete in favour of PrivateClustersIds.
        /// GetRoutingClusterIds appends it after the array.
        /// </summary>
        [Obsolete("Поле оставленно для обратной совместимости, Необходимо использовать массив PrivateClustersIds")]
        [JsonInclude]
        public string? PrivateClusterId { get; private set; }

        [JsonInclude]
        public string[]? PrivateClustersIds { get; private set; }

        public static RoutingFeatureSettings CreateDefault()
        {
            return new RoutingFeatureSettings(true, true);
        }

        public static RoutingFeatureSettings Create(bool isPremium = false, string? privateClusterId = null)
        {
            return new RoutingFeatureSettings(isPremium, privateClusterId);
        }

        public static RoutingFeatureSettings Create(string[] privateClustersIds, bool isPremium = false)
        {
            return new RoutingFeatureSettings(isPremium, privateClustersIds);
        }

        public static RoutingFeatureSettings Create(RoutingFeatureLimit limit, RoutingFeatureOptions options)
        {
            // The object initializer can set the privately set ids because it runs inside the
            // class. The legacy single id stays null.
            return new RoutingFeatureSettings(limit.Available, options.Enabled)
                   {
                           IsPremium = options.IsPremium,
                           UseRegions = options.UseRegions,
                           PrivateClustersIds = options.PrivateClustersIds
                   };
        }

        public RoutingFeatureOptions CreateOptions()
        {
            return new RoutingFeatureOptions(Enabled, IsPremium, UseRegions, GetRoutingClusterIds());
        }

        public RoutingFeatureLimit CreateLimit()
        {
            return new RoutingFeatureLimit(Available);
        }

        /// <summary>
        /// Returns null when the array is null or empty and the single id is null or empty.
        /// Otherwise it returns the array entries followed by the single id. For example, ["a","b"]
        /// with "c" gives ["a","b","c"], and null with "c" gives ["c"]. Duplicates are not removed,
        /// so ["a"] with "a" gives ["a","a"].
        /// </summary>
        private string[]? GetRoutingClusterIds()
        {
            if ((PrivateClustersIds == null || PrivateClustersIds.Length == 0) && string.IsNullOrEmpty(PrivateClusterId))
                return null;

            var routingClustersIds = new List<string>();

            if (PrivateClustersIds is {Length: > 0})
                routingClustersIds.AddRange(PrivateClustersIds);

            if (!string.IsNullOrEmpty(PrivateClusterId))
                routingClustersIds.Add(PrivateClusterId);

            return routingClustersIds.ToArray();
        }
    }
}
