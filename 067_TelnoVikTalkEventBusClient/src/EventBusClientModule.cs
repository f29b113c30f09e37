/*
 * Registers, as singletons, an event bus API client configuration built from
 * EventBusConfiguration, the client itself and the two presence senders. The factory below runs
 * only when the configuration is first resolved, so EventBusConfiguration must be registered in
 * the container by then.
 */
using System;
using Backyard.Modules;
using Microsoft.Extensions.DependencyInjection;
using Talk.Platform.EventBus.Api.Client;
using TelnoVik.Talk.Client.Common;
using TelnoVik.Talk.EventBus.Client.Configuration;

namespace TelnoVik.Talk.EventBus.Client
{
    /// <summary>
    /// The event bus API client on the "EventBus" settings (AddEventBusSettings) and the presence senders on it.
    /// The queued sender also needs IExperimentService (ExperimentsModule), loaded by the host.
    /// </summary>
    [DependsOn(typeof(TalkClientCommonModule))]
    public class EventBusClientModule : IModule
    {
        public void ConfigureDependencies(IServiceCollection dependencies)
        {
            dependencies.AddSingleton(sp =>
            {
                var configuration = sp.GetRequiredService<EventBusConfiguration>();
                // A null or empty WebSocketUrl is passed on as null rather than parsed, because
                // new Uri throws on either; certificate validation is always on.
                return new EventBusApiClientConfiguration(configuration.ServiceUrl,
                                                          configuration.ApiKey,
                                                          configuration.Timeout,
                                                          string.IsNullOrEmpty(configuration.WebSocketUrl) ? null : new Uri(configuration.WebSocketUrl),
                                                          useCertificateValidation: true);
            });
            dependencies.AddSingleton<IEventBusApiClient, EventBusApiClient>();
            dependencies.AddSingleton<IPresenceEventSender, PresenceEventSender>();
            dependencies.AddSingleton<IQueuedPresenceEventSender, QueuedPresenceEventSender>();
        }
    }
}
