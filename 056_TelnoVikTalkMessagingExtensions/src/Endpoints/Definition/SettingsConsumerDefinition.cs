/*
 * Wraps another consumer definition and applies endpoint settings from
 * TalkConsumerSettingsAttribute on the consumer class. The constructor sets SkipDefaultSettings on
 * the wrapped definition. ConfigureConsumer then applies the attribute's discard and retry options
 * before handing off to the wrapped definition's DecorateConfigureConsumer.
 */
using System;
using System.Linq;

using MassTransit;

using TelnoVik.Talk.Messaging.Extensions.Attribute;

namespace TelnoVik.Talk.Messaging.Extensions.Endpoints.Definition;

public class SettingsConsumerDefinition<TConsumerDefinition, TConsumer> : BaseTalkConsumerDefinition<TConsumer>
    where TConsumerDefinition : BaseTalkConsumerDefinition<TConsumer>
    where TConsumer : class, IConsumer
{
    private readonly TConsumerDefinition _definition;

    public SettingsConsumerDefinition(TConsumerDefinition definition)
    {
        _definition = definition;
        _definition.SkipDefaultSettings = true;
    }

    protected override void ConfigureConsumer(IReceiveEndpointConfigurator endpointConfigurator, IConsumerConfigurator<TConsumer> consumerConfigurator, IRegistrationContext context)
    {
        ConfigureEndpoint(endpointConfigurator);
        _definition.DecorateConfigureConsumer(endpointConfigurator, consumerConfigurator, context);
    }

    private void ConfigureEndpoint(IReceiveEndpointConfigurator endpointConfigurator)
    {
        // The attribute is looked up on GetConsumerType() rather than on TConsumer, and inherited
        // attributes are ignored; if it is missing, an exception is thrown.
        var attribute = GetConsumerType().GetCustomAttributes(typeof(TalkConsumerSettingsAttribute), false).FirstOrDefault() as TalkConsumerSettingsAttribute;
        if (attribute == null)
            throw new Exception("Не найден атрибут TalkConsumerSettingsAttribute");

        if (attribute.DiscardFaultedMessages)
            endpointConfigurator.DiscardFaultedMessages();
        if (attribute.DiscardSkippedMessages)
            endpointConfigurator.DiscardSkippedMessages();

        // A RetryCount of zero or less adds no retry policy.
        if (attribute.RetryCount > 0)
            endpointConfigurator.UseMessageRetry(r => r.Interval(attribute.RetryCount, attribute.RetryInterval));
    }

    protected override Type GetConsumerType()
    {
        // For a generic consumer such as Wrapper<Inner>, the first type argument is used, so the
        // attribute is read from Inner.
        if (typeof(TConsumer).GetGenericArguments().Length == 0)
            return typeof(TConsumer);

        return typeof(TConsumer).GetGenericArguments()[0];
    }
}
