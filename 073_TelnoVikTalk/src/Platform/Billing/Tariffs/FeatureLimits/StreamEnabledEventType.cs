/*
 * Value record of three event-type flags. Its + operator ORs each flag pairwise, so (true, false,
 * false) + (false, false, true) gives (true, false, true). The stream, broadcast and webinar
 * merges combine their event types with it.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public record struct StreamEnabledEventType(bool EnabledWebinars,
                                            bool EnabledBroadcasts,
                                            bool EnabledRtmpBroadcasts)
{
    public static StreamEnabledEventType operator +(StreamEnabledEventType left, StreamEnabledEventType right)
    {
        return new StreamEnabledEventType(left.EnabledWebinars || right.EnabledWebinars,
                                          left.EnabledBroadcasts || right.EnabledBroadcasts,
                                          left.EnabledRtmpBroadcasts || right.EnabledRtmpBroadcasts);
    }
}
