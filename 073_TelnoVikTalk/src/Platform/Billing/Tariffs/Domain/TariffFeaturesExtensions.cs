/*
 * Reports whether a tariff's features match the stream setup: either all three broadcast-group
 * flags are true, or all three webinar-group flags are true. Flags mixed across the groups, such
 * as two from each, give false.
 */
using System.Runtime.CompilerServices;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

public static class TariffFeaturesExtensions
{
    public static bool IsOldStreamFeature(this TariffFeatures features)
        => features is
        {
            BroadcastFeatureEnabledBroadcasts: true,
            BroadcastFeatureEnabledRtmpBroadcasts: true,
            BroadcastFeatureEnabledWebinars: true
        } or
        {
            WebinarFeatureEnabledBroadcasts: true,
            WebinarFeatureEnabledRtmpBroadcasts: true,
            WebinarFeatureEnabledWebinars: true
        }
            ;
}
