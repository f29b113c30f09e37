/*
 * Checks that RunParallel lets an action's InvalidOperationException fail the awaited run. This
 * holds on a list, with captureExceptionAndBreak, and on a plain IEnumerable.
 */
using TelnoVik.Talk.Common.Extensions;
using Xunit;

namespace Tests.TelnoVikTalkCommon;

public class ConcurrentExtensionsTests
{
    [Fact]
    public async Task A_failing_action_fails_the_parallel_run()
    {
        // The second action throws directly instead of returning a faulted task.
        var actions = new List<Func<Task>>
        {
            () => Task.CompletedTask,
            () => throw new InvalidOperationException("page failed"),
        };

        await Assert.ThrowsAsync<InvalidOperationException>(() => actions.RunParallel(2));
        await Assert.ThrowsAsync<InvalidOperationException>(() => actions.RunParallel(2, captureExceptionAndBreak: true));
        await Assert.ThrowsAsync<InvalidOperationException>(() => actions.AsEnumerable().RunParallel(2));
    }
}
