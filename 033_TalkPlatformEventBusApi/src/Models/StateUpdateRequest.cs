/*
 * Two forms of state update request: a generic one with a typed payload, and a non-generic one
 * that holds the payload as unparsed JSON.
 */
using System.Text.Json;

namespace Talk.Platform.EventBus.Api.Models
{
    public class StateUpdateRequest<TPayload>
    {
        public EventType EventType { get; init; }

        public string DomainId { get; init; }

        public string UserId { get; init; }

        public TPayload Payload { get; init; }
    }

    public class StateUpdateRequest
    {
        public EventType EventType { get; init; }

        public string DomainId { get; init; }

        public string UserId { get; init; }

        /// <summary>
        /// Nullable, so a request can leave the payload out entirely.
        /// </summary>
        public JsonElement? Payload { get; init; }
    }
}
