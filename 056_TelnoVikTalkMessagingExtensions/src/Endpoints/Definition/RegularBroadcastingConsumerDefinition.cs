/*
 * Broadcasting consumer definition that runs the base configuration first and then gives RabbitMQ
 * receive endpoints the general stream retention and regular exchange segment size from
 * DefaultBroadcastingEndpointOptions.
 */
using MassTransit;

using Microsoft.Extensions.Options;

namespace TelnoVik.Talk.Messaging.Extensions.Endpoints.Definition;

public class RegularBroadcastingConsumerDefinition<TConsumer> : BroadcastingConsumerDefinition<TConsumer> where TConsumer : class, IConsumer
{
    private readonly DefaultBroadcastingEndpointOptions _options;

    public RegularBroadcastingConsumerDefinition(IOptions<DefaultBroadcastingEndpointOptions> options)
        : base(options)
    {
        _options = options.Value;
    }

    protected override void ConfigureConsumer(IReceiveEndpointConfigurator endpointConfigurator, IConsumerConfigurator<TConsumer> consumerConfigurator, IRegistrationContext context)
    {
        base.ConfigureConsumer(endpointConfigurator, consumerConfigurator, context);
        // Other transports keep only the base configuration, because the retention and segment
        // size settings apply to RabbitMQ endpoints only.
        if (endpointConfigurator is not IRabbitMqReceiveEndpointConfigurator rabbitConfigurator)
            return;

        ConfigureQueueEndpoint(rabbitConfigurator, _options.GeneralStreamRetention, _options.RegularExchangeSegmentSizeInBytes);
    }
}
