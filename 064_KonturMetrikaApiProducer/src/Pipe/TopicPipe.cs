/*
 * Entry point for pushing events into one topic: it drops events when the pipe is switched off,
 * disposed or given null, stamps accepted events with the topic's context and the async client
 * marker, and adds them to the topic's periodical sender. Events the full buffer refuses are
 * counted rather than logged one by one, and the count is reported on the next successful add or
 * at disposal. Disposing the pipe disposes the sender, which flushes pending events.
 */
using System.Runtime.CompilerServices;
using System.Threading;
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events;
using Kontur.Metrika.Api.Producer.Models;
using Kontur.Metrika.Api.Producer.Monitoring;
using Kontur.Metrika.Api.Producer.Pipe.EventSending;
using Kontur.Metrika.Api.Producer.Utils;
using Vostok.Commons.Threading;
using Vostok.Logging.Abstractions;
using Vostok.Telemetry;

namespace Kontur.Metrika.Api.Producer.Pipe;

internal class TopicPipe : IDisposableTopicPipe
{
    private readonly Topic topic;
    private readonly Func<bool> isEnabled;
    private readonly ILog log;
    private readonly AtomicBoolean disposed;
    private readonly IPeriodicalEventsSender periodicalEventsSender;
    /// <summary>
    /// Events refused by the buffer since the last report; changed through Interlocked so
    /// concurrent pushes do not lose counts.
    /// </summary>
    private int lostEvents;

    internal TopicPipe(Topic topic, TopicSettings topicSettings, EventContext topicEventsContext, IPeriodicalEventsSenderFactory periodicalEventsSenderFactory, ILog log)
        : this(topic, topicSettings, topicEventsContext, periodicalEventsSenderFactory, () => true, log)
    {
    }

    internal TopicPipe(Topic topic, TopicSettings topicSettings, EventContext topicEventsContext, IPeriodicalEventsSenderFactory periodicalEventsSenderFactory, Func<bool> isEnabled, ILog log)
    {
        EventContext = topicEventsContext;
        this.topic = topic;
        this.isEnabled = isEnabled;
        this.log = log;

        Settings = topicSettings;
        disposed = new AtomicBoolean(false);
        periodicalEventsSender = periodicalEventsSenderFactory.CreateEventSender(topic, topicSettings.BufferCapacity, topicSettings.SendPeriod);
    }

    public TopicSettings Settings { get; }

    public EventContext EventContext { get; }

    public void Push(Event @event)
    {
        // The enabled check comes first, so a switched-off pipe drops events silently, even after
        // disposal.
        if (!isEnabled())
            return;
        if (disposed)
        {
            LogDisposeError();
            return;
        }

        if (@event == null)
        {
            LogNullEvent();
            return;
        }

        SetEventContext(@event);
        @event.ClientInfo = ClientInfo.AsyncClient;

        if (periodicalEventsSender.TryAddToBuffer(@event))
        {
            // Exchange reads and clears the counter in one step so each refused event is reported
            // once; e.g. three refused pushes followed by an accepted one log a single warning for
            // 3 events.
            var newLostEvents = Interlocked.Exchange(ref lostEvents, 0);
            if (newLostEvents > 0)
                LogLostEvents(newLostEvents);
        }
        else
            Interlocked.Increment(ref lostEvents);
    }

    public void Dispose()
    {
        if (!disposed.TrySetTrue())
            return;

        // Reports refusals not yet logged because no successful add followed them.
        var lostEventsCount = lostEvents;
        if (lostEventsCount > 0)
            LogLostEvents(lostEventsCount);

        periodicalEventsSender?.Dispose();
    }

    private void SetEventContext(Event @event)
    {
        // A pipe without an application context keeps whatever the event already carries, but
        // ClientInstanceId is always overwritten, even with null.
        if (EventContext.AppContext != null)
            @event.AppContext = EventContext.AppContext;
        @event.ClientInstanceId = EventContext.ClientInstanceId;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void LogNullEvent()
    {
        log.Warn($"Try send null event to topic \"{topic.Source}/{topic.Key}\"");
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void LogDisposeError()
    {
        log.Warn($"Can't push event to disposed pipe for topic \"{topic.Source}/{topic.Key}\"");
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    private void LogLostEvents(int lostEventsCount)
    {
        log.Warn($"Pipe buffer overflow for topic \"{topic.Source}/{topic.Key}\". {lostEventsCount} events were lost (queue size limit = {Settings.BufferCapacity})");
    }
}
