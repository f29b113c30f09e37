// Stand-in for Backyard.Messaging (Backyard messaging abstractions, not served by any registry): the sender
// through which the parts publish events. Its implementation over MassTransit on RabbitMQ is part 056's BusSender.
namespace Backyard.Messaging;

public interface IMessageSender
{
    Task SendCommandAsync<TCommand>(TCommand command, string serviceName, CancellationToken token = default)
        where TCommand : class, new();

    Task PublishEventAsync<TEvent>(TEvent evt, CancellationToken token = default)
        where TEvent : class, new();
}
