/*
 * Presentation feature settings holding a stored size in megabytes, StorageSizeMb, and a
 * TotalStorageSizeMb that BsonIgnore keeps out of MongoDB serialization. The constructor never
 * sets TotalStorageSizeMb, so it stays null until code assigns it. CreateDefault starts
 * unavailable, enabled and at 0 MB.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace TelnoVik.Talk.UserDomains.Domain
{
    public class PresentationsFeatureSettings : FeatureSettings
    {
        public PresentationsFeatureSettings(bool available, bool enabled, int? storageSizeMb)
            : base(available, enabled)
        {
            StorageSizeMb = storageSizeMb;
        }

        [BsonIgnore]
        public int? TotalStorageSizeMb { get; set; }

        public int? StorageSizeMb { get; set; }

        public static PresentationsFeatureSettings CreateDefault()
        {
            return new PresentationsFeatureSettings(false, true, 0);
        }

        /// <summary>
        /// The cast throws InvalidCastException for any other subtype. Only StorageSizeMb is copied
        /// before the base flags, so TotalStorageSizeMb keeps its current value.
        /// </summary>
        public override void SystemModify(FeatureSettings featureSettings)
        {
            var presentationsFeatureSettings = (PresentationsFeatureSettings)featureSettings;
            StorageSizeMb = presentationsFeatureSettings.StorageSizeMb;
            base.SystemModify(featureSettings);
        }
    }
}
