/*
 * Calls Release on the given SemaphoreSlim when disposed. It never waits itself, so the caller
 * must acquire the semaphore before creating the scope.
 */
using System;
using System.Threading;

namespace TelnoVik.Talk.Common.Extensions
{
    internal readonly struct SemaphoreScope : IDisposable
    {
        private readonly SemaphoreSlim _semaphore;

        public SemaphoreScope(SemaphoreSlim semaphore)
        {
            _semaphore = semaphore;
        }

        public void Dispose()
        {
            _semaphore.Release();
        }
    }
}
