/*
 * Tests a priority throttling provider that has one slot. A first call passes, a second call is
 * left pending as a waiter, and calls past the queue limit or past their own deadline come back
 * rejected. Each test disposes a passed result to hand its slot to the next waiter.
 */
using TelnoVik.Talk.Throttling;
using ThrottlingStatus = Vostok.Throttling.ThrottlingStatus;
using Xunit;

namespace Tests.TelnoVikTalkThrottling;

public class ThrottlingTests
{
    private enum Priority
    {
        High,
        Low
    }

    [Fact]
    public async Task Calls_past_capacity_wait_and_calls_past_the_queue_are_rejected()
    {
        // With one slot and a queue of one, the third concurrent call finds the queue full and is
        // rejected at once instead of waiting.
        var provider = new PriorityThrottlingProvider<Priority>(capacityLimit: 1, queueLimit: 1, queueByKeyLimit: 10);

        var first = await provider.ThrottleAsync(Priority.High, "k", null);
        Assert.Equal(ThrottlingStatus.Passed, first.Status);

        var second = provider.ThrottleAsync(Priority.High, "k", null);
        Assert.False(second.IsCompleted);

        using (var third = await provider.ThrottleAsync(Priority.High, "k", null))
            Assert.Equal(ThrottlingStatus.RejectedDueToQueue, third.Status);

        // Disposing the first result frees the slot, and that is what lets the pending second call
        // complete; WaitAsync bounds that wait at five seconds.
        first.Dispose();
        using var secondResult = await second.WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(ThrottlingStatus.Passed, secondResult.Status);
    }

    [Fact]
    public async Task A_waiter_past_its_deadline_is_rejected_and_gives_the_slot_back()
    {
        var provider = new PriorityThrottlingProvider<Priority>(capacityLimit: 1, queueLimit: 5, queueByKeyLimit: 10);
        var first = await provider.ThrottleAsync(Priority.High, "k", null);

        var late = provider.ThrottleAsync(Priority.High, "k", TimeSpan.FromMilliseconds(50));
        // The 50 ms deadline runs out during the 200 ms delay, so the waiter is answered with a
        // deadline rejection; the next call then passing shows the rejected waiter did not keep
        // the slot.
        await Task.Delay(200);
        first.Dispose();
        using (var lateResult = await late.WaitAsync(TimeSpan.FromSeconds(5)))
            Assert.Equal(ThrottlingStatus.RejectedDueToDeadline, lateResult.Status);

        using var next = await provider.ThrottleAsync(Priority.High, "k", null).WaitAsync(TimeSpan.FromSeconds(5));
        Assert.Equal(ThrottlingStatus.Passed, next.Status);
    }
}
