/*
 * Availability-only limit for the personal data policy, disabled by default. Merging through the
 * generic Summarize ORs the two Available flags.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class PersonalDataPolicyFeatureLimit : FeatureLimit, IFeatureLimit<PersonalDataPolicyFeatureLimit>
{
    public PersonalDataPolicyFeatureLimit()
    {
    }

    public PersonalDataPolicyFeatureLimit(bool available)
        : base(available)
    {
    }

    public static PersonalDataPolicyFeatureLimit CreateDefault()
    {
        return new PersonalDataPolicyFeatureLimit(false);
    }
}
