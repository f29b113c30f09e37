/*
 * Owns one WebSocket connection to the event bus. ConnectAsync opens the socket, sends a
 * "subscribe" request, reads one reply for the subscription id and then starts a background
 * receive loop. The loop turns each incoming "event" message into an EventMessage and raises
 * OnEvent. AcknowledgeAsync sends "ack" messages over the same socket. A one-slot semaphore keeps
 * at most one send in flight. DisposeAsync cancels the loop, waits for it to end, then closes and
 * disposes the socket.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Talk.Platform.Common.Extensions;
using Talk.Platform.EventBus.Api.Client.Extensions;
using Talk.Platform.EventBus.Api.Models;

namespace Talk.Platform.EventBus.Api.Client
{
    /// <summary>
    /// Implementation of WebSocket-based event subscription
    /// </summary>
    public class EventBusSubscription : IEventBusSubscription, IAsyncDisposable
    {
        private readonly Uri _webSocketUri;
        /// <summary>
        /// Null until ConnectAsync runs. While it is null, SendAsync returns silently and
        /// ReceiveAsync throws.
        /// </summary>
        private ClientWebSocket? _webSocket;
        /// <summary>
        /// Kept apart from the token passed to ConnectAsync, so the loop outlives that call and
        /// stops only when DisposeAsync cancels this source.
        /// </summary>
        private CancellationTokenSource? _receiveCts;
        /// <summary>
        /// Its initial and maximum count are both one, so it works as an async mutex around socket
        /// sends.
        /// </summary>
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Kept so that DisposeAsync can wait for the loop to end before it closes the socket.
        /// </summary>
        private Task? _receiveTask;
        /// <summary>
        /// Taken from the handshake reply; stays null when the reply has no data.subscriptionId.
        /// </summary>
        private string? _subscriptionId;

        /// <summary>
        /// Handlers run synchronously inside the receive loop, so a slow handler delays reading the
        /// next message. A handler's exception is caught by the loop, which then goes on.
        /// </summary>
        public event EventHandler<EventMessage<JsonElement>>? OnEvent;

        public EventBusSubscription(Uri webSocketUri)
        {
            _webSocketUri = webSocketUri;
        }

        /// <summary>
        /// Connect to WebSocket and send subscription request
        /// </summary>
        public async Task ConnectAsync(
            string consumerId,
            EventType[] eventTypes,
            SubscribeFilters? filters,
            CancellationToken cancellationToken)
        {
            _webSocket = new ClientWebSocket();
            await _webSocket.ConnectAsync(_webSocketUri, cancellationToken);

            // Created only after the connect succeeds, so a failed connect leaves it null, and
            // DisposeAsync allows for that.
            _receiveCts = new CancellationTokenSource();

            // Every outgoing message uses the same envelope: an action in "a", a fresh request id
            // and a "data" object. Event types go out as their EnumMember strings.
            var subscribeRequest = new
            {
                a = "subscribe",
                reqId = Guid.NewGuid().ToString(),
                data = new
                {
                    consumerId,
                    eventTypes = eventTypes.Select(e => e.ToEnumMemberValue()).ToArray(),
                    filters
                }
            };

            await SendAsync(subscribeRequest, cancellationToken);

            // Wait for subscription response
            var response = await ReceiveAsync(cancellationToken);

            // Both properties are optional; a reply without them leaves _subscriptionId null and
            // raises no error.
            if (response.TryGetProperty("data", out var data) &&
                data.TryGetProperty("subscriptionId", out var subId))
            {
                _subscriptionId = subId.GetString();
            }

            // Start receive loop
            _receiveTask = ReceiveLoop(_receiveCts.Token);
        }

        /// <summary>
        /// Send acknowledgment for a received event
        /// </summary>
        public async Task AcknowledgeAsync(string eventId, CancellationToken cancellationToken = default)
        {
            // With a null socket, or any state other than Open, the ack is dropped without an
            // error.
            if (_webSocket?.State != WebSocketState.Open)
            {
                return;
            }

            var ackRequest = new
            {
                a = "ack",
                reqId = Guid.NewGuid().ToString(),
                data = new { eventId }
            };

            await SendAsync(ackRequest, cancellationToken);
        }

        private async Task SendAsync(object message, CancellationToken cancellationToken)
        {
            if (_webSocket == null)
            {
                return;
            }

            // Serialization happens before the lock is taken, so the lock is held only for the
            // socket send.
            var json = message.Serialize();
            var bytes = Encoding.UTF8.GetBytes(json);

            // The wait sits outside the try, so a cancelled wait never reaches the Release in
            // finally and cannot over-release the semaphore.
            await _sendLock.WaitAsync(cancellationToken);
            try
            {
                // The whole message goes out as one text frame because endOfMessage is true.
                await _webSocket.SendAsync(
                    new ArraySegment<byte>(bytes),
                    WebSocketMessageType.Text,
                    endOfMessage: true,
                    cancellationToken
                );
            }
            finally
            {
                _sendLock.Release();
            }
        }

        /// <summary>
        /// Used only for the handshake reply. Frames are read into a 4096-byte buffer until
        /// EndOfMessage and joined; a 10000-byte message takes reads of 4096, 4096 and 1808 bytes.
        /// </summary>
        private async Task<JsonElement> ReceiveAsync(CancellationToken cancellationToken)
        {
            if (_webSocket == null)
            {
                throw new InvalidOperationException("WebSocket is not connected");
            }

            var buffer = new byte[4096];
            using var stream = new MemoryStream();
            WebSocketReceiveResult result;
            do
            {
                result = await _webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), cancellationToken);
                stream.Write(buffer, 0, result.Count);
            }
            while (!result.EndOfMessage);

            // Decoding only after all frames are joined keeps a multi-byte UTF-8 character that
            // straddles two chunks intact.
            var json = Encoding.UTF8.GetString(stream.ToArray());
            return json.Deserialize<JsonElement>();
        }

        private async Task ReceiveLoop(CancellationToken cancellationToken)
        {
            // The buffer is reused for every message, while each message gets its own
            // MemoryStream.
            var buffer = new byte[4096];

            // Checked before each message, so the loop ends on cancellation or as soon as the
            // socket leaves the Open state.
            while (!cancellationToken.IsCancellationRequested && _webSocket?.State == WebSocketState.Open)
            {
                try
                {
                    using var stream = new MemoryStream();
                    WebSocketReceiveResult result;
                    do
                    {
                        // The dispose token is passed here, so DisposeAsync can cancel a receive
                        // that is still pending.
                        result = await _webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), cancellationToken);
                        stream.Write(buffer, 0, result.Count);
                    }
                    while (!result.EndOfMessage && result.MessageType != WebSocketMessageType.Close);

                    // A Close frame ends the loop without raising an event.
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        break;
                    }

                    var json = Encoding.UTF8.GetString(stream.ToArray());
                    var message = json.Deserialize<JsonElement>();

                    // Check if it's an event message
                    if (message.TryGetProperty("a", out var action) &&
                        action.GetString() == "event" &&
                        message.TryGetProperty("data", out var eventData))
                    {
                        // A missing eventId or domainId becomes an empty string, and a missing
                        // payload becomes a default JsonElement. Messages whose "a" is not
                        // "event", or that have no "data", are skipped.
                        var eventMessage = new EventMessage<JsonElement>
                        {
                            EventId = eventData.TryGetProperty("eventId", out var eventId) ? eventId.GetString() : "",
                            EventType = ParseEventType(eventData),
                            DomainId = eventData.TryGetProperty("domainId", out var domainId) ? domainId.GetString() : "",
                            Payload = eventData.TryGetProperty("payload", out var payload) ? payload : default
                        };

                        OnEvent?.Invoke(this, eventMessage);
                    }
                }
                catch (OperationCanceledException)
                {
                    // Cancellation from DisposeAsync ends the loop here.
                    break;
                }
                catch (Exception)
                {
                    // The loop condition ends the loop once the socket is no longer open.
                    continue;
                }
            }
        }

        /// <summary>
        /// A missing or unrecognised eventType maps to PresenceStatus. For example,
        /// "presenceHeartbeat" gives PresenceHeartbeat, while "foo" gives PresenceStatus.
        /// </summary>
        private static EventType ParseEventType(JsonElement element)
        {
            if (!element.TryGetProperty("eventType", out var eventTypeEl))
            {
                return EventType.PresenceStatus; // Default fallback
            }

            var eventTypeStr = eventTypeEl.GetString();
            return eventTypeStr switch
            {
                "presenceStatus" => EventType.PresenceStatus,
                "presenceHeartbeat" => EventType.PresenceHeartbeat,
                _ => EventType.PresenceStatus
            };
        }

        /// <summary>
        /// The order matters: the loop is cancelled and awaited first, so no receive is still
        /// running when the socket is closed and disposed.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            // The null checks cover a subscription whose ConnectAsync never got this far.
            _receiveCts?.Cancel();

            if (_receiveTask != null)
            {
                try
                {
                    // Any exception from the loop is swallowed, so disposal always goes on to the
                    // socket.
                    await _receiveTask;
                }
                catch
                {
                    // Ignore task cancellation exceptions
                }
            }

            if (_webSocket != null)
            {
                // The close handshake is tried only on an open socket. CancellationToken.None
                // keeps the already-cancelled receive token out of it.
                if (_webSocket.State == WebSocketState.Open)
                {
                    try
                    {
                        await _webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Disposing", CancellationToken.None);
                    }
                    catch
                    {
                        // Ignore close exceptions
                    }
                }

                // The socket is disposed whatever its state is.
                _webSocket.Dispose();
            }

            // This source is disposed last, after the loop that used its token has finished.
            _receiveCts?.Dispose();
        }
    }
}
