/*
 * Mutable settings bag for messaging setup: the required RabbitMQ host configurator, a default
 * prefetch count and extra System.Text.Json converters.
 */
using System.Text.Json.Serialization;

using MassTransit.RabbitMqTransport.Configuration;

using TelnoVik.Talk.Common.CodeAnalyzers.Abstractions;

namespace TelnoVik.Talk.Messaging.Extensions.Configuration;

[AllowMutable]
public class MessagingConfiguration
{
    public required RabbitMqHostConfigurator Configurator { get; set; }
    public int DefaultPrefetchCount { get; set; }
    public JsonConverter[] AdditionalConverters { get; set; }
}
