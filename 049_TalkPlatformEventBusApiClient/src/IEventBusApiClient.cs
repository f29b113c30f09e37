using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using TelnoVik.Talk.Client.Common.Entities;
using Talk.Platform.EventBus.Api.Models;

namespace Talk.Platform.EventBus.Api.Client
{
    /// <summary>
    /// Client for Talk.Platform.EventBus.Api endpoints
    /// </summary>
    public interface IEventBusApiClient
    {
        /// <summary>
        /// GET /v1/state
        /// Get current state for a domain (e.g., user's online status)
        /// </summary>
        Task<TalkApiResponse<TResponse>> GetState<TResponse>(
            EventType eventType,
            string domainId,
            string userId,
            params (string parameter, string value)[] queryParameters);

        /// <summary>
        /// POST /v1/event
        /// Publish an event to a stream
        /// </summary>
        Task<TalkApiResponse> PostEvent<TPayload>(
            EventType eventType,
            string domainId,
            TPayload payload);

        /// <summary>
        /// POST /v1/state
        /// Bulk update state for multiple domains
        /// </summary>
        Task<TalkApiResponse> PostStateUpdate<TPayload>(
            List<StateUpdateRequest<TPayload>> requests);

        /// <summary>
        /// Connect to WebSocket for real-time event subscriptions
        /// </summary>
        /// <param name="consumerId">Consumer group identifier</param>
        /// <param name="eventTypes">Event types to subscribe to</param>
        /// <param name="filters">Optional filters (userIds, chatIds)</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <returns>Subscription object for receiving events</returns>
        Task<IEventBusSubscription> Subscribe(
            string consumerId,
            EventType[] eventTypes,
            SubscribeFilters? filters = null,
            CancellationToken cancellationToken = default);
    }
}
