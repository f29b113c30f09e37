/*
 * Tariff limit holding one availability flag for the AI assistant; CreateDefault builds it with
 * Available set to false.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class AiAssistantFeatureLimit : FeatureLimit, IFeatureLimit<AiAssistantFeatureLimit>
{
    public AiAssistantFeatureLimit()
    {
    }

    public AiAssistantFeatureLimit(bool available) : base(available)
    {
    }

    public static AiAssistantFeatureLimit CreateDefault()
    {
        return new AiAssistantFeatureLimit(false);
    }
}
