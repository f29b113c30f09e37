/*
 * Sends a code activation request as a POST, with the recipient and code as query parameters and
 * the activation ticks and user id added only when they have values. A successful response maps to
 * the shared ActivateCodeResult.Success. A 400 response is parsed into an ActivateCodeResponse
 * that describes the rejection. Every other failure is raised as a CodeActivationHttpException
 * carrying the status code.
 */
using System.Net;
using System.Text;
using TelnoVik.Billy.Billing.ProvisioningApi.Models;
using TelnoVik.Billy.Core.UI.ApiClientFoundation;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Extensions;
using TelnoVik.Billy.Core.UI.ApiClientFoundation.Networking;

namespace TelnoVik.Billy.Billing.ProvisioningApi.Client;

public class BillingCodeActivationApiClient : IBillingCodeActivationApiClient
{
    public BillingCodeActivationApiClient(INetworkCommandFactory networkCommandFactory, ISerializer serializer)
    {
        this.networkCommandFactory = networkCommandFactory;
        this.serializer = serializer;
    }

    public async Task<ActivateCodeResult> ActivateCodeAsync(Guid recipientId, string code,
                                                            long? activationUtcTicks = null,
                                                            Guid? userId = null, int timeout = 30000)
    {
        var result = await networkCommandFactory
                           .CreatePost("codeactivation/activatecode", serializer.Accept)
                           .AddQueryParameter("recipientId", recipientId)
                           .AddQueryParameter("code", code)
                           .TryAddNullableQueryParameter("activationUtcTicks", activationUtcTicks)
                           .TryAddNullableQueryParameter("userId", userId)
                           .SetTimeout(timeout)
                           .Build()
                           .SendAsync()
                           .ConfigureAwait(false);

        if (result.Success)
            return ActivateCodeResult.Success;

        if (result.HttpStatusCode == HttpStatusCode.BadRequest)
        {
            // The error body is taken from Value when it is present; otherwise the error message
            // text is re-encoded as UTF-8 so the serializer can read it as the response body.
            var error = serializer.Deserialize<ActivateCodeResponse>(result.Value ?? Encoding.UTF8.GetBytes(result.ErrorMessage));
            return new ActivateCodeResult(false, error);
        }

        // Any non-success status other than 400, such as 404 or 500, ends here as an exception
        // rather than as a result.
        throw new CodeActivationHttpException(result.HttpStatusCode, result.ErrorMessage);
    }

    private readonly INetworkCommandFactory networkCommandFactory;
    private readonly ISerializer serializer;
}

/// <summary>
/// Carries the HTTP status of a failed activation call beside the error message, so callers can
/// tell failures apart by status.
/// </summary>
public class CodeActivationHttpException : Exception
{
    public CodeActivationHttpException(HttpStatusCode statusCode, string message, Exception? innerException = null) : base(message, innerException)
    {
        StatusCode = statusCode;
    }

    public HttpStatusCode StatusCode { get; }
}
