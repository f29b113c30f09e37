/*
 * Sets and reports .NET thread pool limits. Setup raises the worker and IOCP maximums to 32767,
 * then sets both minimums to processors times multiplier, capped at that maximum. GetPoolState
 * returns the minimums and the in-use counts.
 */
namespace TelnoVik.Talk.SipGateway.Utility;

internal static class ThreadPoolUtility
{
    public static void Setup(int multiplier = 32, double? processorCount = null)
    {
        // A zero or negative multiplier leaves the pool untouched.
        if (multiplier <= 0)
            return;

        var processors = processorCount ?? Environment.ProcessorCount;
        // processorCount may be fractional. For example, 8 × 32 = 256, and 2.3 × 32 = 73.6 rounds
        // to 74; a midpoint such as 72.5 rounds up to 73.
        var value = (int)Math.Round(Math.Min(processors * multiplier, MaximumThreads), MidpointRounding.AwayFromZero);
        // The maximum is raised first so that the new minimum, capped at the same value, never
        // exceeds it.
        ThreadPool.SetMaxThreads(MaximumThreads, MaximumThreads);
        ThreadPool.SetMinThreads(value, value);
    }

    public static ThreadPoolState GetPoolState()
    {
        ThreadPool.GetMinThreads(out var minWorkerThreads, out var minIocpThreads);
        ThreadPool.GetMaxThreads(out var maxWorkerThreads, out var maxIocpThreads);
        ThreadPool.GetAvailableThreads(out var availableWorkerThreads, out var availableIocpThreads);

        // The in-use count is maximum minus available; for example, 32767 − 32760 = 7 busy
        // threads.
        return new ThreadPoolState(minWorkerThreads, maxWorkerThreads - availableWorkerThreads, minIocpThreads, maxIocpThreads - availableIocpThreads);
    }

    public const int MaximumThreads = 32767;
}

internal struct ThreadPoolState(int minWorkerThreads, int usedWorkerThreads, int minIocpThreads, int usedIocpThreads)
{
    public int MinWorkerThreads { get; } = minWorkerThreads;

    public int UsedWorkerThreads { get; } = usedWorkerThreads;

    public int MinIocpThreads { get; } = minIocpThreads;

    public int UsedIocpThreads { get; } = usedIocpThreads;
}
