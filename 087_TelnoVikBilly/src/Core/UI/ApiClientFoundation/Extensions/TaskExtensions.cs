/*
 * Block the calling thread until a task finishes; GetResult rethrows the task's own exception, not
 * an AggregateException.
 */
using System.Threading.Tasks;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation.Extensions
{
    internal static class TaskExtensions
    {
        public static T AwaitResult<T>(this Task<T> task)
        {
            return task.GetAwaiter().GetResult();
        }

        public static void AwaitResult(this Task task)
        {
            task.GetAwaiter().GetResult();
        }
    }
}
