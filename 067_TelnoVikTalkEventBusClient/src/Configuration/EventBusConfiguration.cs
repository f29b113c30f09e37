/*
 * Holds the event bus client settings: service address, API key, WebSocket address and a timeout
 * that defaults to three seconds.
 */
using System;

namespace TelnoVik.Talk.EventBus.Client.Configuration
{
    public class EventBusConfiguration
    {
        public Uri       ServiceUrl   { get; init; }
        public string    ApiKey       { get; init; }
        public string    WebSocketUrl { get; init; }
        public TimeSpan  Timeout { get; init; } = TimeSpan.FromSeconds(3);
    }
}
