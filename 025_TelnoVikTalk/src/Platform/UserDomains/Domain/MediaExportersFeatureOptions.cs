/*
 * Holds options for media exporters: the Enabled flag and a nullable array of exporter ids, stored
 * by reference. CreateDefault gives Enabled false and no ids.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class MediaExportersFeatureOptions(bool enabled, string[]? exportersIds) : FeatureOptions(enabled), IFeatureOptions<MediaExportersFeatureOptions>
{
    public static MediaExportersFeatureOptions CreateDefault()
    {
        return new MediaExportersFeatureOptions(false, null);
    }

    public string[]? ExportersIds { get; set; } = exportersIds;
}
