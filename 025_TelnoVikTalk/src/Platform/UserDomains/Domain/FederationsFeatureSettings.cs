/*
 * Holds federations feature state. Available and AccessLevel come from a FederationsFeatureLimit,
 * and Enabled and DisabledStatusChangeNotifications come from FederationsFeatureOptions.
 * Create(limit, options) merges the two sides, and CreateLimit and CreateOptions split a settings
 * object back along the same line. SystemModify copies AccessLevel and the base flags from another
 * federations settings object.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.Federations, productType: ProductType.Vcs)]
    public class FederationsFeatureSettings : FeatureSettings, IFeatureSettings<FederationsFeatureSettings, FederationsFeatureLimit, FederationsFeatureOptions>
    {
        public FederationsAccessLevel AccessLevel { get; set; }
        public bool? DisabledStatusChangeNotifications { get; set; }

        [JsonConstructor]
        private FederationsFeatureSettings(bool available, bool enabled, FederationsAccessLevel accessLevel) : base(available, enabled)
        {
            AccessLevel = accessLevel;
        }

        /// <summary>
        /// AccessLevel defaults to AcceptOnly when the caller leaves it out, and
        /// DisabledStatusChangeNotifications stays null.
        /// </summary>
        public static FederationsFeatureSettings Create(bool available, bool enabled, FederationsAccessLevel accessLevel = FederationsAccessLevel.AcceptOnly)
        {
            return new FederationsFeatureSettings(available, enabled, accessLevel);
        }

        /// <summary>
        /// Unavailable but enabled, so IsActive is false until Available is set.
        /// </summary>
        public static FederationsFeatureSettings CreateDefault()
        {
            return Create(available: false, enabled: true, FederationsAccessLevel.AcceptOnly);
        }

        public static FederationsFeatureSettings Create(FederationsFeatureLimit limit, FederationsFeatureOptions optionses)
        {
            return new FederationsFeatureSettings(limit.Available, optionses.Enabled, limit.AccessLevel)
            {
                DisabledStatusChangeNotifications = optionses.DisabledStatusChangeNotifications
            };
        }

        /// <summary>
        /// The cast throws InvalidCastException when settings is another FeatureSettings type,
        /// before any value changes. A null argument throws NullReferenceException at the first
        /// property read.
        /// </summary>
        public override void SystemModify(FeatureSettings settings)
        {
            var otherSettings = (FederationsFeatureSettings)settings;
            AccessLevel = otherSettings.AccessLevel;
            base.SystemModify(settings);
        }

        public FederationsFeatureOptions CreateOptions()
        {
            return new FederationsFeatureOptions(Enabled, DisabledStatusChangeNotifications);
        }

        public FederationsFeatureLimit CreateLimit()
        {
            return new FederationsFeatureLimit(Available, AccessLevel);
        }
    }
}
