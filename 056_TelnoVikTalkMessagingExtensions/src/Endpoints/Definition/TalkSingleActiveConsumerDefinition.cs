/*
 * Builds on TalkConsumerDefinition and, for RabbitMQ endpoints only, also enables single active
 * consumer on the quorum queue.
 */
using MassTransit;

namespace TelnoVik.Talk.Messaging.Extensions.Endpoints.Definition;

public class TalkSingleActiveConsumerDefinition<TConsumer> : TalkConsumerDefinition<TConsumer> where TConsumer : class, IConsumer
{
    protected override void ConfigureConsumer(IReceiveEndpointConfigurator endpointConfigurator, IConsumerConfigurator<TConsumer> consumerConfigurator, IRegistrationContext context)
    {
        base.ConfigureConsumer(endpointConfigurator, consumerConfigurator, context);

        // On other transports this returns after the base configuration only.
        if (endpointConfigurator is not IRabbitMqReceiveEndpointConfigurator rabbitConfigurator)
            return;

        rabbitConfigurator.SetQuorumQueue();
        // RabbitMQ then delivers the queue's messages to only one attached consumer at a time, and
        // the others wait as standbys.
        rabbitConfigurator.SingleActiveConsumer = true;
    }
}
