/*
 * SIP limit with an availability flag and an incoming-calls flag. Both default to false, and
 * merging ORs each flag independently.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class SipFeatureLimit : FeatureLimit, IFeatureLimit<SipFeatureLimit>
{
    public SipFeatureLimit()
    {
    }

    public SipFeatureLimit(bool available, bool enableIncomingCalls)
        : base(available)
    {
        EnableIncomingCalls = enableIncomingCalls;
    }

    public bool EnableIncomingCalls { get; set; }

    public static SipFeatureLimit CreateDefault()
    {
        return new SipFeatureLimit(false, false);
    }
}
