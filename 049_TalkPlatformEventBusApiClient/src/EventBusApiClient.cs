/*
 * Sends event bus HTTP calls and opens WebSocket subscriptions, using one sender and one
 * configuration that the constructor sets and every call shares. GetState, PostEvent and
 * PostStateUpdate each pass that configuration and a relative path to the sender and return its
 * response unchanged. Subscribe builds an EventBusSubscription from the configured WebSocket URI
 * and connects it before handing it back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.Client.Common.Entities;
using Talk.Platform.EventBus.Api.Client.Extensions;
using Talk.Platform.EventBus.Api.Models;

namespace Talk.Platform.EventBus.Api.Client
{
    /// <summary>
    /// Client for Talk.Platform.EventBus.Api endpoints
    /// </summary>
    public class EventBusApiClient : IEventBusApiClient
    {
        private readonly ITalkApiSender _sender;
        private readonly EventBusApiClientConfiguration _configuration;

        public EventBusApiClient(ITalkApiSender sender, EventBusApiClientConfiguration configuration)
        {
            _sender = sender;
            _configuration = configuration;
        }

        /// <summary>
        /// GET /v1/state
        /// </summary>
        public async Task<TalkApiResponse<TResponse>> GetState<TResponse>(
            EventType eventType,
            string domainId,
            string userId,
            params (string parameter, string value)[] queryParameters)
        {
            // The three fixed parameters come first and the caller's extras follow in their given
            // order. An extra with a fixed name is added, not replaced: passing ("userId", "u2")
            // sends both userId entries. The event type goes out as its EnumMember value, or as
            // the enum name when the member has no such attribute.
            var mergedQueryParams = new List<(string, string)>
            {
                ("eventType", eventType.ToEnumMemberValue()),
                ("domainId", domainId),
                ("userId", userId)
            };
            mergedQueryParams.AddRange(queryParameters);

            var response = await _sender.Get<TResponse>(
                _configuration,
                "v1/state",
                queryParameters: mergedQueryParams.ToArray()
            );
            return response;
        }

        /// <summary>
        /// POST /v1/event
        /// </summary>
        public async Task<TalkApiResponse> PostEvent<TPayload>(
            EventType eventType,
            string domainId,
            TPayload payload)
        {
            // Each call builds a new envelope with a fresh GUID and the current UTC time, so two
            // calls with the same payload give two distinct events.
            var request = new
            {
                eventId = Guid.NewGuid().ToString(),
                timestampUtc = DateTime.UtcNow,
                eventType,
                domainId,
                payload
            };

            // The envelope is wrapped in a one-element list, the same list shape that
            // PostStateUpdate sends for its requests.
            var response = await _sender.Post(
                _configuration,
                "v1/event",
                new List<object> { request }
            );
            return response;
        }

        /// <summary>
        /// POST /v1/state
        /// </summary>
        public async Task<TalkApiResponse> PostStateUpdate<TPayload>(
            List<StateUpdateRequest<TPayload>> requests)
        {
            // The list is passed on as given; nothing here checks it for null or empty.
            var response = await _sender.Post(
                _configuration,
                "v1/state",
                requests
            );
            return response;
        }

        /// <summary>
        /// Connect to WebSocket for real-time event subscriptions
        /// </summary>
        public async Task<IEventBusSubscription> Subscribe(
            string consumerId,
            EventType[] eventTypes,
            SubscribeFilters? filters = null,
            CancellationToken cancellationToken = default)
        {
            // The URI is checked before any socket is created, so a missing URI throws without any
            // connection attempt.
            if (_configuration.WebSocketUri == null)
            {
                throw new InvalidOperationException(
                    "WebSocket URI is not configured. Provide webSocketUri in EventBusApiClientConfiguration."
                );
            }

            var subscription = new EventBusSubscription(_configuration.WebSocketUri);
            // The subscription is returned only after the subscribe handshake has finished and its
            // receive loop has started.
            await subscription.ConnectAsync(consumerId, eventTypes, filters, cancellationToken);
            return subscription;
        }
    }
}
