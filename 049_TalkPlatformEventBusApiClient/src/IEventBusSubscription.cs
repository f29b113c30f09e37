using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Talk.Platform.EventBus.Api.Models;

namespace Talk.Platform.EventBus.Api.Client
{
    /// <summary>
    /// Interface for WebSocket event subscription
    /// </summary>
    public interface IEventBusSubscription : IAsyncDisposable
    {
        /// <summary>
        /// Event handler for received event messages
        /// </summary>
        event EventHandler<EventMessage<JsonElement>>? OnEvent;

        /// <summary>
        /// Send acknowledgment for a received event
        /// </summary>
        Task AcknowledgeAsync(string eventId, CancellationToken cancellationToken = default);
    }
}
