/*
 * Holds media exporters state. Available comes from a MediaExportersFeatureLimit, and Enabled plus
 * an optional array of exporter ids come from MediaExportersFeatureOptions. Create(limit, options)
 * joins them and CreateLimit and CreateOptions split them back. Modify changes Enabled and the id
 * array together.
 */
using System.Text.Json.Serialization;
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain
{
    [FeatureIdentity(FeatureType.MediaExporters, productType: ProductType.Vcs)]
    public class MediaExportersFeature : FeatureSettings,
                                         IFeatureSettings<MediaExportersFeature, MediaExportersFeatureLimit, MediaExportersFeatureOptions>
    {
        [JsonConstructor]
        internal MediaExportersFeature(bool available, bool enabled, string[]? exportersId) : base(available, enabled)
        {
            ExportersId = exportersId;
        }

        /// <summary>
        /// Available but not enabled and with no ids, so IsActive starts false.
        /// </summary>
        public static MediaExportersFeature CreateDefault()
        {
            return new MediaExportersFeature(available: true, enabled: false, exportersId: null);
        }

        public string[]? ExportersId { get; set; }

        /// <summary>
        /// Replaces the array reference, so passing null clears the ids, and leaves Available
        /// unchanged. SystemModify is not overridden here, so it copies only the base flags and not
        /// the ids.
        /// </summary>
        public void Modify(bool enabled, string[]? exporters)
        {
            Enabled = enabled;
            ExportersId = exporters;
        }

        public static MediaExportersFeature Create(MediaExportersFeatureLimit limit, MediaExportersFeatureOptions options)
        {
            return new MediaExportersFeature(limit.Available, options.Enabled, options.ExportersIds);
        }

        public MediaExportersFeatureOptions CreateOptions()
        {
            return new MediaExportersFeatureOptions(Enabled, ExportersId);
        }

        public MediaExportersFeatureLimit CreateLimit()
        {
            return new MediaExportersFeatureLimit(Available);
        }
    }
}
