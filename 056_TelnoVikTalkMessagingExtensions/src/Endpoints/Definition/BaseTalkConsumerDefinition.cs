/*
 * Holds the default consumer setup shared by these definitions: unless SkipDefaultSettings is set,
 * faulted messages are discarded and each message is retried three times, three seconds apart.
 * DecorateConfigureConsumer lets a wrapping definition run this setup, including any subclass
 * override, from outside the type hierarchy.
 */
using System;
using MassTransit;

namespace TelnoVik.Talk.Messaging.Extensions.Endpoints.Definition
{
    public class BaseTalkConsumerDefinition<TConsumer> : ConsumerDefinition<TConsumer>
        where TConsumer : class, IConsumer
    {
        // Не нужно стандартное поведение маршрутов
        internal bool SkipDefaultSettings { get; set; }

        /// <summary>
        /// Public entry to the protected virtual ConfigureConsumer, so the most derived override
        /// runs, not only this class's version.
        /// </summary>
        public void DecorateConfigureConsumer(IReceiveEndpointConfigurator endpointConfigurator, IConsumerConfigurator<TConsumer> consumerConfigurator, IRegistrationContext context)
        {
            ConfigureConsumer(endpointConfigurator, consumerConfigurator, context);
        }

        protected override void ConfigureConsumer(IReceiveEndpointConfigurator endpointConfigurator, IConsumerConfigurator<TConsumer> consumerConfigurator, IRegistrationContext context)
        {
            if (SkipDefaultSettings)
                return;

            endpointConfigurator.DiscardFaultedMessages();
            endpointConfigurator.UseMessageRetry(r =>
                                                 {
                                                     r.Interval(3, TimeSpan.FromSeconds(3));
                                                 });
        }

        protected virtual Type GetConsumerType()
        {
            return typeof(TConsumer);
        }
    }
}
