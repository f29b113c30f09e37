/*
 * Declares a disposable per-topic event sender with a buffer, and a factory that sets its capacity
 * and send period.
 */
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events;
using Kontur.Metrika.Api.Producer.Models;

namespace Kontur.Metrika.Api.Producer.Pipe.EventSending;

internal interface IPeriodicalEventsSender : IDisposable
{
    bool TryAddToBuffer(Event @event);
}

internal interface IPeriodicalEventsSenderFactory
{
    IPeriodicalEventsSender CreateEventSender(Topic topic, int bufferCapacity, TimeSpan sendPeriod);
}
