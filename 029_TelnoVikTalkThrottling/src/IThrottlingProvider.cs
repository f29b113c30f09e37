/*
 * Contract for throttling by a ThrottlingDefinition, plus this library's own status enum, separate
 * from Vostok's ThrottlingStatus.
 */
using System.Threading.Tasks;

namespace TelnoVik.Talk.Throttling
{
    public interface IThrottlingProvider
    {
        Task<ThrottlingResult> ThrottleAsync(ThrottlingDefinition throttlingDefinition);
    }

    public enum ThrottlingStatus
    {
        Passed = 0,
        RejectedDueToDeadline = 1,
        RejectedDueToQueue = 2,
        RejectedDueToQuota = 3
    }
}
