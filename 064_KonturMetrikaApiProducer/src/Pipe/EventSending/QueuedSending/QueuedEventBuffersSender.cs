/*
 * Sends queued event buffers one at a time, in queue order, on a dedicated background thread.
 * PushToQueue enqueues a buffer with its creation tick and signals a manual reset event; the
 * thread waits on that event, tries the buffer at the head, and removes it once it is sent,
 * expired or rejected as invalid, while a send failure leaves it in place to retry after a pause.
 * Dispose wakes the thread and waits for it to drain what it can.
 */
using System.Collections.Generic;
using System.Threading;
using Kontur.Metrika.Api.Producer.ApiClient.Dto.Events;
using Kontur.Metrika.Api.Producer.Models;
using Kontur.Metrika.Api.Producer.Monitoring;
using Kontur.Metrika.Api.Producer.Utils;
using Vostok.Commons.Threading;
using Vostok.Commons.Time;
using Vostok.Logging.Abstractions;

namespace Kontur.Metrika.Api.Producer.Pipe.EventSending.QueuedSending;

internal class QueuedEventBuffersSender : IQueuedEventBuffersSender
{
    /// <summary>
    /// Capacity given to the fixed-size queue of buffers waiting to be sent.
    /// </summary>
    private const int QueueSize = 10;

    private readonly TimeSpan retryPeriodOnSendFailure;
    private readonly AtomicBoolean isDisposed;
    private readonly Thread sendTask;
    private readonly FixedSizeConcurrentQueue<ExpirableEventsBuffer> sendConcurrentQueue;
    private readonly ManualResetEvent needSendEvent;

    private readonly IClock clock;
    private readonly ILog log;
    private readonly IOnlyActualBufferEventSender onlyActualBufferEventSender;

    public QueuedEventBuffersSender(IOnlyActualBufferEventSender onlyActualBufferEventSender, IClock clock, ILog log, int retryPeriodOnFailureInSeconds = 30)
    {
        this.onlyActualBufferEventSender = onlyActualBufferEventSender;
        this.clock = clock;
        retryPeriodOnSendFailure = retryPeriodOnFailureInSeconds.Seconds();
        this.log = log.ForContext<QueuedEventBuffersSender>();
        isDisposed = new AtomicBoolean(false);
        needSendEvent = new ManualResetEvent(false);
        sendConcurrentQueue = new FixedSizeConcurrentQueue<ExpirableEventsBuffer>(QueueSize);
        
        // Suppressing flow keeps the send thread from capturing the constructing caller's
        // execution context, such as its async-local values.
        using (ExecutionContext.SuppressFlow())
        {
            // A background thread does not keep the process alive if Dispose is never called.
            sendTask = new Thread(SendRoutine) { IsBackground = true };
            sendTask.Start();
        }
    }

    public void PushToQueue(Topic topic, IReadOnlyCollection<Event> events)
    {
        sendConcurrentQueue.Enqueue(new ExpirableEventsBuffer
        {
            Buffer = events,
            CreatedAtTicsTimestamp = clock.TicksFromSystemStart(),
            Topic = topic
        });
        
        // Setting under the lock the send routine holds while checking emptiness and resetting
        // prevents a lost wake-up: otherwise the routine could see an empty queue, this buffer
        // could be added and signalled, and the routine's Reset would leave it unsent until the
        // next push.
        lock (needSendEvent)
        {
            needSendEvent.Set();
        }
    }
    
    public void Dispose()
    {
        if (!isDisposed.TrySetTrue())
            return;

        log.Info("Disposing QueuedEventBuffersSender");

        // Set wakes the thread even with an empty queue so it can see isDisposed and exit; Join
        // blocks until it finishes, including any send in progress.
        needSendEvent.Set();
        sendTask.Join();
        
        needSendEvent?.Dispose();
    }
    
    private void SendRoutine()
    {
        // Runs until disposal; after that it continues only while the last attempt did not fail
        // and buffers remain, so disposal flushes the queue but stops at the first send failure.
        var sendFailed = false;
        do
        {
            needSendEvent.WaitOne();
            if (sendConcurrentQueue.TryPeek(out var buffer))
            {
                // Peeking keeps the buffer at the head until ProcessSendResult decides its fate;
                // blocking on Result is confined to this dedicated thread.
                var sendResult = onlyActualBufferEventSender.TrySendBufferAsync(buffer).Result;
                sendFailed = sendResult.SendStatus == BufferSendResult.BufferSendStatus.SendFailure;
                ProcessSendResult(buffer, sendResult);
            }

            lock (needSendEvent)
            {
                if (sendConcurrentQueue.IsEmpty)
                    needSendEvent.Reset();
            }
        } while (!isDisposed || (!sendFailed && !sendConcurrentQueue.IsEmpty));
    }

    private void ProcessSendResult(ExpirableEventsBuffer eventsBuffer, BufferSendResult sendResult)
    {
        switch (sendResult.SendStatus)
        {
            case BufferSendResult.BufferSendStatus.Sent:
                sendConcurrentQueue.TryDequeue(out _);
                log.Info($"Events buffer of size {eventsBuffer.Buffer.Count} successfully sent");
                break;
            case BufferSendResult.BufferSendStatus.BufferExpired:
                sendConcurrentQueue.TryDequeue(out _);
                log.Warn($"Can't send buffer in {onlyActualBufferEventSender.ExpiredInPeriod}. " +
                         $"Events buffer of {eventsBuffer.Buffer.Count} lost");
                break;
            case BufferSendResult.BufferSendStatus.SendFailure:
                log.Error($"Can't send buffer with error {sendResult.ErrorMessage}");
                // During disposal no pause is taken, so the loop condition can end the routine at
                // once.
                if (!isDisposed)
                {
                    log.Error($"Sending buffer will be retried in {retryPeriodOnSendFailure}");
                    Thread.Sleep(retryPeriodOnSendFailure);    
                }
                break;
            case BufferSendResult.BufferSendStatus.InvalidCommunication:
                sendConcurrentQueue.TryDequeue(out _);
                log.Error($"Client-server communication protocol failed with error: {sendResult.ErrorMessage}. " +
                          $"Events buffer of {eventsBuffer.Buffer.Count} lost"
                );
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }
}
