/*
 * Topic pipe that discards every pushed event and only invokes the supplied callback, so callers
 * can observe pushes without sending anything.
 */
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events;

namespace Kontur.Metrika.Api.Producer.Pipe.EventSending;

public class FakeTopicPipe : ITopicPipe
{
    private readonly Action onPush;

    public FakeTopicPipe(Action onPush)
    {
        this.onPush = onPush;
    }

    public void Push(Event @event)
        => onPush();
}
