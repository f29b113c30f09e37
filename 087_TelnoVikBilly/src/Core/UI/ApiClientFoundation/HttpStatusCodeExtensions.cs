/*
 * Treats codes 200 through 299 as success, so 204 passes and 304 fails.
 */
using System.Net;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation
{
    internal static class HttpStatusCodeExtensions
    {
        public static bool IsSuccess(this HttpStatusCode httpCode) => (int)httpCode >= 200 && (int)httpCode < 300;
    }
}
