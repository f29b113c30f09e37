/*
 * Creates topic pipes that share one sender factory and log; each pipe gets its own periodical
 * sender from that factory, and the caller's enabled switch is checked on every push.
 */
using Kontur.Metrika.Api.Producer.Models;
using Kontur.Metrika.Api.Producer.Pipe.EventSending;
using Vostok.Logging.Abstractions;

namespace Kontur.Metrika.Api.Producer.Pipe;

internal class TopicPipeFactory : ITopicPipeFactory
{
    private readonly IPeriodicalEventsSenderFactory periodicalEventsSenderFactory;
    private readonly ILog log;

    public TopicPipeFactory(
        IPeriodicalEventsSenderFactory periodicalEventsSenderFactory,
        ILog log)
    {
        this.periodicalEventsSenderFactory = periodicalEventsSenderFactory;
        this.log = log;
    }

    public IDisposableTopicPipe CreateTopicPipe(Topic topic,
        TopicSettings settings,
        EventContext eventContext,
        Func<bool> isEnabled)
        => new TopicPipe(topic, settings, eventContext, periodicalEventsSenderFactory, isEnabled, log);
}
