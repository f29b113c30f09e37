/*
 * Default delay source for FailoverCache's collection loop: Task.Delay, which ends as canceled
 * once its token is cancelled.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Portal.ClientEx.Common.Caching
{
    internal class DefaultDelayProvider : IDelayProvider
    {
        public Task Delay(TimeSpan duration, CancellationToken cancellationToken)
        {
            return Task.Delay(duration, cancellationToken);
        }
    }
}
