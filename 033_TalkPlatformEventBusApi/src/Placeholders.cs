/*
 * Literal token that marks where a subscription ID goes in a string.
 */
namespace Talk.Platform.EventBus.Api
{
    public static class Placeholders
    {
        public const string SubscriptionId = "<subscriptionId>";
    }
}
