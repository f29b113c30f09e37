/*
 * One drained batch of events waiting in the send queue, with its topic and the tick timestamp
 * taken when it was queued.
 */
using System.Collections.Generic;
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events;
using Kontur.Metrika.Api.Producer.Models;

namespace Kontur.Metrika.Api.Producer.Pipe.EventSending.QueuedSending;

internal class ExpirableEventsBuffer
{
    public IReadOnlyCollection<Event> Buffer { get; set; }
    public Topic Topic { get; set; }
    public int CreatedAtTicsTimestamp { get; set; }

    public void SetSendTime(DateTime sentTime)
    {
        foreach (var @event in Buffer)
        {
            @event.Time.SendFromClientTime = sentTime;
        }
    }

    /// <summary>
    /// The subtraction is unchecked so a wrapped counter still gives the elapsed count, read as
    /// milliseconds; e.g. created at 1000 and checked at 301000 gives 300000 ms, exactly five
    /// minutes, which is not expired because the test is strictly greater.
    /// </summary>
    public bool IsExpiredAt(int ticksTimestamp, TimeSpan lifetimePeriod) =>
        TimeSpan.FromMilliseconds(unchecked(ticksTimestamp - CreatedAtTicsTimestamp)) > lifetimePeriod;
}
