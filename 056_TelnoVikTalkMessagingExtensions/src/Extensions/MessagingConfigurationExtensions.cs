/*
 * Builds a MessagingConfiguration from the MassTransit configuration section. It holds a RabbitMQ
 * host configurator for either one broker URI or a cluster of nodes, plus credentials, connection
 * timing, a prefetch count and JSON converters. AddMessaging consumes the result.
 */
using Microsoft.Extensions.Configuration;
using TelnoVik.Talk.Messaging.Extensions.Configuration;

namespace TelnoVik.Talk.Messaging.Extensions.Extensions;

public static class MessagingConfigurationExtensions
{
    public static MessagingConfiguration GetMessagingSettings(
        this IConfiguration configuration,
        int defaultPrefetchCount = 24,
        System.Text.Json.Serialization.JsonConverter[]? additionalConverters = null)
    {
        var config = configuration.GetSection("MassTransit");

        var busAddress = config.GetValue<string?>("BusAddress");
        MessagingConfiguration messagingConfiguration;
        // A non-blank BusAddress wins and must be an absolute URI, otherwise the Uri constructor
        // throws; VirtualHost and Addresses are then not read.
        if (!string.IsNullOrWhiteSpace(busAddress))
        {
            messagingConfiguration = new MessagingConfiguration
                                     {
                                         Configurator = new MassTransit.RabbitMqTransport.Configuration.RabbitMqHostConfigurator(new Uri(busAddress, UriKind.Absolute)),
                                     };
        }
        else
        {
            // Without BusAddress the host is null, so the broker is reached through cluster nodes,
            // using the virtual host from VirtualHost.
            messagingConfiguration = new MessagingConfiguration
                                     {
                                         Configurator = new MassTransit.RabbitMqTransport.Configuration.RabbitMqHostConfigurator((string?)null, virtualHost: config.GetValue<string?>("VirtualHost")),
                                     };
            messagingConfiguration.Configurator
                                  .UseCluster(cluster =>
                                              {
                                                  // Addresses is required in this branch; entries are
                                                  // trimmed and empty ones dropped, so "rmq1, rmq2,"
                                                  // yields the two nodes rmq1 and rmq2.
                                                  var addresses = config.GetValue<string>("Addresses")
                                                                        .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                                                  foreach (var address in addresses)
                                                      cluster.Node(address);
                                              });
        }

        // Credentials and timing apply in both branches; missing timing keys fall back to a 30s
        // heartbeat, a 10s continuation timeout and a 10s connection timeout.
        messagingConfiguration.Configurator.Username(config.GetValue<string>("Username"));
        messagingConfiguration.Configurator.Password(config.GetValue<string>("Password"));
        messagingConfiguration.Configurator.Heartbeat(config.GetValue("HeartbeatInterval", TimeSpan.FromSeconds(30)));
        messagingConfiguration.Configurator.ContinuationTimeout(config.GetValue("ContinuationTimeout", TimeSpan.FromSeconds(10)));
        messagingConfiguration.Configurator.RequestedConnectionTimeout(config.GetValue("RequestedConnectionTimeout", TimeSpan.FromSeconds(10)));

        // A DefaultPrefetchCount key overrides the parameter, which itself defaults to 24.
        messagingConfiguration.DefaultPrefetchCount = config.GetValue("DefaultPrefetchCount", defaultPrefetchCount);

        // Converters come only from the caller, never from configuration; null is passed through
        // and AddMessaging skips it.
        messagingConfiguration.AdditionalConverters = additionalConverters;

        return messagingConfiguration;
    }
}
