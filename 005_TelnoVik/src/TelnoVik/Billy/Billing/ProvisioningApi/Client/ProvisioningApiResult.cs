/*
 * Result wrappers for provisioning calls: one holds only a status and error text, and a generic
 * one also carries a deserialized value and an optional exception.
 */
using System.Net;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Client;

public class ProvisioningApiResult
{
    /// <summary>
    /// The private constructor leaves Ok and Failure as the only ways to build this non-generic
    /// result.
    /// </summary>
    private ProvisioningApiResult()
    {
    }

    /// <summary>
    /// Success holds only for exactly 200, so a result created by Ok with 201 or 204 reports
    /// Success as false.
    /// </summary>
    public bool Success => HttpStatusCode == HttpStatusCode.OK;

    public HttpStatusCode HttpStatusCode { get; set; }

    public string ErrorMessage { get; set; } = "";

    public static ProvisioningApiResult Ok(HttpStatusCode httpStatusCode)
        => new()
               {
                   HttpStatusCode = httpStatusCode
               };

    public static ProvisioningApiResult Failure(HttpStatusCode httpStatus, string errorMessage)
        => new()
               {
                   HttpStatusCode = httpStatus,
                   ErrorMessage   = errorMessage
               };
}

public class ProvisioningApiResult<TResult>
{
    public ProvisioningApiResult()
    {
    }

    public bool Success => HttpStatusCode == HttpStatusCode.OK;

    public HttpStatusCode HttpStatusCode { get; set; }

    public TResult Value { get; set; }

    /// <summary>
    /// Returns Value only when Success is true. Otherwise it throws the exception stored by the
    /// three-argument Failure, or a plain Exception whose message is ErrorMessage, which is empty
    /// unless it was set.
    /// </summary>
    public TResult EnsuredValue
    {
        get
        {
            if (!Success)
                throw failureException ?? new Exception(ErrorMessage);
            return Value;
        }
    }

    public static ProvisioningApiResult<TResult> Ok(TResult value, HttpStatusCode httpStatusCode)
        => new()
               {
                   HttpStatusCode = httpStatusCode,
                   Value          = value
               };

    public static ProvisioningApiResult<TResult> Failure(HttpStatusCode httpStatus, string errorMessage)
        => new()
               {
                   HttpStatusCode = httpStatus,
                   ErrorMessage   = errorMessage
               };

    /// <summary>
    /// Keeps the given exception so that EnsuredValue throws that exception itself instead of one
    /// built from the message.
    /// </summary>
    public static ProvisioningApiResult<TResult> Failure(HttpStatusCode httpStatus, string errorMessage, Exception exception)
        => new()
               {
                   HttpStatusCode   = httpStatus,
                   ErrorMessage     = errorMessage,
                   failureException = exception
               };

    public string ErrorMessage { get; set; } = "";

    private Exception? failureException;
}
