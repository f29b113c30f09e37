namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class ChatFeatureLimit : FeatureLimit
{
    public ChatFeatureLimit()
    {
    }

    public ChatFeatureLimit(bool available) : base(available)
    {
    }

    /// <summary>
    /// Chat is enabled by default.
    /// </summary>
    public static ChatFeatureLimit CreateDefault()
    {
        return new ChatFeatureLimit(true);
    }
}
