/*
 * Subscription request naming a consumer and the event types it wants, plus a domain filter.
 */
namespace Talk.Platform.EventBus.Api.Models
{
    public class SubscribeRequest
    {
        public required string ConsumerId { get; init; }

        public required EventType[] EventTypes { get; init; }

        /// <summary>
        /// Not required, so it is null when no filter is given.
        /// </summary>
        public SubscribeFilters Filters { get; init; }
    }

    public class SubscribeFilters
    {
        public string[] DomainIds { get; init; }
    }
}
