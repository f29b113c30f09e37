// Own assembly Portal.OpenIdConnect.Client, which the first commit does not hold; written from its caller (part 034).
namespace Portal.OpenIdConnect.Client.Results;

/// <summary>
/// Holds either a response or a service error; success depends only on ServiceError being null, so
/// a result with a null Response and no error still counts as successful.
/// </summary>
public class IdentityResult<TResponse>
{
    public IdentityResult(TResponse response, ServiceError serviceError)
    {
        Response = response;
        ServiceError = serviceError;
    }

    public TResponse Response { get; }
    public ServiceError ServiceError { get; }

    public bool IsSuccessful() => ServiceError == null;

    /// <summary>
    /// Throws InvalidOperationException with the error status and description in its message; on
    /// success it does nothing.
    /// </summary>
    public void EnsureSuccess()
    {
        if (!IsSuccessful())
            throw new InvalidOperationException($"Identity server error '{ServiceError.ErrorStatus}': {ServiceError.Description}");
    }
}

public class ServiceError
{
    public string ErrorStatus { get; set; }
    public string Description { get; set; }
}

public class TokenResult
{
    public string AccessToken { get; set; }
    public int ExpiresIn { get; set; }
}
