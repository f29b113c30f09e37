/*
 * Base for broadcasting consumer definitions that turns a RabbitMQ receive queue into a stream
 * queue; subclasses call ConfigureQueueEndpoint from their ConfigureConsumer with a retention and
 * an optional segment size.
 */
using MassTransit;
using Microsoft.Extensions.Options;

namespace TelnoVik.Talk.Messaging.Extensions.Endpoints.Definition
{
    public abstract class BroadcastingConsumerDefinition<TConsumer> : BaseTalkConsumerDefinition<TConsumer>
        where TConsumer : class, IConsumer
    {
        private readonly DefaultBroadcastingEndpointOptions _options;

        protected BroadcastingConsumerDefinition(IOptions<DefaultBroadcastingEndpointOptions> options)
        {
            _options = options.Value;
        }

        /// <summary>
        /// Retention goes to x-max-age as given; a null segment size leaves the
        /// x-stream-max-segment-size-bytes argument unset.
        /// </summary>
        protected void ConfigureQueueEndpoint(IRabbitMqReceiveEndpointConfigurator rmq, string retention, int? segmentSize = default)
        {
            rmq.SetQueueArgument("x-queue-type", "stream");
            rmq.SetQueueArgument("x-max-age", retention);
            if (segmentSize.HasValue)
                rmq.SetQueueArgument("x-stream-max-segment-size-bytes", segmentSize.Value);
        }
    }
}
