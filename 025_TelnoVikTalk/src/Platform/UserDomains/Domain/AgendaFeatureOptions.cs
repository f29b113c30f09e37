/*
 * Agenda options hold an enabled flag that defaults to on, plus a DisableSavingToConferenceHistory
 * switch that defaults to false.
 */
using TelnoVik.Talk.Platform.UserDomains.Extensions;

namespace TelnoVik.Talk.Platform.UserDomains.Domain;

public class AgendaFeatureOptions : FeatureOptions, IFeatureOptions<AgendaFeatureOptions>
{
    public AgendaFeatureOptions(bool enabled)
        : base(enabled)
    {
    }

    public bool DisableSavingToConferenceHistory { get; set; }

    public static AgendaFeatureOptions CreateDefault() => new(true);
}
