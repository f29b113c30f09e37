/*
 * Adds a bracketed segment to the logging context prefix for the lifetime of a using scope. The
 * addition is skipped when the current prefix already ends with the same text, and Dispose puts
 * the captured context object back.
 */
using System;

namespace Kontur.Logging
{
    public struct ContextualLogPrefix : IDisposable
    {
        private readonly LoggingContextInternal capturedContext;
        private readonly bool needRestoreContext;

        public ContextualLogPrefix(string prefix)
        {
            capturedContext = LoggingContext.InternalContext;
            var oldPrefix = capturedContext == null ? string.Empty : capturedContext.Prefix;
            if (ContainsLogPrefix(oldPrefix, prefix ?? string.Empty))
                needRestoreContext = false;
            else
            {
                needRestoreContext = true;
                LoggingContext.Prefix = oldPrefix + "[" + (prefix ?? string.Empty) + "] ";
            }
        }

        private static bool ContainsLogPrefix(string oldPrefix, string prefix)
        {
            if (oldPrefix.Length < 1 + prefix.Length + 2) 
                return false;
            // Example: with oldPrefix "[A] [B] " (8 chars) and prefix "B", the start is 8-2-1 = 5,
            // where 'B' sits, so the segment counts as present and is not repeated.
            var postfixStart = oldPrefix.Length - 1 - 1 - prefix.Length;
            for (var i = 0; i < prefix.Length; i++)
            {
                if (prefix[i] != oldPrefix[postfixStart + i])
                    return false;
            }
            return true;
        }

        public void Dispose()
        {
            if(needRestoreContext)
                LoggingContext.InternalContext = capturedContext;
        }
    }
}
