/*
 * Wraps an inner consumer definition for a new-version consumer wrapper type: receive-endpoint
 * configuration is handed entirely to the inner definition, while this class only fixes the
 * endpoint name. The name is computed once in the constructor from the real consumer type, which
 * is the first generic argument of TConsumer and must carry TalkConsumerVersionAttribute.
 */
using System;
using System.Linq;
using MassTransit;
using Microsoft.Extensions.Options;
using TelnoVik.Talk.Messaging.Extensions.Attribute;
using TelnoVik.Talk.Messaging.Extensions.Extensions;

namespace TelnoVik.Talk.Messaging.Extensions.Endpoints.Definition
{
    public class NewVersionBroadcastingConsumerDefinition<TConsumerDefinition, TConsumer>
        : BroadcastingConsumerDefinition<TConsumer>
        where TConsumerDefinition : BaseTalkConsumerDefinition<TConsumer>
        where TConsumer : class, IConsumer
    {
        private readonly TConsumerDefinition _definition;

        public NewVersionBroadcastingConsumerDefinition(IOptions<DefaultBroadcastingEndpointOptions> options, TConsumerDefinition definition) : base(options)
        {
            _definition = definition;
            // GetEndpointName calls the overridden GetConsumerType, so the attribute and formatter
            // see the wrapped consumer, not the wrapper.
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
                // Consumer<T> is generic, so it is closed over the runtime type by reflection; a
                // formatted name "abc" with NewVersion "v2" yields "abc_v2".
                var message = typeof(IEndpointNameFormatter).GetMethod("Consumer")?.MakeGenericMethod(consumerType).Invoke(formatter, []);
                if (message == null)
                    throw new Exception("Consumer method not found");
                return message + "_" + attribute.NewVersion;
            }

            throw new Exception("Не найден атрибут TalkConsumerVersionAttribute");
        }

        protected override Type GetConsumerType()
        {
            return typeof(TConsumer).GetGenericArguments()[0];
        }
    }
}
