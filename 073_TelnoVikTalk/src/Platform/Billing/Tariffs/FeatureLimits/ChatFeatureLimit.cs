/*
 * Chat availability plus a messenger integration flag; CreateDefault enables chat but leaves
 * messenger integration false, because the single-argument constructor never sets it.
 */
namespace TelnoVik.Talk.Platform.Billing.Tariffs.FeatureLimits;

public class ChatFeatureLimit : FeatureLimit, IFeatureLimit<ChatFeatureLimit>
{
    public ChatFeatureLimit()
    {
    }

    public ChatFeatureLimit(bool available) : base(available)
    {
    }

    public ChatFeatureLimit(bool available, bool messengerIntegrationAvailable) : base(available)
    {
        MessengerIntegrationAvailable = messengerIntegrationAvailable;
    }

    public bool MessengerIntegrationAvailable { get; set; }

    public static ChatFeatureLimit CreateDefault()
    {
        return new ChatFeatureLimit(true);
    }
}
