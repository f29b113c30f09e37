/*
 * Request body naming one event within one subscription; both identifiers must be set when the
 * object is created.
 */
namespace Talk.Platform.EventBus.Api.Models
{
    public class AckRequest
    {
        public required string SubscriptionId { get; init; }

        public required string EventId { get; init; }
    }
}
