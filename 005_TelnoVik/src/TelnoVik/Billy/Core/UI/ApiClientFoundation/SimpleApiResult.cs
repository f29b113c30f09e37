/*
 * Status-only result of an API call: any 2xx code counts as success, and failures carry an error
 * message that defaults to empty.
 */
using System.Net;

namespace TelnoVik.Billy.Core.UI.ApiClientFoundation;

internal class SimpleApiResult
{
    /// <summary>
    /// The private constructor leaves Ok and Failure as the only ways to create instances.
    /// </summary>
    private SimpleApiResult()
    {
    }

    public bool Success => HttpStatusCode.IsSuccess();

    public HttpStatusCode HttpStatusCode { get; set; }

    public string ErrorMessage { get; set; } = "";

    public static SimpleApiResult Ok(HttpStatusCode httpStatus)
        => new()
               {
                   HttpStatusCode = httpStatus,
               };

    public static SimpleApiResult Failure(HttpStatusCode httpStatus, string errorMessage)
        => new()
               {
                   HttpStatusCode = httpStatus,
                   ErrorMessage   = errorMessage,
               };
}
