/*
 * The public pipe takes events one at a time; internal pipes are disposable and are built per
 * topic from settings, context and an enabled check.
 */
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events;
using Kontur.Metrika.Api.Producer.Models;

namespace Kontur.Metrika.Api.Producer.Pipe;

public interface ITopicPipe
{
    void Push(Event @event);
}

internal interface IDisposableTopicPipe : ITopicPipe, IDisposable
{
}

internal interface ITopicPipeFactory
{
    IDisposableTopicPipe CreateTopicPipe(Topic topic, TopicSettings settings, EventContext eventContext, Func<bool> isEnabled);
}
