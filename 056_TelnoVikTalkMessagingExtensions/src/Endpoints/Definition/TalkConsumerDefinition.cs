/*
 * Default Talk consumer definition: after the base configuration, RabbitMQ receive endpoints are
 * switched to quorum queues, and endpoints on other transports keep the base setup unchanged.
 */
using MassTransit;

namespace TelnoVik.Talk.Messaging.Extensions.Endpoints.Definition;

public class TalkConsumerDefinition<TConsumer> : BaseTalkConsumerDefinition<TConsumer> where TConsumer : class, IConsumer
{
    protected override void ConfigureConsumer(IReceiveEndpointConfigurator endpointConfigurator, IConsumerConfigurator<TConsumer> consumerConfigurator, IRegistrationContext context)
    {
        base.ConfigureConsumer(endpointConfigurator, consumerConfigurator, context);
        if (endpointConfigurator is not IRabbitMqReceiveEndpointConfigurator rabbitConfigurator)
            return;

        rabbitConfigurator.SetQuorumQueue();
    }
}
