/*
 * Contract for priority-aware throttling by key with an optional deadline, returning Vostok's
 * IThrottlingResult.
 */
using System;
using System.Threading.Tasks;
using Vostok.Throttling;

namespace TelnoVik.Talk.Throttling
{
    public interface IPriorityThrottlingProvider<in TPriority>
        where TPriority : struct, Enum
    {
        Task<IThrottlingResult> ThrottleAsync(TPriority priority, string key, TimeSpan? deadline);
    }
}
