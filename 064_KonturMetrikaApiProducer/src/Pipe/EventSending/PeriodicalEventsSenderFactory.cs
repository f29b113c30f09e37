/*
 * Builds the sending chain for one topic: an OnlyActualBufferEventSender over the shared events
 * channel and clock, inside a QueuedEventBuffersSender, inside a PeriodicalEventsSender with the
 * topic's capacity and period.
 */
using Kontur.Metrika.Api.Producer.ApiClient;
using Kontur.Metrika.Api.Producer.Models;
using Kontur.Metrika.Api.Producer.Pipe.EventSending.QueuedSending;
using Kontur.Metrika.Api.Producer.Utils;
using Vostok.Logging.Abstractions;

namespace Kontur.Metrika.Api.Producer.Pipe.EventSending;

internal class PeriodicalEventsSenderFactory : IPeriodicalEventsSenderFactory
{
    private readonly IEventsChannel eventsChannel;
    private readonly IClock clock;
    private readonly ILog log;

    public PeriodicalEventsSenderFactory(IEventsChannel eventsChannel, IClock clock, ILog log)
    {
        this.eventsChannel = eventsChannel;
        this.clock = clock;
        this.log = log;
    }

    public IPeriodicalEventsSender CreateEventSender(Topic topic, int bufferCapacity, TimeSpan sendPeriod)
    {
        // Each call creates its own chain, including a new background send thread; a buffer older
        // than five minutes when a send attempt starts is dropped.
        var bufferSender = new OnlyActualBufferEventSender(TimeSpan.FromMinutes(5), eventsChannel, clock);
        return new PeriodicalEventsSender(topic, bufferCapacity, sendPeriod, new QueuedEventBuffersSender(bufferSender, clock, log), log);
    }
}
