/*
 * Outcome of a request as an HTTP status plus an error message; the private constructor leaves Ok
 * and Failure as the only ways to build one.
 */
using System.Net;
using Vostok.ClusterClient.Core;
using Vostok.ClusterClient.Core.Model;
using Vostok.ClusterClient.Core.Transforms;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation;

internal class RequestResult
{
    /// <summary>
    /// Success depends only on the status code, so a Failure built with 200 still reports success
    /// and an Ok built with 404 does not.
    /// </summary>
    public bool Success => HttpStatusCode.IsSuccess();
    public HttpStatusCode HttpStatusCode { get; set; }
    /// <summary>
    /// Defaults to an empty string, so Ok results never carry a null message.
    /// </summary>
    public string ErrorMessage { get; set; } = "";
    private RequestResult() { }
    public static RequestResult Ok(HttpStatusCode httpStatus)
    {
        return new RequestResult{HttpStatusCode = httpStatus};
    }
    public static RequestResult Failure(HttpStatusCode httpStatus, string errorMessage)
    {
        return new RequestResult{HttpStatusCode = httpStatus, ErrorMessage = errorMessage};
    }
}
