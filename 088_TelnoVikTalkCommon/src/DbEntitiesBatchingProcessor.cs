/*
 * Collects entities by string key and hands them to a caller-supplied async function in batches,
 * once per UpdatePeriod, on a long-running background loop started by the constructor. Callers add
 * or replace entries while the loop periodically processes a snapshot. When auto-clear is on, each
 * cycle swaps in a fresh dictionary, so each entry is processed once. Otherwise the same entries
 * are reprocessed every period. Dispose flushes the pending entries synchronously, then stops the
 * loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

using Microsoft.Extensions.Logging;

namespace TelnoVik.Talk.Common
{
    public class DbEntitiesBatchingProcessor<TEntity> : IDisposable
    {
        private readonly Func<ICollection<TEntity>, Task> _processFunction;
        private readonly bool _autoClearAfterProcess;
        private readonly ILogger _logger;
        private readonly CancellationTokenSource _tokenSource = new CancellationTokenSource();
        public readonly TimeSpan UpdatePeriod;
        /// <summary>
        /// volatile because the background loop replaces the reference while other threads read it.
        /// </summary>
        private volatile ConcurrentDictionary<string, TEntity> _entitiesToProcess = new ConcurrentDictionary<string, TEntity>();
        private readonly object _swapLock = new object();

        public DbEntitiesBatchingProcessor(Func<ICollection<TEntity>, Task> processFunction, TimeSpan updatePeriod, bool autoClearAfterProcess, ILogger logger)
        {
            _processFunction = processFunction;
            UpdatePeriod = updatePeriod;
            _autoClearAfterProcess = autoClearAfterProcess;
            _logger = logger;
            // The task is not awaited. Exceptions from the process function are caught inside the
            // loop.
            Task.Factory.StartNew(RunAsync, TaskCreationOptions.LongRunning);
        }

        public bool TryAddEntity(string key, TEntity entity)
        {
            // Adds take the swap lock so an add cannot land in the old dictionary after the loop
            // has swapped it out. For a duplicate key, TryAdd keeps the first entity and returns
            // false, while AddOrUpdate replaces it.
            lock (_swapLock)
                return _entitiesToProcess.TryAdd(key, entity);
        }

        public bool TryRemoveEntity(string key)
        {
            return _entitiesToProcess.TryRemove(key, out _);
        }

        public bool TryGetEntity(string key, out TEntity entity)
        {
            return _entitiesToProcess.TryGetValue(key, out entity);
        }

        public bool ContainsEntity(string key)
        {
            return _entitiesToProcess.ContainsKey(key);
        }

        public void AddOrUpdateEntity(string key, TEntity entity)
        {
            lock (_swapLock)
                _entitiesToProcess.AddOrUpdate(key, entity, (_, _) => entity);
        }

        public async Task FlushAsync()
        {
            // FlushAsync processes the current entries without clearing them, so the next cycle
            // may process them again.
            if (_entitiesToProcess.Count == 0)
                return;

            await _processFunction(_entitiesToProcess.Values);
        }

        private async Task RunAsync()
        {
            // The first batch runs only after a full period has elapsed.
            await Task.Delay((int)UpdatePeriod.TotalMilliseconds);
            while (!_tokenSource.Token.IsCancellationRequested)
            {
                var watch = Stopwatch.StartNew();

                try
                {
                    if (_entitiesToProcess.Count > 0)
                    {
                        ICollection<TEntity> values;
                        // The swap and the snapshot of values happen under the same lock that
                        // adders use. Adds made after this point go to the new dictionary and wait
                        // for the next cycle.
                        lock (_swapLock)
                        {
                            var entities = _entitiesToProcess;
                            if (_autoClearAfterProcess)
                                _entitiesToProcess = new ConcurrentDictionary<string, TEntity>();
                            values = entities.Values;
                        }
                        await _processFunction(values);
                    }
                }
                catch (Exception ex)
                {
                    // A failed batch is logged and the loop continues. With auto-clear on, that
                    // batch has already been swapped out and is not retried.
                    _logger.LogWarning(ex, "Ошибка обработки запросов пачкой: {errorMessage}", ex.Message);
                }

                // Keeps cycles at a fixed rate. With a 5000 ms period and a 1200 ms batch, the
                // loop waits 3800 ms. If a batch takes longer than the period, the next cycle
                // starts immediately.
                var waitTime = UpdatePeriod.TotalMilliseconds - watch.ElapsedMilliseconds;
                if (waitTime > 0)
                    await Task.Delay((int)waitTime);
            }
        }

        public void Dispose()
        {
            // Flushes before cancelling so pending entries are processed. The loop ends at its
            // next cancellation check.
            FlushAsync().GetAwaiter().GetResult();
            _tokenSource.Cancel();
        }
    }
}
