/*
 * Sends one queued buffer through the events channel unless it has outlived ExpiredInPeriod, and
 * maps the API result to a BufferSendResult.
 */
using Kontur.Metrika.Api.Producer.ApiClient;
using Kontur.Metrika.Api.Producer.Utils;

namespace Kontur.Metrika.Api.Producer.Pipe.EventSending.QueuedSending;

internal class OnlyActualBufferEventSender : IOnlyActualBufferEventSender
{
    private readonly IEventsChannel eventsChannel;
    private readonly IClock clock;

    public OnlyActualBufferEventSender(TimeSpan expiredInPeriod, IEventsChannel eventsChannel, IClock clock)
    {
        ExpiredInPeriod = expiredInPeriod;
        this.eventsChannel = eventsChannel;
        this.clock = clock;
    }

    public TimeSpan ExpiredInPeriod { get; }

    public async Task<BufferSendResult> TrySendBufferAsync(ExpirableEventsBuffer buffer)
    {
        // Age is checked before every attempt, so a buffer the queue keeps retrying after failures
        // is eventually given up as expired.
        var ticksFromNow = clock.TicksFromSystemStart();
        if (buffer.IsExpiredAt(ticksFromNow, ExpiredInPeriod))
            return BufferSendResult.ExpiredBuffer;
        
        // Every event is stamped with the current time on each attempt, so a retried buffer
        // carries the time of its latest attempt.
        buffer.SetSendTime(clock.Now());
        var result = await eventsChannel.SendEventsAsync(buffer.Topic.Source, buffer.Topic.Key, buffer.Buffer).ConfigureAwait(false);
        
        return BufferSendResult.FromApiResult(result);
    }
}
