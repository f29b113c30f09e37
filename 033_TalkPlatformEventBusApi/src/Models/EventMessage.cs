/*
 * Generic event envelope whose payload type is fixed by TPayload; unlike EventBusEvent it has no
 * timestamp.
 */
namespace Talk.Platform.EventBus.Api.Models
{
    public class EventMessage<TPayload>
    {
        public required string EventId { get; init; }
        /// <summary>
        /// Not required, so an unset value is 0, which matches no EventType member.
        /// </summary>
        public EventType EventType { get; init; }
        public required string DomainId { get; init; }
        public required TPayload Payload { get; init; }
    }
}
