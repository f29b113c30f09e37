/*
 * Configures a frequent broadcasting consumer: after the base retry and discard setup, a RabbitMQ
 * endpoint becomes a stream queue with the general retention and the frequency segment size.
 */
using MassTransit;
using Microsoft.Extensions.Options;

namespace TelnoVik.Talk.Messaging.Extensions.Endpoints.Definition
{
    public class FrequentBroadcastingConsumerDefinition<TConsumer>
        : BroadcastingConsumerDefinition<TConsumer>
        where TConsumer : class, IConsumer
    {
        private readonly DefaultBroadcastingEndpointOptions _options;

        public FrequentBroadcastingConsumerDefinition(IOptions<DefaultBroadcastingEndpointOptions> options) : base(options)
        {
            _options = options.Value;
        }

        protected override void ConfigureConsumer(IReceiveEndpointConfigurator endpointConfigurator, IConsumerConfigurator<TConsumer> consumerConfigurator, IRegistrationContext context)
        {
            // SkipDefaultSettings only suppresses this base step; the stream arguments below are
            // still applied.
            base.ConfigureConsumer(endpointConfigurator, consumerConfigurator, context);

            // Non-RabbitMQ transports keep only the base setup.
            if (endpointConfigurator is not IRabbitMqReceiveEndpointConfigurator rmq)
                return;

            ConfigureQueueEndpoint(rmq, _options.GeneralStreamRetention, _options.FrequencyExchangeSegmentSizeInBytes);
        }
    }
}
