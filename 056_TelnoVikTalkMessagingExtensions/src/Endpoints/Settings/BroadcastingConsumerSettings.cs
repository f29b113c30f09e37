/*
 * Settings type for the broadcasting registration paths, adding nothing to ConsumerSettings.
 */
namespace TelnoVik.Talk.Messaging.Extensions.Endpoints.Settings
{
    public class BroadcastingConsumerSettings : ConsumerSettings;
}
