// Written for the build: the common task extension callers use was not shipped (only 063 calls it).
using System;
using System.Threading.Tasks;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class SafeFireAndForgetExtensions
    {
        public static async void SafeFireAndForget(this Task task, Action<Exception> onException)
        {
            try
            {
                await task.ConfigureAwait(false);
            }
            catch (Exception e)
            {
                onException(e);
            }
        }
    }
}
