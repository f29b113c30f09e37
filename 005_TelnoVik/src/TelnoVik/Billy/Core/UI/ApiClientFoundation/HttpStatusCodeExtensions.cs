/*
 * Treats status codes 200 through 299 as success, while 199 and 300 are not.
 */
using System.Net;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation;

internal static class HttpStatusCodeExtensions
{
    public static bool IsSuccess(this HttpStatusCode httpCode)
    {
        var codeValue = (int)httpCode;
        return codeValue >= 200 && codeValue < 300;
    }
}
