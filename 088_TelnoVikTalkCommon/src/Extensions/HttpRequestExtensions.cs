/*
 * Returns X-Real-IP as text; an absent header gives an empty string, and several values come back
 * comma-joined by StringValues.ToString.
 */
using Microsoft.AspNetCore.Http;

namespace TelnoVik.Talk.Common.Extensions
{
    public static class HttpRequestExtensions
    {
        private const string HeaderRealIp = "X-Real-IP";

        public static string GetRealIp(this IHeaderDictionary headers)
        {
            headers.TryGetValue(HeaderRealIp, out var value);
            return value.ToString();
        }
    }
}
