/*
 * Availability-only limit for notes, on by default. Merging through the generic Summarize ORs
 * Available.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class NotesFeatureLimit : FeatureLimit, IFeatureLimit<NotesFeatureLimit>
{
    public NotesFeatureLimit()
    {
    }

    public NotesFeatureLimit(bool available)
        : base(available)
    {
    }

    public static NotesFeatureLimit CreateDefault()
    {
        return new NotesFeatureLimit(true);
    }
}
