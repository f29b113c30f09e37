/*
 * Same as the frequent definition except that the stream segment size comes from
 * RareExchangeSegmentSizeInBytes: base retry and discard setup first, then stream queue arguments
 * on RabbitMQ endpoints only.
 */
using MassTransit;
using Microsoft.Extensions.Options;

namespace TelnoVik.Talk.Messaging.Extensions.Endpoints.Definition
{
    public class RareBroadcastingConsumerDefinition<TConsumer>
        : BroadcastingConsumerDefinition<TConsumer>
        where TConsumer : class, IConsumer
    {
        private readonly DefaultBroadcastingEndpointOptions _options;

        public RareBroadcastingConsumerDefinition(IOptions<DefaultBroadcastingEndpointOptions> options) : base(options)
        {
            _options = options.Value;
        }

        protected override void ConfigureConsumer(IReceiveEndpointConfigurator endpointConfigurator, IConsumerConfigurator<TConsumer> consumerConfigurator, IRegistrationContext context)
        {
            // Runs the retry and discard setup unless SkipDefaultSettings is set; the stream
            // arguments below apply either way.
            base.ConfigureConsumer(endpointConfigurator, consumerConfigurator, context);

            if (endpointConfigurator is not IRabbitMqReceiveEndpointConfigurator rmq)
                return;

            ConfigureQueueEndpoint(rmq, _options.GeneralStreamRetention, _options.RareExchangeSegmentSizeInBytes);
        }
    }
}
