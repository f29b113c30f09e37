/*
 * Keeps presentations feature settings: the two flags plus a storage size in megabytes. The size
 * maps to the limit's NumberLimit, with null standing for unlimited. The options hold only
 * Enabled.
 */
using MongoDB.Bson.Serialization.Attributes;

using TelnoVik.Talk.Platform.Billing.Tariffs;
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    public class PresentationsFeatureOptions : FeatureOptions, IFeatureOptions<PresentationsFeatureOptions>
    {
        public PresentationsFeatureOptions(bool enabled)
            : base(enabled)
        {
        }

        public static PresentationsFeatureOptions CreateDefault()
        {
            return new PresentationsFeatureOptions(true);
        }
    }

    [FeatureIdentity(FeatureType.Presentations, ProductType.Vcs)]
    public class PresentationsFeatureSettings : FeatureSettings, IFeatureSettings<PresentationsFeatureSettings, PresentationsFeatureLimit, PresentationsFeatureOptions>
    {
        /// <summary>
        /// Null means no size limit, which is how Create sets it when the limit is unlimited. Zero
        /// is a real value, used by CreateDefault.
        /// </summary>
        public int? StorageSizeMb { get; set; }

        /// <summary>
        /// BsonIgnore keeps this out of MongoDB, and nothing in this class sets it.
        /// </summary>
        [BsonIgnore]
        public int? TotalStorageSizeMb { get; set; }

        public PresentationsFeatureSettings(bool available, bool enabled, int? storageSizeMb)
            : base(available, enabled)
        {
            StorageSizeMb = storageSizeMb;
        }

        public static PresentationsFeatureSettings CreateDefault()
        {
            return new PresentationsFeatureSettings(false, true, 0);
        }

        /// <summary>
        /// Copies StorageSizeMb before the base copy. The cast throws InvalidCastException if it is
        /// given another FeatureSettings type.
        /// </summary>
        public override void SystemModify(FeatureSettings featureSettings)
        {
            var settings = (PresentationsFeatureSettings)featureSettings;

            StorageSizeMb = settings.StorageSizeMb;
            base.SystemModify(featureSettings);
        }

        public static PresentationsFeatureSettings Create(PresentationsFeatureLimit limit, PresentationsFeatureOptions options)
        {
            // An unlimited size gives null, and a limit of 500 gives a StorageSizeMb of 500.
            return new(limit.Available, options.Enabled, limit.StorageSizeMb.IsUnlimited ? null : limit.StorageSizeMb.Limit);
        }

        public PresentationsFeatureOptions CreateOptions()
        {
            return new PresentationsFeatureOptions(Enabled);
        }

        public PresentationsFeatureLimit CreateLimit()
        {
            // NumberLimit.FromNumber turns the nullable size back into the limit's form, in the
            // opposite direction to Create.
            return new PresentationsFeatureLimit(Available, NumberLimit.FromNumber(StorageSizeMb));
        }
    }
}
