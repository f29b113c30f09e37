/*
 * Registers messaging in the service container: BusSender as the single IMessageSender, and a
 * MassTransit bus over RabbitMQ. The bus takes its host, prefetch count and extra JSON converters
 * from a MessagingConfiguration, which GetMessagingSettings can build. The bus also gets raw JSON
 * support, Prometheus metrics, automatic consumer endpoints, a shorter consumer stop timeout and a
 * tagged health check.
 */
using Backyard.Messaging;
using MassTransit;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using TelnoVik.Talk.Messaging.Extensions.Configuration;
using TelnoVik.Talk.Messaging.Extensions.Services;

namespace TelnoVik.Talk.Messaging.Extensions.Extensions;

public static class MassTransitExtensions
{
    /// <summary>
    /// Shared formatter that derives endpoint names from type names without the namespace prefix.
    /// </summary>
    public static readonly IEndpointNameFormatter EndpointNameFormatter = new DefaultEndpointNameFormatter(includeNamespace: false);

    public static IServiceCollection AddMessaging(this IServiceCollection registrar, MessagingConfiguration messagingConfiguration)
    {
        registrar.AddSingleton<BusSender>();
        // Resolves through the BusSender registration, so both service types return the one
        // instance and share its circuit breaker.
        registrar.AddSingleton<IMessageSender>(resolver => resolver.GetRequiredService<BusSender>());
        registrar.AddMassTransit(ms =>
                                 {
                                     // On host shutdown, running consumers get at most ten seconds
                                     // to finish.
                                     ms.AddOptions<MassTransitHostOptions>()
                                       .Configure(options => { options.ConsumerStopTimeout = TimeSpan.FromSeconds(10); });
                                     ms.UsingRabbitMq((context, configurator) =>
                                                      {
                                                          // Raw JSON is added with isDefault false, so it
                                                          // handles only messages that carry the raw JSON
                                                          // content type and the default serializer stays in
                                                          // place; the flags carry headers between the message
                                                          // and the transport.
                                                          configurator.UseRawJsonDeserializer(RawSerializerOptions.AddTransportHeaders | RawSerializerOptions.CopyHeaders, isDefault: false);
                                                          configurator.UseRawJsonSerializer(RawSerializerOptions.AddTransportHeaders | RawSerializerOptions.CopyHeaders, isDefault: false);
                                                          configurator.PrefetchCount = messagingConfiguration.DefaultPrefetchCount;
                                                          configurator.ConfigureJsonSerializerOptions(
                                                              opts =>
                                                              {
                                                                  // Null converters leave the serializer options
                                                                  // unchanged; otherwise each converter is appended in
                                                                  // array order.
                                                                  if (messagingConfiguration.AdditionalConverters == null)
                                                                      return opts;
                                                                  foreach (var converter in messagingConfiguration.AdditionalConverters)
                                                                      opts.Converters.Add(converter);
                                                                  return opts;
                                                              });

                                                          configurator.Host(messagingConfiguration.Configurator.Settings);
                                                          configurator.UsePrometheusMetrics(serviceName: "messaging");
                                                          // Creates receive endpoints for the consumers
                                                          // registered with this MassTransit configuration.
                                                          configurator.ConfigureEndpoints(context);
                                                      });
                                     // The "live" tag lets liveness probes filter on this check.
                                     ms.ConfigureHealthCheckOptions(options =>
                                                                    {
                                                                        options.Name = "messaging";
                                                                        options.Tags.Add("messaging");
                                                                        options.Tags.Add("live");
                                                                    });
                                 });
        return registrar;
    }
}
