using System;
using System.Threading;

namespace TelnoVik.Talk.Common
{
    public static class ThreadPoolUtility
    {
        public const int MaximumThreads = 32767; // порог https://docs.microsoft.com/en-us/dotnet/api/system.threading.threadpool.getmaxthreads?view=net-5.0

        /// <summary>
        /// Перенастройка ThreadPool
        /// </summary>
        /// <param name="multiplier">Множитель минимального количества потоков = N * multiplier. Значение 0 или меньше оставляет настройки ThreadPool без изменений.</param>
        /// <param name="completionPortMultiplier">Множитель минимального количества IOCP-потоков = N * completionPortMultiplier, но не меньше 1.</param>
        /// <param name="processorCount">Количество N ядер процессора, при null - автоматически.</param>
        /// <param name="minThread">Значение минимального количества потоков, если N * multiplier меньше него.</param>
        public static void Setup(double multiplier = 32, double completionPortMultiplier = 1, double? processorCount = null, int minThread = 5)
        {
            if (multiplier <= 0)
                return;

            var countProc = processorCount ?? Environment.ProcessorCount;
            // With 4 cores and multiplier 32 the worker minimum is 128. With multiplier 0.1, 0.4
            // rounds to 0 and minThread 5 applies. Both results are capped at MaximumThreads.
            var threadMin = Math.Max(minThread, (int)Math.Round(Math.Min(countProc * multiplier, MaximumThreads), MidpointRounding.AwayFromZero));
            var iocpMin = Math.Max(1, (int)Math.Round(Math.Min(countProc * completionPortMultiplier, MaximumThreads), MidpointRounding.AwayFromZero));

            // The maximum is raised first so the new minimum cannot exceed it; SetMinThreads
            // refuses values above the current maximum.
            ThreadPool.SetMaxThreads(MaximumThreads, MaximumThreads);
            ThreadPool.SetMinThreads(threadMin, iocpMin);
        }

        public static ThreadPoolState GetPoolState()
        {
            ThreadPool.GetMinThreads(out var minWorkerThreads, out var minCompletionPortThreads);
            ThreadPool.GetMaxThreads(out var maxWorkerThreads, out var maxCompletionPortThreads);
            ThreadPool.GetAvailableThreads(out var availableWorkerThreads, out var availableCompletionPortThreads);
            // Used = maximum minus available: a maximum of 32767 with 32760 available means 7
            // busy.
            return new ThreadPoolState(minWorkerThreads, maxWorkerThreads - availableWorkerThreads, minCompletionPortThreads,
                                       maxCompletionPortThreads - availableCompletionPortThreads);
        }
    }
}
