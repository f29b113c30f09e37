/*
 * Retries an async function until its result meets a condition or the attempt limit is reached,
 * with a delay between attempts.
 */
namespace TelnoVik.Talk.Common.Helpers
{
    public static class Attempter
    {
        public static async Task<AttemptsResult<TResult>> AttemptUntilSuccess<TResult>(Func<Task<TResult>> func, Func<TResult, bool> successCondition,
                                                                                       int maxAttempts = 3, int delayMs = 1000)
        {
            var attempts = 0;
            // The do-while loop makes at least one attempt, even when maxAttempts is zero or
            // negative.
            do
            {
                attempts++;
                var result = await func();
                if (successCondition(result))
                    return result;
                // The delay also runs after the last failed attempt, so 3 attempts at 1000 ms wait
                // 3 seconds before failing.
                await Task.Delay(delayMs);
            } while (attempts < maxAttempts);
            return AttemptsResult<TResult>.Fail();
        }
    }
}
