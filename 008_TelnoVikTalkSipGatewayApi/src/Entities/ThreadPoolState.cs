/*
 * Worker and IOCP thread figures reported inside the stats snapshot.
 */
namespace TelnoVik.Talk.SipGateway.Api.Entities;

public class ThreadPoolState
{
    public int MinWorkerThreads { get; init; }
    public int UsedWorkerThreads { get; init; }
    public int MinIocpThreads { get; init; }
    public int UsedIocpThreads { get; init; }
}
