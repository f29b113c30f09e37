/*
 * Buffers presence status and room events in memory and sends them to the event bus in batches
 * from a one-second timer. Each tick swaps out the queue and keeps only the newest event per
 * domain, user, device and room. It then drops events whose domain has the
 * "EnableSendingPresenceEvents" experiment off and posts the rest in one state-update call. A
 * semaphore allows one flush at a time. DisposeAsync stops the timer, waits for a running flush,
 * sends what is left once and then marks the instance disposed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

using TelnoVik.Talk.Experiments.Models;
using TelnoVik.Talk.Experiments.Services;

using Talk.Platform.EventBus.Api.Client;
using Talk.Platform.EventBus.Api.Models;
using Talk.Platform.EventBus.Api.Models.Presence;

namespace TelnoVik.Talk.EventBus.Client
{
    public class QueuedPresenceEventSender : IAsyncDisposable, IQueuedPresenceEventSender
    {
        public QueuedPresenceEventSender(IEventBusApiClient eventBusApiClient, IExperimentService experimentService, ILogger<QueuedPresenceEventSender> logger)
        {
            _eventBusApiClient = eventBusApiClient;
            _experimentService = experimentService;
            _logger = logger;
            // The first tick comes one FlushInterval after construction and then repeats at that
            // period, so an event waits up to about a second before it is sent.
            _flushTimer = new Timer(OnFlushTimer, null, FlushInterval, FlushInterval);
        }

        public void EnqueueOnline(string domainId, string userId, string deviceId)
        {
            // Once the instance is disposed, events are dropped silently, because no later flush
            // would send them.
            if (_disposed)
                return;

            _queue.Enqueue(new PresenceStatusEvent(domainId, userId, PresenceEvent.Online, DeviceId: deviceId));
        }

        public void EnqueueOffline(string domainId, string userId, string deviceId)
        {
            if (_disposed)
                return;

            _queue.Enqueue(new PresenceStatusEvent(domainId, userId, PresenceEvent.Offline, DeviceId: deviceId));
        }

        public void EnqueueRoomEvent(string domainId, string userId, PresenceEvent eventType, string roomName)
        {
            if (_disposed)
                return;

            // Room events carry no device id, so during deduplication they are told apart by room
            // name instead.
            _queue.Enqueue(new PresenceStatusEvent(domainId, userId, eventType, RoomName: roomName));
        }

        /// <summary>
        /// The returned task is discarded; FlushAsync logs exceptions thrown inside its try block
        /// instead of letting them escape.
        /// </summary>
        private void OnFlushTimer(object? state)
        {
            // fire-and-forget
            _ = FlushAsync();
        }

        private async Task FlushAsync()
        {
            // Returns at once after disposal, which also turns a repeated DisposeAsync call into a
            // no-op at this point.
            if (_disposed)
                return;

            // skip tick, если предыдущий flush ещё выполняется
            if (!await _flushLock.WaitAsync(0))
                return;

            try
            {
                // Swapping in a fresh queue lets producers keep enqueuing into the next batch
                // while this one is processed, with no lock held on their side.
                var batch = Interlocked.Exchange(ref _queue, new ConcurrentQueue<PresenceStatusEvent>());
                // Grouping keeps queue order within each key, so Last() is the newest event.
                // EventType is not part of the key, so if user u1 goes Online and then Offline on
                // device d1 within one tick, only Offline is sent.
                if (batch.IsEmpty)
                    return;

                // дедупликация: последнее событие для каждой уникальной комбинации
                var deduplicated = batch
                                   .GroupBy(e => (e.DomainId, e.UserId, e.DeviceId, e.RoomName))
                                   .Select(g => g.Last())
                                   .ToList();

                // проверяем фича-флаг для каждого уникального домена
                // если флаг выключен, события из очереди дропаются
                var enabledDomains = new HashSet<string>();
                // The experiment is queried once per distinct domain, not once per event: a batch
                // with events for domains A, A and B makes two calls.
                foreach (var domainId in deduplicated.Select(e => e.DomainId).Distinct().ToArray())
                {
                    if (await _experimentService.IsExperimentEnabled("EnableSendingPresenceEvents",
                                                                     new ExperimentOptions
                                                                         {
                                                                             CustomProperty = domainId,
                                                                         }))
                    {
                        enabledDomains.Add(domainId);
                    }
                }

                // Events from disabled domains are not requeued, so they are lost rather than sent
                // later.
                var filtered = deduplicated.Where(e => enabledDomains.Contains(e.DomainId)).ToList();
                if (filtered.Count == 0)
                    return;

                var payloads = filtered
                               .Select(e => new StateUpdateRequest<PresenceStatusStateUpdatePayload>
                                   {
                                       EventType = EventType.PresenceStatus,
                                       DomainId = e.DomainId,
                                       UserId = e.UserId,
                                       Payload = new PresenceStatusStateUpdatePayload
                                           {
                                               Event = e.EventType,
                                               DeviceId = e.DeviceId,
                                               RoomName = e.RoomName,
                                           },
                                   })
                               .ToList();

                var response = await _eventBusApiClient.PostStateUpdate(payloads);
                // A failed response is only logged with the event count; the batch is not retried.
                if (!response.IsSuccessful)
                {
                    _logger.LogWarning("Не удалось отправить батч событий присутствия в EventBus: {statusCode} {statusMessage}, count={count}", response.StatusCode, response.StatusMessage, filtered.Count);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при отправке батча событий присутствия в EventBus");
            }
            finally
            {
                // Releasing in finally means a thrown experiment check or send never blocks later
                // ticks.
                _flushLock.Release();
            }
        }

        /// <summary>
        /// The order matters. Disposing the timer ends new ticks, and waiting on the lock lets an
        /// in-flight flush finish. Only then does the final flush drain the queue, while _disposed
        /// is still false.
        /// </summary>
        public async ValueTask DisposeAsync()
        {
            await _flushTimer.DisposeAsync();

            // Wait for a flush started by an earlier tick to finish before the final one.
            if (!_disposed)
            {
                await _flushLock.WaitAsync();
                _flushLock.Release();
            }

            // фоновый flush перед выходом
            await FlushAsync();

            // A second DisposeAsync call returns here, so the semaphore is disposed only once.
            if (_disposed)
                return;

            // The flag is set only after the final flush, because FlushAsync would otherwise
            // return without sending; from here on, enqueued events are ignored.
            _disposed = true;
            _flushLock.Dispose();
        }

        private record PresenceStatusEvent(string DomainId, string UserId, PresenceEvent EventType, string? DeviceId = null, string? RoomName = null);

        /// <summary>
        /// Used as both the timer's first delay and its period.
        /// </summary>
        private static readonly TimeSpan     FlushInterval = TimeSpan.FromSeconds(1);
        private readonly        IEventBusApiClient _eventBusApiClient;
        private readonly        IExperimentService _experimentService;
        private readonly        ILogger<QueuedPresenceEventSender> _logger;
        private readonly        Timer              _flushTimer;

        /// <summary>
        /// Not readonly, because each flush replaces it through Interlocked.Exchange.
        /// </summary>
        private          ConcurrentQueue<PresenceStatusEvent> _queue     = new();
        /// <summary>
        /// A single permit, so at most one flush runs at a time.
        /// </summary>
        private readonly SemaphoreSlim                        _flushLock = new(1, 1);
        /// <summary>
        /// Volatile so that enqueuing threads and timer ticks see the flag set by DisposeAsync.
        /// </summary>
        private volatile bool                                 _disposed;
    }
}
