/*
 * Adds a presentation storage quota in megabytes, defaulting to 300, to the two-product feature
 * settings. The quota is copied along with the product settings during SystemModify.
 */
namespace TelnoVik.Talk.UserDomains.Domain
{
    public class PresentationsMultiProductFeatureSettings : MultiProductFeatureSettings
    {
        public const int DefaultStorageSizeMb = 300;

        public int StorageSizeMb { get; set; } = DefaultStorageSizeMb;

        public static PresentationsMultiProductFeatureSettings CreateDefault()
        {
            return new PresentationsMultiProductFeatureSettings();
        }

        public override void SystemModify(MultiProductFeatureSettings featureSettings)
        {
            // A direct cast, so any other MultiProductFeatureSettings subtype throws
            // InvalidCastException before anything is copied.
            var presentationsFeatureSettings = (PresentationsMultiProductFeatureSettings)featureSettings;
            StorageSizeMb = presentationsFeatureSettings.StorageSizeMb;

            // The quota is copied first, then the base copies the Stream and Conferencing
            // settings.
            base.SystemModify(featureSettings);
        }
    }
}
