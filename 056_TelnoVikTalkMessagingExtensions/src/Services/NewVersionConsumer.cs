/*
 * Passes each message straight to the wrapped consumer, so one implementation can be registered
 * again under this separate generic type.
 */
using MassTransit;

namespace TelnoVik.Talk.Messaging.Extensions.Services;

public class NewVersionConsumer<TBaseConsumer, TMessage>(TBaseConsumer baseConsumer) : IConsumer<TMessage>
    where TBaseConsumer : IConsumer<TMessage>
    where TMessage : class
{
    public Task Consume(ConsumeContext<TMessage> context) => baseConsumer.Consume(context);
}
