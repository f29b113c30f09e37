/*
 * Declares a disposable sender that queues event batches per topic, and a sender that tries one
 * expirable buffer at a time and reports a BufferSendResult.
 */
using System.Collections.Generic;
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events;
using Kontur.Metrika.Api.Producer.Models;

namespace Kontur.Metrika.Api.Producer.Pipe.EventSending.QueuedSending;

internal interface IQueuedEventBuffersSender : IDisposable
{
    void PushToQueue(Topic topic, IReadOnlyCollection<Event> events);
}

internal interface IOnlyActualBufferEventSender
{
    TimeSpan ExpiredInPeriod { get; }

    Task<BufferSendResult> TrySendBufferAsync(ExpirableEventsBuffer buffer);
}
