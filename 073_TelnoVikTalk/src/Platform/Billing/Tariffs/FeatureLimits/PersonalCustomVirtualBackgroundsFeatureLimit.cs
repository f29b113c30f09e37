/*
 * Availability-only limit for personal custom virtual backgrounds, enabled by default through
 * CreateDefault. Summarize resolves to the generic overload, which keeps only the ORed Available
 * flag.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class PersonalCustomVirtualBackgroundsFeatureLimit : FeatureLimit, IFeatureLimit<PersonalCustomVirtualBackgroundsFeatureLimit>
{
    public PersonalCustomVirtualBackgroundsFeatureLimit()
    {
    }

    public PersonalCustomVirtualBackgroundsFeatureLimit(bool available)
        : base(available)
    {
    }

    public static PersonalCustomVirtualBackgroundsFeatureLimit CreateDefault()
    {
        return new PersonalCustomVirtualBackgroundsFeatureLimit(true);
    }
}
