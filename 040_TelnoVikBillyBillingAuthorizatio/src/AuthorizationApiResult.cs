/*
 * Carries the outcome of a call that returns no body: the status code and an error message. The
 * private constructor leaves Ok and Failure as the only ways to build one, and Success is true
 * only for status 200.
 */
using System.Net;

namespace TelnoVik.Billy.Billing.AuthorizationApi.Client;

public class AuthorizationApiResult
{
    public bool Success => HttpStatusCode == HttpStatusCode.OK;
    public HttpStatusCode HttpStatusCode { get; set; }
    public string ErrorMessage { get; set; } = "";

    private AuthorizationApiResult()
    {
    }

    public static AuthorizationApiResult Ok(HttpStatusCode httpStatusCode) => new()
    {
        HttpStatusCode = httpStatusCode
    };

    public static AuthorizationApiResult Failure(HttpStatusCode httpStatus, string errorMessage) => new()
    {
        HttpStatusCode = httpStatus,
        ErrorMessage = errorMessage
    };
}
