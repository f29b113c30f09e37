/*
 * Immutable snapshot of thread-pool minimums and threads in use. ThreadPoolUtility.GetPoolState
 * computes the in-use counts as the maximum minus the available threads.
 */
#nullable enable
namespace TelnoVik.Talk.Common
{
    public struct ThreadPoolState
    {
        public ThreadPoolState(int minWorkerThreads, int usedWorkerThreads, int minIocpThreads, int usedIocpThreads)
        {
            MinWorkerThreads = minWorkerThreads;
            UsedWorkerThreads = usedWorkerThreads;
            MinIocpThreads = minIocpThreads;
            UsedIocpThreads = usedIocpThreads;
        }

        public int MinWorkerThreads { get; }
        public int UsedWorkerThreads { get; }
        public int MinIocpThreads { get; }
        public int UsedIocpThreads { get; }
    }
}
