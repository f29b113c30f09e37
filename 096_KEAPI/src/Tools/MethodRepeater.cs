/*
 * Runs a delegate and, on failure, retries it by calling itself while three conditions hold: the
 * exception passes the OnException filter, the failure count stays within Repeat's limit, and
 * DoCancel does not refuse. The fluent setters change this instance, and countFailed is kept per
 * instance, so concurrent Run calls on one object share the counter.
 */
namespace KE.API.Tools
{
    using System;

    public class MethodRepeater : IMethodRepeater
    {
        private Predicate<Exception> onException = exception => true;
        private Predicate<Exception> doCancel = exception => false;
        private int maxCount = 1;
        private int countFailed;

        public IMethodRepeater OnException(Predicate<Exception> exception)
        {
            onException = exception;
            return this;
        }

        public IMethodRepeater Repeat(int count)
        {
            maxCount = count;
            return this;
        }

        public IMethodRepeater DoCancel(Predicate<Exception> doCancel)
        {
            this.doCancel = doCancel;
            return this;
        }

        public T Run<T>(Func<T> method)
        {
            try
            {
                var result = method();
                countFailed = 0;
                return result;
            }
            catch (Exception exception)
            {
                if (onException(exception))
                {
                    countFailed++;
                    // With the default maxCount of 1, a method runs at most twice. The first
                    // failure makes countFailed 1 (≤ 1), so it retries; the second makes it 2, so
                    // the exception is rethrown.
                    if (countFailed <= maxCount && !doCancel(exception))
                        return Run(method);
                }
                // A non-retryable exception, or the last failed retry, resets the counter before
                // propagating.
                countFailed = 0;
                throw;
            }
        }
    }
}
