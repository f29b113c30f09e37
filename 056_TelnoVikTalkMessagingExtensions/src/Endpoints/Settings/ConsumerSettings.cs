/*
 * Per-consumer concurrency limit and optional batch limits, applied by the consumer registration
 * extensions.
 */
namespace TelnoVik.Talk.Messaging.Extensions.Endpoints.Settings
{
    public class ConsumerSettings
    {
        public int? ConcurrentMessageLimit { get; set; }
        public BatchSettings? BatchSettings { get; set; }
    }
}
