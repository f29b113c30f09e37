/*
 * Holds routing settings: a premium flag, a region flag and one or more private cluster ids. The
 * private constructors differ in what they set. The one taking available and enabled leaves both
 * cluster fields null. The two Create overloads always produce an available and enabled instance
 * and fill either the single, obsolete PrivateClusterId or the PrivateClustersIds array, never
 * both.
 */
using System;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class RoutingFeatureSettings : FeatureSettings
    {
        /// <summary>
        /// Only CreateDefault uses this. IsPremium is forced to false.
        /// </summary>
        private RoutingFeatureSettings(bool available, bool enabled)
            : base(available, enabled)
        {
            IsPremium = false;
        }

        private RoutingFeatureSettings(bool isPremium, string? privateClusterId)
            : base(true, true)
        {
            IsPremium = isPremium;
            PrivateClusterId = privateClusterId;
        }

        private RoutingFeatureSettings(bool isPremium, string?[]? privateClustersIds)
            : base(true, true)
        {
            IsPremium = isPremium;
            PrivateClustersIds = privateClustersIds;
        }

        /// <summary>
        /// Uses the base parameterless constructor and sets no fields, so every property keeps its
        /// type default.
        /// </summary>
        internal RoutingFeatureSettings()
        {
        }

        public bool IsPremium { get; set; }
        /// <summary>
        /// No constructor or factory sets this, so it is false until assigned from outside.
        /// </summary>
        public bool UseRegions { get; set; }
        [Obsolete("Поле оставленно для обратной совместимости, Необходимо использовать массив PrivateClustersIds")]
        public string? PrivateClusterId { get; private set; }
        public string?[]? PrivateClustersIds { get; private set; }

        /// <summary>
        /// Both arguments are bool, which only the (available, enabled) constructor accepts. The
        /// result is therefore available, enabled, not premium and has no cluster ids.
        /// </summary>
        public static RoutingFeatureSettings CreateDefault() => new RoutingFeatureSettings(true, true);

        /// <summary>
        /// Fills only the obsolete single id and leaves PrivateClustersIds null.
        /// </summary>
        public static RoutingFeatureSettings Create(bool isPremium = false, string? privateClusterId = null) => new RoutingFeatureSettings(isPremium, privateClusterId);

        public static RoutingFeatureSettings Create(string?[]? privateClustersIds, bool isPremium = false) => new RoutingFeatureSettings(isPremium, privateClustersIds);
    }
}
