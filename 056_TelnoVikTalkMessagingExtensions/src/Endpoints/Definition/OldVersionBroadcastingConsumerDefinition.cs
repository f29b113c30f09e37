/*
 * Counterpart of the new-version wrapper definition for the old-version endpoint: configuration is
 * delegated to the inner definition and only the endpoint name differs. The name is set in the
 * constructor from TalkConsumerVersionAttribute on the real consumer type, the first generic
 * argument of TConsumer; a missing attribute throws.
 */
using System;
using System.Linq;
using MassTransit;
using Microsoft.Extensions.Options;
using TelnoVik.Talk.Messaging.Extensions.Attribute;
using TelnoVik.Talk.Messaging.Extensions.Extensions;

namespace TelnoVik.Talk.Messaging.Extensions.Endpoints.Definition
{
    public class OldVersionBroadcastingConsumerDefinition<TConsumerDefinition, TConsumer>
        : BroadcastingConsumerDefinition<TConsumer>
        where TConsumerDefinition : BaseTalkConsumerDefinition<TConsumer>
        where TConsumer : class, IConsumer
    {
        private readonly TConsumerDefinition _definition;

        public OldVersionBroadcastingConsumerDefinition(IOptions<DefaultBroadcastingEndpointOptions> options, TConsumerDefinition definition) : base(options)
        {
            _definition = definition;
            EndpointName = GetEndpointName(MassTransitExtensions.EndpointNameFormatter);
        }

        protected override void ConfigureConsumer(IReceiveEndpointConfigurator endpointConfigurator, IConsumerConfigurator<TConsumer> consumerConfigurator, IRegistrationContext context)
        {
            _definition.DecorateConfigureConsumer(endpointConfigurator, consumerConfigurator, context);
        }

        private string GetEndpointName(IEndpointNameFormatter formatter)
        {
            var consumerType = GetConsumerType();
            var attribute = consumerType.GetCustomAttributes(typeof(TalkConsumerVersionAttribute), false).FirstOrDefault() as TalkConsumerVersionAttribute;
            if (attribute != null)
            {
                // An explicit OldEndpointName wins and is used verbatim, bypassing the formatter
                // and the version suffix.
                if (attribute.OldEndpointName != null)
                {
                    return attribute.OldEndpointName;
                }

                // Otherwise the formatter output plus OldVersion is used, e.g. "abc" and "v1" give
                // "abc_v1"; a null result throws.
                var message = typeof(IEndpointNameFormatter).GetMethod("Consumer")?.MakeGenericMethod(consumerType).Invoke(formatter, []);
                if (message == null)
                    throw new Exception("Consumer method not found");
                return message + "_" + attribute.OldVersion;
            }

            throw new Exception("Не найден атрибут TalkConsumerVersionAttribute");
        }

        protected override Type GetConsumerType()
        {
            // Throws if TConsumer is not generic; the registration code closes it as
            // OldVersionConsumer<consumer, message>, so this yields the consumer.
            return typeof(TConsumer).GetGenericArguments()[0];
        }
    }
}
