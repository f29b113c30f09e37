/*
 * Adds the "Document-Policy: js-profiling" response header; TryAdd leaves any existing
 * Document-Policy value untouched.
 */
using Microsoft.AspNetCore.Http;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class SentryExtensions
    {
        public static void SetJsProfiling(this HttpResponse response)
        {
            response.Headers.TryAdd("Document-Policy", "js-profiling");
        }
    }
}
