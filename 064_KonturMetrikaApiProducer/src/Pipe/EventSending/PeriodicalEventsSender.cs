/*
 * Collects events for one topic in a bounded buffer and, on a timer the constructor starts, drains
 * the buffer and hands the batch to a queued sender. Adding never waits on sending: TryAddToBuffer
 * only reports whether the buffer took the event. Disposal stops the timer, flushes what is left,
 * then disposes the queued sender.
 */
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events;
using Kontur.Metrika.Api.Producer.Models;
using Kontur.Metrika.Api.Producer.Monitoring;
using Kontur.Metrika.Api.Producer.Pipe.EventSending.QueuedSending;
using Kontur.Metrika.Api.Producer.Utils;
using Vostok.Commons.Threading;
using Vostok.Commons.Time;
using Vostok.Logging.Abstractions;

namespace Kontur.Metrika.Api.Producer.Pipe.EventSending;

internal class PeriodicalEventsSender : IPeriodicalEventsSender
{
    private readonly Topic topic;
    private readonly BoundedBuffer<Event> eventsBuffer;
    private readonly IQueuedEventBuffersSender buffersSender;
    private readonly PeriodicalAction sendAction;
    private readonly ILog log;
    private readonly AtomicBoolean isDisposed;

    public PeriodicalEventsSender(Topic topic, int bufferCapacity, TimeSpan sendPeriod, IQueuedEventBuffersSender buffersSender, ILog log)
    {
        this.topic = topic;
        this.buffersSender = buffersSender;
        this.log = log;
        eventsBuffer = new BoundedBuffer<Event>(bufferCapacity);
        isDisposed = new AtomicBoolean(false);
        // Exceptions from a push are logged and do not end the periodic action; the period
        // delegate returns the same captured sendPeriod on every call.
        sendAction = new PeriodicalAction(PushToQueue, e => log.Error(e, "Can't push events buffer to send queue"), () => sendPeriod);
        sendAction.Start();
    }

    public bool TryAddToBuffer(Event @event)
        => eventsBuffer.TryAdd(@event);

    public void Dispose()
    {
        if (!isDisposed.TrySetTrue())
            return;

        log.Info("Disposing PeriodicalEventsSender");

        // Stopping the timer first keeps the final drain below from racing a timer run, and
        // pushing before disposing buffersSender lets that last batch join the queue it flushes on
        // disposal.
        sendAction.Stop();
        PushToQueue();
        buffersSender.Dispose();
    }

    private void PushToQueue()
    {
        var content = eventsBuffer.Drain();

        // Empty drains are skipped, so no empty batches reach the send queue.
        if (content.Length == 0)
            return;

        buffersSender.PushToQueue(topic, content);
    }
}
