/*
 * Conference history flags plus a sharing restriction. Outside code can get an instance only
 * through CreateDefault, which is unavailable and disabled.
 */
namespace TelnoVik.Talk.UserDomains.Domain;

public class ConferenceHistoryFeatureSettings : FeatureSettings
{
    private ConferenceHistoryFeatureSettings(bool available, bool enabled)
        : base(available, enabled)
    {
    }

    public bool CanShareOnlyWithParticipants { get; set; }

    public static ConferenceHistoryFeatureSettings CreateDefault()
        => new(false, false);
}
