/*
 * Conferencing limits of a tariff: number caps on users per conference, users across all
 * conferences, conference count and duration, plus switches for P2P, calls, branding, remote
 * control, screen sharing, halls, polls, 4K and external streaming.
 */
using TelnoVik.Talk.Platform.Billing.Tariffs.Domain;

namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class ConferencingFeatureLimit : FeatureLimit, IFeatureLimit<ConferencingFeatureLimit>
{
    public ConferencingFeatureLimit()
    {
    }

    public NumberLimit MaxConferenceUsersCount { get; set; }

    /// <summary>
    /// Duration is the only cap with an initializer and starts unlimited; the other three keep
    /// their type's default until set.
    /// </summary>
    public NumberLimit MaxConferenceDurationMinutes { get; set; } = NumberLimit.Unlimited;

    public NumberLimit MaxAllConferencesUsersCount { get; set; }

    public NumberLimit MaxConferencesCount { get; set; }

    public bool EnableP2P { get; set; }

    public bool EnableCalls { get; set; }

    public bool EnableDomainBranding { get; set; }

    public bool EnableRemoteControl { get; set; }

    public bool EnableMultiScreenSharing { get; set; }

    public bool EnableSessionHalls { get; set; }

    public bool EnableAnonymousDisabling { get; set; }

    public bool EnablePolls { get; set; }

    public bool Enable4K { get; set; }

    public bool Enable4KScreenSharing { get; set; }

    public bool ExternalStreamingAvailable { get; set; }
    
    /// <summary>
    /// Sets only Available, so every switch stays false.
    /// </summary>
    public static ConferencingFeatureLimit CreateDefault()
    {
        return new ConferencingFeatureLimit
        {
            Available = true
        };
    }
}
