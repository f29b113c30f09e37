/*
 * Wraps HttpClient POST and GET calls in a Polly retry policy. Each public method captures its
 * request in a local function and hands it to DoWithRetries, which builds a fresh policy for every
 * call and executes it.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

using Polly;
using Polly.Extensions.Http;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class HttpClientExtensions
    {
        public static async Task<HttpResponseMessage> PostWithRetries(this HttpClient httpClient, Uri url, HttpContent content, int? retryCount = null)
        {
            async Task<HttpResponseMessage> Action()
            {
                return await httpClient.PostAsync(url, content);
            }

            return await DoWithRetries(Action, retryCount);
        }

        public static Task<HttpResponseMessage> GetWithRetries(this HttpClient httpClient, Uri url, int? retryCount = null)
        {
            async Task<HttpResponseMessage> Action()
            {
                return await httpClient.GetAsync(url);
            }

            return DoWithRetries(Action, retryCount);
        }

        private static async Task<HttpResponseMessage> DoWithRetries(Func<Task<HttpResponseMessage>> action, int? retryCount = null)
        {
            // HandleTransientHttpError covers HttpRequestException plus 5xx and 408 responses.
            // RetryAsync retries immediately with no delay, so the default of 3 gives up to four
            // attempts before the last result or exception is returned.
            IAsyncPolicy<HttpResponseMessage> httpRetryPolicy = HttpPolicyExtensions
                                                                .HandleTransientHttpError()
                                                                .RetryAsync(retryCount ?? 3);
            return await httpRetryPolicy.ExecuteAsync(action);
        }
    }
}
