/*
 * Treats a status code as success when it is in the 2xx range: 204 passes, while 199 and 300 fail.
 */
using System.Net;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation;

internal static class ResponseExtension
{
    public static bool IsSuccess(this HttpStatusCode httpCode)
    {
        return (int) httpCode >= 200 && (int) httpCode < 300;
    }
}
